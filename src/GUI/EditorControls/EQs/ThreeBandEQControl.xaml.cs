/*
 * Ties an editor block to a new ThreeBandEQ processor, stored in the inherited proccessor field
 * once the XAML is loaded, and shows selection only by switching the border brush between
 * selectedBrush and Transparent; ControlName holds its label.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using Levfier.Proccessors.EQs;

namespace Levfier.GUI.EditorControls.EQs
{
	/// <summary>
	/// ThreeBandEQControl.xaml に対するインタラクション ロジック
	/// </summary>
	[Serializable]
	public partial class ThreeBandEQControl : ProccessorControl
	{
        public static readonly string ControlName = "3 Band";

		public ThreeBandEQControl()
		{
            this.InitializeComponent();
            proccessor = new ThreeBandEQ();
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
