/*
 * Editor control for the symmetric gain block: it pairs its XAML view with a LinearGain processor
 * and shows selection by switching its border between the shared selected brush and transparent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Levfier.GUI.MenuLabels;
using Levfier.Proccessors.Gain;

namespace Levfier.GUI.EditorControls.Gain
{
	/// <summary>
	/// SymmetricGainControl.xaml の相互作用ロジック
	/// </summary>
	[Serializable]
	public partial class SymmetricGainControl : ProccessorControl
	{
		public SymmetricGainControl()
		{
			InitializeComponent();
			this.proccessor = new LinearGain();
		}

		public override void Select(object sender)
		{
			this.border.BorderBrush = selectedBrush;
		}

		public override void Unselect(object sender)
		{
			this.border.BorderBrush = Brushes.Transparent;
		}

		public static readonly string ControlName = "Symmetric";
	}
}
