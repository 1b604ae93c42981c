/*
 * Same link as ParameterSwitch between a CheckBox and a double parameter (1.0 on, 0.0 off), for
 * the vertical editor view. Clicks write the parameter and raise ValueChanged with null args.
 * Parameter changes update the check state without writing back.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Levfier.Proccessors.Parameters;

namespace Levfier.GUI.EditorControls.Parameters
{
    /// <summary>
    /// ParameterSwitch.xaml の相互作用ロジック
    /// </summary>
    /// 

    [Serializable]
    public partial class ParameterSwitchVertical : UserControl , IParameterHolder
    {
        public event RoutedPropertyChangedEventHandler<double> ValueChanged;
        public ParameterSwitchVertical()
        {
            InitializeComponent();
            // Listening to Click rather than Checked means the programmatic IsChecked changes in
            // the parameter handler never loop back.
            this.parameterSwitch.Click += Switch_Clicked;
        }

        public void RegisterParam(ProccessParameter param)
        {
            // Registration checks for exactly 1.0, while the later handler shows any nonzero value
            // as checked, so 2.0 starts unchecked but flips to checked on its next change.
            this.parameterSwitch.IsChecked = (1.0 == param.Value);
            this.parameterName.Text = param.Name;
            this.ProccessParameter = param;
            this.ProccessParameter.ValueChanged += ProccessParameter_ValueChanged;
        }

        void ProccessParameter_ValueChanged(Object sender)
        {
            if (0.0 == this.ProccessParameter.Value)
            {
                this.parameterSwitch.IsChecked = false;
            }
            else
            {
                this.parameterSwitch.IsChecked = true;
            }
        }

        /// <summary>
        /// CheckBoxのイベント修正
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Switch_Clicked(object sender, RoutedEventArgs e)
        {
            if (this.ProccessParameter != null)
            {
                if (this.parameterSwitch.IsChecked.Value)
                {
                    // The parameter only ever receives 1.0 or 0.0 from this control.
                    this.ProccessParameter.Value = 1.0;
                }
                else
                {
                    this.ProccessParameter.Value = 0.0;
                }
            }

            if (ValueChanged != null)
            {
                // The args are null, unlike the slider, which forwards the real slider args.
                ValueChanged(this, null);
            }
        }

        public ProccessParameter ProccessParameter { get; set; }
    }
}
