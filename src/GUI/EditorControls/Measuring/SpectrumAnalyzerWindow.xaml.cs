/*
 * Window that shows the analyzer's spectrum as a bitmap, redrawn by a render-priority timer, with
 * the parameter editor placed in its stack panel. The mouse wheel zooms around the cursor and a
 * left-button drag pans. Both only change the drawer's state, which the next timer tick draws.
 * Every tick draws into the drawer's bitmap, so CreateBitmap runs in the constructor before the
 * timer starts.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Levfier.Proccessors.Parameters;

namespace Levfier.GUI.EditorControls.Measuring
{
    [Serializable]
    public partial class SpectrumAnalyzerWindow : Window
    {
        private IDictionary<string, ProccessParameter> parameters;

        private DispatcherTimer dispatcherTimer;

        private IBitmapDrawable bitmapDrawer;

        /// <summary>
        /// X position of the last drag event, in image coordinates; each move sends only the change
        /// since then.
        /// </summary>
        private int moveBaseAxix;

        /// <summary>
        /// True from a left-button press until the button is released or the pointer leaves the
        /// image.
        /// </summary>
        private bool moveFlag;

        public SpectrumAnalyzerWindow(IBitmapDrawable drawer, IDictionary<string , ProccessParameter> parameters)
        {
            this.InitializeComponent();

            this.parameters = parameters;
            this.bitmapDrawer = drawer;
            this.spectrumImage.Source = drawer.CreateBitmap();
            // Insert at index 2 needs at least two children already present in the XAML stack, or
            // it throws.
            this.stack.Children.Insert(2, new ProccessorPropertyEditorView(this.parameters));
            // Redraws every 50 ms, about 20 frames per second. The timer keeps ticking while the
            // window is hidden and stops when it is closed.
            this.dispatcherTimer = new DispatcherTimer(DispatcherPriority.Render)
            {
                Interval = new TimeSpan(0, 0, 0, 0, 50)
            };
            this.dispatcherTimer.Tick += new EventHandler(this.Analyzer_UpdateNotify);
            this.dispatcherTimer.Start();
        }

        protected override void OnClosed(EventArgs e)
        {
            this.dispatcherTimer.Stop();
            base.OnClosed(e);
        }

        private void Analyzer_UpdateNotify(object sender, EventArgs e)
        {
            if (this.Visibility == Visibility.Visible)
            {
                // Index 0 of mode or powerMode selects linear frequency or linear power; any other
                // index selects log frequency or dB power.
                bitmapDrawer.Update(this.mode.SelectedIndex, this.powerMode.SelectedIndex);
            }
        }

        private void SpectrumImage_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A positive Delta zooms in around the cursor's X.
            this.bitmapDrawer.Zoom(e.Delta, (int) e.GetPosition(this.spectrumImage).X);
        }

        private void SpectrumImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.moveBaseAxix = (int) e.GetPosition(this.spectrumImage).X;
            this.moveFlag = true;
        }

        private void SpectrumImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.moveFlag = false;
        }

        private void SpectrumImage_MouseMove(object sender, MouseEventArgs e)
        {
            int position;
            if (this.moveFlag)
            {
                position = (int) e.GetPosition(this.spectrumImage).X;
                this.bitmapDrawer.Move(position - this.moveBaseAxix);
                this.moveBaseAxix = position;
            }
        }

        private void SpectrumImage_MouseLeave(object sender, MouseEventArgs e)
        {
            // Ending the drag here keeps a release outside the image from leaving the drag active.
            this.moveFlag = false;
        }

    }
}
