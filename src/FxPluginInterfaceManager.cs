/*
 * Hands out the plug-in's four interfaces by requested type, making each on its first request and
 * returning that same object afterwards. FxPluginRoot forwards its GetInstance here, passing
 * itself to the constructor. The persistence and audio processor receive the root, the editor
 * receives this manager, and the parameters receive a new factory.
 */
using Jacobi.Vst.Framework;

namespace Levfier
{
	class FxPluginInterfaceManager
	{
		private PluginEditor _editor;
		private PluginPersistence _persistence;
		private PluginAudioProcessor _audioProcessor;
		private PluginParameters _parameters;

		public FxPluginInterfaceManager(FxPluginRoot plugin)
		{
			this.PluginRoot = plugin;
		}

		public FxPluginRoot PluginRoot { get; private set; }

		/// <summary>
		/// Makes each interface once, on its first request; null for one the plugin does not have.
		/// </summary>
		public T GetInstance<T>() where T : class
		{
			// Only an exact match on the interface type counts; asking for a concrete class such
			// as PluginEditor falls through to null.
			if (typeof(T) == typeof(IVstPluginEditor))
			{
				return (this._editor ?? (this._editor = new PluginEditor(this))) as T;
			}
			if (typeof(T) == typeof(IVstPluginPersistence))
			{
				return (this._persistence ?? (this._persistence = new PluginPersistence(this.PluginRoot))) as T;
			}
			if (typeof(T) == typeof(IVstPluginAudioProcessor))
			{
				return (this._audioProcessor ?? (this._audioProcessor = new PluginAudioProcessor(this.PluginRoot))) as T;
			}
			if (typeof(T) == typeof(IVstPluginParameters))
			{
				return (this._parameters ?? (this._parameters = new PluginParameters(new PluginParameterFactory()))) as T;
			}
			// Any other interface type gives null, which tells the caller the plug-in lacks it.
			return null;
		}
	}
}
