/*
 * Declares a sender-only delete delegate, a delegate that receives a KnobControl, and an interface
 * whose single ProccessParameter can be read and replaced.
 */
using Levfier.Proccessors.Parameters;

namespace Levfier.GUI.EditorControls.Parameters
{
    public delegate void DeleteEventHandler(object sender);
    public delegate void CreateKnobControl(KnobControl knob);

    /// <summary>
    /// パラメータを保持できる能力を表します。
    /// </summary>
    public interface IParameterHolder
    {
        /// <summary>
        /// パラメータを取得・設定します。
        /// </summary>
        ProccessParameter ProccessParameter { get; set; }
    }
}
