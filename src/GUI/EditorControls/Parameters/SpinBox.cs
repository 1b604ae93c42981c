using System;
using System.Windows;
using System.Windows.Controls;

namespace Levfier.GUI.EditorControls.Parameters
{
    [Serializable]
    public class SpinBox : TextBox
    {
        #region property
        private double value;
        public double Value
        {
            get { return value; }
            set
            {
                if (value > MaxValue) this.value = MaxValue;
                else if (value < MinValue) this.value = MinValue;
                else this.value = value;
            }
        }

        public double MaxValue { get; set; }

        public double MinValue { get; set; }
        #endregion

        #region constructor
        public SpinBox()
            : base()
        {
            // No range until one is set, so typed values pass until then.
            this.MaxValue = double.MaxValue;
            this.MinValue = double.MinValue;
            this.TextChanged += this.TextBox_TextChanged;
        }
        #endregion

        #region event
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Keeps digits and characters in the range '+' to '.', which includes ','. Setting
            // Text raises TextChanged again, and the second pass finds nothing to strip.
            textBox.Text = System.Text.RegularExpressions.Regex.Replace(textBox.Text, @"[^0-9+-.]", "");

            double result;
            // Text that does not parse yet, such as a lone "-" or ".", stays in the box and sets
            // Value to 0.
            if (!double.TryParse(textBox.Text, out result))
            {
                this.Value = 0;
            }
            else
            {
                this.Value = result;
            }
        }
        #endregion


    }
}
