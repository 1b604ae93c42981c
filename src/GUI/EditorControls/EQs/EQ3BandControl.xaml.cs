/*
 * Editor control for a three-band EQ: it loads its XAML layout, creates a Fender3BandEQ processor,
 * and shows selection by switching its border brush between selectedBrush and transparent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Levfier.Proccessors.Parameters;
using Levfier.Proccessors.EQs;

namespace Levfier.GUI.EditorControls.EQs
{
    /// <summary>
    /// EQ3BandControl.xaml の相互作用ロジック
    /// </summary>
    [Serializable]
    public partial class EQ3BandControl : ProccessorControl
    {
        public static readonly string ControlName = "3 Band";

        public EQ3BandControl()
        {
            InitializeComponent();
            // Each control instance gets its own EQ processor.
            proccessor = new Fender3BandEQ();            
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
