/*
 * Editor block labelled "Fake". Its constructor loads the XAML and puts a new LinearGain in the
 * inherited proccessor field. Selecting and unselecting only switch the border brush between
 * selectedBrush and Transparent.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using Levfier.Proccessors.Gain;

namespace Levfier.GUI.EditorControls.etc
{
	/// <summary>
	/// FakeControl.xaml に対するインタラクション ロジック
	/// </summary>
    [Serializable]
    public partial class FakeControl : ProccessorControl
	{
        public static readonly string ControlName = "Fake";

		public FakeControl()
		{
            this.InitializeComponent();
            proccessor = new LinearGain();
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
