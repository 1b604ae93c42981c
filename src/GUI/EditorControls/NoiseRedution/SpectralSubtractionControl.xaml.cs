/*
 * Editor block for plain spectral subtraction, labelled "Flat": construction loads the XAML and
 * stores a new SpectralSubtraction in the inherited proccessor field, and selection toggles the
 * border brush.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Levfier.Proccessors.NoiseReduction;

namespace Levfier.GUI.EditorControls.NoiseRedution
{
    [Serializable]
    public partial class SpectralSubtractionControl : ProccessorControl
    {
        public static readonly string ControlName = "Flat";
        public SpectralSubtractionControl()
        {
            this.InitializeComponent();
            this.proccessor = new SpectralSubtraction();
        }

        public override void Select(object sender)
        {
            this.border.BorderBrush = this.selectedBrush;
        }

        public override void Unselect(object sender)
        {
            // Deselecting clears the highlight to transparent rather than restoring some other
            // stored brush.
            this.border.BorderBrush = Brushes.Transparent;
        }
    }
}
