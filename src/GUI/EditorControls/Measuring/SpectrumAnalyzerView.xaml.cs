/*
 * Property-editor panel whose toggle button shows or hides a single SpectrumAnalyzerWindow. The
 * window is created on the first check and only hidden when the toggle is unchecked. A new one is
 * built only after the old one has been closed, either by the user or through Delete.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Levfier.GUI.EditorControls.Measuring
{
    /// <summary>
    /// SpectrumAnalyzerView.xaml の相互作用ロジック
    /// </summary>
    [Serializable]
    public partial class SpectrumAnalyzerView : UserControl
    {
        private System.Collections.Generic.IDictionary<string, Levfier.Proccessors.Parameters.ProccessParameter> parameters;

        private Levfier.Proccessors.Measuring.SpectrumAnalyzer analyzer;

        private Window window;

        public SpectrumAnalyzerView(Levfier.Proccessors.Measuring.SpectrumAnalyzer analyzer, System.Collections.Generic.IDictionary<string, Levfier.Proccessors.Parameters.ProccessParameter> parameters)
        {
            this.InitializeComponent();

            this.parameters = parameters;
            this.analyzer = analyzer;
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Checked: create and show the window if none exists, otherwise make the hidden one
            // visible again.
            if (viewButton.IsChecked.Value)
            {
                if (window == null)
                {
                    // Each new window gets its own SpectrumBitmapDrawer, so zoom and pan start
                    // from their defaults whenever a window is recreated.
                    window = new SpectrumAnalyzerWindow(new SpectrumBitmapDrawer(analyzer), analyzer.GetParameters());
                    window.Closed += new EventHandler(Window_Closed);
                    window.Show();
                    return;
                }
                window.Visibility = Visibility.Visible;
                return;
            }
            // Unchecked with no window open, so there is nothing to hide.
            if (window == null)
            {
                return;
            }
            window.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// A closed WPF window cannot be shown again, so the reference is cleared and the toggle
        /// unchecked; the next click builds a new one.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            window = null;
            viewButton.IsChecked = false;
        }

        public void Delete()
        {
            if (window == null)
            {
                return;
            }
            // Closing raises Closed, so Window_Closed clears the field and unchecks the toggle.
            window.Close();
        }
    }
}
