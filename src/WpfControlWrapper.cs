using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using Levfier;
using System.Windows.Threading;




namespace Levfier
{
    public class WpfControlWrapper<T> where T : UserControl, new()
    {

        /// <summary>
        /// HwndSource for the Form
        /// </summary>
        public HwndSource _hwndSource;

        /// <summary>
        /// Handle for the Form
        /// </summary>
        public IntPtr hWnd;

        private int _width;


        private int _height;

        public T Instance { get; set; }

        public System.Windows.Forms.Integration.ElementHost ElementHost = null;

        public WpfControlWrapper(int width, int height)
        {
            this.Instance = new T();

            _height = height;
            _width = width;
        }



        /// <summary>
        /// Gets invoked when VST-Host opens Editor GUI
        /// </summary>
        /// <param name="hWnd">Handle of  Parent Window</param>
        public void Open(IntPtr hWnd)
        {
            this.hWnd = hWnd;

            if (ElementHost == null)
            {
                // Built asynchronously on the control's dispatcher, so ElementHost is still null
                // straight after Open returns.
                this.Instance.Dispatcher.BeginInvoke((Action)(() =>
                {
                    this.Instance.Width = _width;
                    this.Instance.Height = _height;
                    this.ElementHost = new System.Windows.Forms.Integration.ElementHost()
                    {
                        Dock = System.Windows.Forms.DockStyle.Fill,
                        Width = _width,
                        Height = _height,
                        Child = this.Instance
                    };
                    NativeMethods.SetParent(this.ElementHost.Handle, hWnd);
                }));
            }
            else
            {
                // On a second Open the existing host is moved under the new parent window.
                NativeMethods.SetParent(this.ElementHost.Handle, hWnd);
            }
        }


        /// <summary>
        /// Gets invoked when VST-Host asks for bounds of our GUI
        /// </summary>
        /// <param name="rect">Result: rectangle with width/height of GUI</param>
        public void GetBounds(out System.Drawing.Rectangle rect)
        {
            // Reports the fixed constructor size, not the control's actual size.
            rect = new System.Drawing.Rectangle(0, 0, _width, _height);
        }

        /// <summary>
        /// Gets invoked when VST-Host closes our GUI
        /// </summary>
        public void Close()
        {
            // The body runs only when _hwndSource is already set, and nothing in this class sets
            // it otherwise.
            if (_hwndSource != null)
            {


                HwndSourceParameters hwndParams = new HwndSourceParameters("VST.NET Wpf Editor")
                {
                    ParentWindow = this.hWnd,
                    Height = _height,
                    Width = _width,
                    WindowStyle = 0x40000000
                };
                _hwndSource = new HwndSource(hwndParams);
            }
        }
    }
}
