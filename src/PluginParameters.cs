/*
 * Holds the plug-in's parameter collection, which the constructor's factory fills once.
 */
using Jacobi.Vst.Framework;

namespace Levfier
{
	class PluginParameters : IVstPluginParameters
	{
		public PluginParameters(PluginParameterFactory factory)
		{
			this.Parameters = new VstParameterCollection();
			factory.CreateParameters(this.Parameters);
		}

		public VstParameterCollection Parameters { get; private set; }
	}
}
