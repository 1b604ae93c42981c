/*
 * VST editor that hosts the WPF MainWindow inside the host's window handle through a wrapper. The
 * constructor builds an 800 by 600 wrapper and hands its MainWindow to the plugin root, so the
 * persistence code reaches the same window. Open attaches the wrapper to the host handle; if that
 * throws InvalidOperationException, it rebuilds the wrapper and window and then attaches again.
 */
using System;
using System.Windows;
using Jacobi.Vst.Core;
using Jacobi.Vst.Framework;
using Levfier.GUI;

namespace Levfier
{
	class PluginEditor : IVstPluginEditor
	{
		private FxPluginInterfaceManager _plugin;
		private WpfControlWrapper<MainWindow> wpfWrapper;

		public PluginEditor(FxPluginInterfaceManager plugin)
		{
			this._plugin = plugin;
			if (null == wpfWrapper)
			{
				wpfWrapper = new WpfControlWrapper<MainWindow>(Width, Height);
				_plugin.PluginRoot.Window = wpfWrapper.Instance;
			}
		}

		public System.Drawing.Rectangle Bounds
		{
			get
			{
				System.Drawing.Rectangle bounds;
				this.wpfWrapper.GetBounds(out bounds);
				return bounds;
			}
		}

		public void Close()
		{
			this.wpfWrapper.Close();
		}

		public void KeyDown(byte ascii, Jacobi.Vst.Core.VstVirtualKey virtualKey, Jacobi.Vst.Core.VstModifierKeys modifers)
		{
		}

		public void KeyUp(byte ascii, Jacobi.Vst.Core.VstVirtualKey virtualKey, Jacobi.Vst.Core.VstModifierKeys modifers)
		{
		}

		public Jacobi.Vst.Core.VstKnobMode KnobMode
		{
			get;
			set;
		}

		public void Open(IntPtr hWnd)
		{
			try
			{
				this.wpfWrapper.Open(hWnd);
			}
			catch (InvalidOperationException)
			{
				this.wpfWrapper = new WpfControlWrapper<MainWindow>(Width, Height);
				// The plugin root gets the new instance so that later uses of PluginRoot.Window
				// reach the window that is now shown.
				_plugin.PluginRoot.Window = wpfWrapper.Instance;
				this.wpfWrapper.Open(hWnd);
			}
		}

		public void ProcessIdle()
		{
		}

		static readonly int Width = 800;
		static readonly int Height = 600;

	}
}
