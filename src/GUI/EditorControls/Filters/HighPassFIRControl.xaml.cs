/*
 * Editor block backed by a new HighPassFIR processor, assigned to the inherited proccessor field
 * after InitializeComponent; Select and Unselect only swap the border brush between selectedBrush
 * and Transparent.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using Levfier.Proccessors.Filters;

namespace Levfier.GUI.EditorControls.Filters
{
    [Serializable]
    public partial class HighPassFIRControl : ProccessorControl
	{
        public static readonly string ControlName = "High-Pass-FIR";

		public HighPassFIRControl()
		{
            this.InitializeComponent();
            proccessor = new HighPassFIR();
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
