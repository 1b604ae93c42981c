/*
 * Editor block for the learning spectral subtraction noise reducer: the constructor loads the
 * XAML, then puts a new LearningSpectralSubtraction into the inherited proccessor field, and
 * selection only recolours the border.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Levfier.Proccessors.NoiseReduction;

namespace Levfier.GUI.EditorControls.NoiseRedution
{
    [Serializable]
    public partial class LearningSpectralSubtractionControl : ProccessorControl
    {
        public static readonly string ControlName = "Learning";
        public LearningSpectralSubtractionControl()
        {
            this.InitializeComponent();
            this.proccessor = new LearningSpectralSubtraction();
        }

        public override void Select(object sender)
        {
            this.border.BorderBrush = this.selectedBrush;
        }

        public override void Unselect(object sender)
        {
            // The border keeps its thickness and only turns invisible, so the block does not move
            // when it is deselected.
            this.border.BorderBrush = Brushes.Transparent;
        }
    }
}
