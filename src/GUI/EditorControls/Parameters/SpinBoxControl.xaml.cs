/*
 * Edits a ParameterControl's target parameter through a numeric text box. MaxValue and MinValue
 * are stored as the inner spinBox's range after being clamped to the target's own limits and to
 * each other, and each text change copies the spin box's value into the target.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Levfier.Proccessors.Parameters;
using Levfier.GUI.EditorControls;

namespace Levfier.GUI.EditorControls.Parameters
{
    [Serializable]
    /// <summary>
    /// SpinBoxControl.xaml の相互作用ロジック
    /// </summary>
    public partial class SpinBoxControl : ParameterControl
    {
        #region constructor
        public SpinBoxControl()
            : base()
        {
            InitializeComponent();

           
        }
        #endregion

        #region property

        public static readonly string ControlName = "SpinBox";

        #region override property
       
        public override double MaxValue
        {
            get { return spinBox.MaxValue; }
            set
            {
                // Example: with a target range of 0 to 10 and MinValue 2, setting 12 stores 10,
                // setting 1 stores 2 and setting 5 stores 5; TargetParameter is read, so it must
                // be set first.
                if (value > TargetParameter.MaxValue)
                {
                    spinBox.MaxValue = TargetParameter.MaxValue;
                }
                else if (value < this.MinValue)
                {
                    spinBox.MaxValue = this.MinValue;
                }
                else
                {
                    spinBox.MaxValue = value;
                }
            }
        }

        
        
        public override double MinValue
        {
            get { return spinBox.MinValue; }
            set
            {
                // The value is checked against MaxValue before the target's floor: with MaxValue
                // 5, setting 7 stores 5, and with a target minimum of 0, setting -3 stores 0.
                if (value > MaxValue)
                {
                    spinBox.MinValue = MaxValue;
                }
                else if (value < TargetParameter.MinValue)
                {
                    spinBox.MinValue = TargetParameter.MinValue;
                }
                else
                {
                    spinBox.MinValue = value;
                }
            }
        }
        #endregion

        #endregion

        #region method

        #region EventHandler
        private void spinBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text typed before a target parameter is assigned stays only in the spin box.
            if (TargetParameter != null)
            {
                var value = this.spinBox.Value;
                this.TargetParameter.Value = value;
            }
        }
        #endregion

        #region override method
        public override void Select(object sender)
        {
            this.border.BorderBrush = this.selectedBrush;
        }

        public override void Unselect(object sender)
        {
            this.border.BorderBrush = Brushes.Transparent;
        }
        #endregion

        #endregion

        
    }
}
