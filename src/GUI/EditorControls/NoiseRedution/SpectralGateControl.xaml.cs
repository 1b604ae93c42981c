/*
 * Editor block for the spectral gate noise reducer: the constructor loads the XAML and stores a
 * new SpectralGate in the inherited proccessor field, while Select and Unselect only recolour the
 * border.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Levfier.Proccessors.NoiseReduction;


namespace Levfier.GUI.EditorControls.NoiseRedution
{
    [Serializable]
    public partial class SpectralGateControl : ProccessorControl
    {
        public static readonly string ControlName = "Gate";
        public SpectralGateControl()
        {
            this.InitializeComponent();
            this.proccessor = new SpectralGate();
        }

        public override void Select(object sender)
        {
            // selectedBrush comes from the base class, so all blocks share one highlight colour.
            this.border.BorderBrush = this.selectedBrush;
        }

        public override void Unselect(object sender)
        {
            this.border.BorderBrush = Brushes.Transparent;
        }
    }
}
