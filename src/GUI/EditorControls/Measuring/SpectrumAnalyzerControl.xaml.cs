/*
 * Editor block for a SpectrumAnalyzer processor. Its property editor is a SpectrumAnalyzerView
 * that is built on the first request and reused after that, so a spectrum window opened from it
 * survives deselecting and reselecting the block. Deleting the block closes that window before the
 * base deletion runs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Levfier.Proccessors;
using Levfier.Proccessors.Measuring;
using Levfier.Proccessors.Parameters;

namespace Levfier.GUI.EditorControls.Measuring
{
    [Serializable]
    public partial class SpectrumAnalyzerControl : ProccessorControl
    {
        /// <summary>
        /// Null until GetPropertyEditorView first succeeds.
        /// </summary>
        private SpectrumAnalyzerView view;

        public static readonly string ControlName = "Spectrum Analyzer";

		public SpectrumAnalyzerControl()
		{
            this.InitializeComponent();
            proccessor = new SpectrumAnalyzer();
		}

        public override System.Collections.Generic.IEnumerable<UIElement> Delete()
        {
            // Closes any open spectrum window so it does not outlive the deleted block.
            if (view != null)
            {
                view.Delete();
            }
            return base.Delete();
        }

        
        public override void Select(object sender)
        {
            border.BorderBrush = selectedBrush;
        }

        public override void Unselect(object sender)
        {
            border.BorderBrush = Brushes.Transparent;
        }

        public override UserControl GetPropertyEditorView()
        {
            IProccessable proc = GetProccessor();
            // With no processor or an empty parameter set there is no editor view; null is
            // returned and nothing is cached.
            if (proc == null || proc.GetParameters().Count == 0)
            {
                return null;
            }
            if (view != null)
            {
                return view;
            }
            view = new SpectrumAnalyzerView(proc as Levfier.Proccessors.Measuring.SpectrumAnalyzer, proc.GetParameters());
            return view;

        }
	}
}
