// Stand-in for VST.NET: the parameters and programs that a plug-in shows its host.
using System.Collections.ObjectModel;

namespace Jacobi.Vst.Framework
{
    public class VstParameterCategory
    {
        public string Name { get; set; }
    }

    public class VstParameterInfo
    {
        public VstParameterCategory Category { get; set; }
    }

    /// <summary>
    /// A parameter that the host sees, described by its info.
    /// </summary>
    public class VstParameter
    {
        public VstParameter(VstParameterInfo info)
        {
            this.Info = info;
        }

        public VstParameterInfo Info { get; private set; }
    }

    public class VstParameterCategoryCollection : Collection<VstParameterCategory>
    {
    }

    public class VstParameterInfoCollection : Collection<VstParameterInfo>
    {
    }

    public class VstParameterCollection : Collection<VstParameter>
    {
    }

    /// <summary>
    /// The programs handed to persistence along with the chunk's stream.
    /// </summary>
    public class VstProgramCollection
    {
    }
}
