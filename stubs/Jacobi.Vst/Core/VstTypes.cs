// Stand-in for VST.NET: the plain types that the plug-in's signatures name.
namespace Jacobi.Vst.Core
{
    /// <summary>
    /// How the host turns knobs; the plug-in only keeps the value.
    /// </summary>
    public enum VstKnobMode
    {
    }

    /// <summary>
    /// A key that is not a character, handed to the editor's key calls.
    /// </summary>
    public enum VstVirtualKey
    {
    }

    /// <summary>
    /// The modifier keys held with a key.
    /// </summary>
    [System.Flags]
    public enum VstModifierKeys
    {
    }

    /// <summary>
    /// What the host knows of a chunk before it hands it over.
    /// </summary>
    public class VstPatchChunkInfo
    {
    }
}
