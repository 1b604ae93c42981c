/*
 * Saves and loads the plugin state through the host's chunk stream by way of AmplifierFile.
 * Writing serializes the status creators taken from the main window, and reading parses statuses
 * and rebuilds the window from them. The program collection is ignored in both directions.
 */
using Jacobi.Vst.Core;
using Jacobi.Vst.Framework;
using Levfier.GUI;
using System.IO;
using Levfier.FileIO;
using Levfier.GUI.EditorControls;
using Levfier.GUI.MenuLabels;
using System.Windows;
using Levfier.GUI.Status;

namespace Levfier
{
	class PluginPersistence : IVstPluginPersistence
	{
		private FxPluginRoot _plugin;

		public PluginPersistence(FxPluginRoot plugin)
		{
			this._plugin = plugin;
		}

		public bool CanLoadChunk(VstPatchChunkInfo chunkInfo)
		{
			return true;
		}

		public void ReadPrograms(System.IO.Stream stream, Jacobi.Vst.Framework.VstProgramCollection programs)
		{
			var file = new AmplifierFile();
			var statuses = file.ReadFromStream(stream);
			_plugin.Window.InitStatuses(statuses);
		}

		public void WritePrograms(System.IO.Stream stream, Jacobi.Vst.Framework.VstProgramCollection programs)
		{
			var file = new AmplifierFile();
			file.WriteToStream(stream, _plugin.Window.GetStatusCreaters());
		}
	}
}
