/*
 * Editor block backed by a new PeakIIR processor, set in the inherited proccessor field after
 * InitializeComponent; Select and Unselect only swap the border brush between selectedBrush and
 * Transparent.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using Levfier.Proccessors.Filters;

namespace Levfier.GUI.EditorControls.Filters
{
    [Serializable]
    public partial class PeakIIRControl : ProccessorControl
	{
        public static readonly string ControlName = "Peak";

		public PeakIIRControl()
		{
            this.InitializeComponent();
            proccessor = new PeakIIR();
		}

        public override void Select(object sender)
        {
            border.BorderBrush = selectedBrush;
        }

        public override void Unselect(object sender)
        {
            border.BorderBrush = Brushes.Transparent;
        }


	}
}
