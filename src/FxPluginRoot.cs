using Jacobi.Vst.Framework;
using Levfier.GUI;
using Levfier.Proccessors;

namespace Levfier
{
	class FxPluginRoot : IVstPlugin
	{
		private FxPluginInterfaceManager _interfaceManager;
		private MainWindow _window;
		private Amplifier _amp;

		public FxPluginRoot()
		{
			this._interfaceManager = new FxPluginInterfaceManager(this);
		}

		/// <summary>
		/// The editor's window. A window made after the first block gets the amplifier at once.
		/// </summary>
		public MainWindow Window
		{
			get { return this._window; }
			set
			{
				this._window = value;
				this.SetAmplifierToWindow();
			}
		}

		/// <summary>
		/// The amplifier that the audio processor makes on the first block.
		/// </summary>
		public Amplifier Amp
		{
			get { return this._amp; }
			set
			{
				this._amp = value;
				this.SetAmplifierToWindow();
			}
		}

		public T GetInstance<T>() where T : class
		{
			return this._interfaceManager.GetInstance<T>();
		}

		private void SetAmplifierToWindow()
		{
			// The window then shows the input and output controls and loads the statuses waiting
			// in it.
			if (null != this._window && null != this._amp)
			{
				this._window.SetAmplifier(this._amp);
			}
		}
	}
}
