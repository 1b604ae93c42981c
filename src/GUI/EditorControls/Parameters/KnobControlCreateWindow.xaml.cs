/*
 * Dialog that asks for a range before a knob is bound to a parameter. The constructor makes two
 * helper parameters, Max and Min. Each spans the target's full range with its step and starts at
 * the target's maximum or minimum, and each is shown in a ParameterSlider. Create_Click checks
 * that Max is above Min, then builds a KnobControl with that range bound to the original
 * parameter, adds it to the panel given at construction, and closes. Otherwise it shows an error
 * and stays open.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Levfier.Proccessors.Parameters;

namespace Levfier.GUI.EditorControls.Parameters
{
    /// <summary>
    /// KnobControlCreateWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class KnobControlCreateWindow : Window
    {
        public CreateKnobControl Create;

        private ProccessParameter param;

        /// <summary>
        /// The helpers exist only to drive the two sliders; moving them never changes the target
        /// parameter.
        /// </summary>
        private ProccessParameter maxParam;
        private ProccessParameter minParam;
        private Panel addTargetPanel;

        public KnobControlCreateWindow(ProccessParameter param , Panel panel)
        {
            InitializeComponent();
            this.paramName.Text = param.Name;
            this.param = param;

            ParameterSlider maxSlider = new ParameterSlider();
            ParameterSlider minSlider = new ParameterSlider();

            // Example: a target of 0 to 10 with step 0.5 gives a Max slider of 0 to 10 at 10 and a
            // Min slider of 0 to 10 at 0.
            this.maxParam = new ProccessParameter();
            this.maxParam.Name = "Max";
            this.maxParam.MaxValue = param.MaxValue;
            this.maxParam.Value = param.MaxValue;
            this.maxParam.MinValue = param.MinValue;
            this.maxParam.Step = param.Step;

            maxSlider.RegisterParam(this.maxParam);

            this.stack.Children.Add(maxSlider);

            this.minParam = new ProccessParameter();
            this.minParam.Name = "Min";
            this.minParam.MaxValue = param.MaxValue;
            this.minParam.Value = param.MinValue;
            this.minParam.MinValue = param.MinValue;
            this.minParam.Step = param.Step;

            minSlider.RegisterParam(this.minParam);

            this.stack.Children.Add(minSlider);

            this.addTargetPanel = panel;
        }

        /// <summary>
        /// ノブの生成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Create_Click(object sender, RoutedEventArgs e)
        {
            // The test is strict, so equal ends (Max 5, Min 5) are rejected just like reversed
            // ones (Max 3, Min 7).
            if (maxParam.Value > minParam.Value)
            {
                KnobControl knob = new KnobControl();
                knob.MaxValue = maxParam.Value;
                knob.MinValue = minParam.Value;
                knob.paramName.Text = this.paramName.Text;
                // The knob is bound to the real parameter passed in, not to the Max/Min helpers.
                knob.RegisterParam(this.param);
                knob.Delete += this.Knob_Delete;
                this.addTargetPanel.Children.Add(knob);

                this.Close();
            }
            else
            {
                // The window stays open after this error so the sliders can be corrected.
                MessageBox.Show("最大値、最小値の設定が不正です。", "パラメータ生成エラー", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// ウィンドウを閉じる。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Knobの削除
        /// </summary>
        /// <param name="sender"></param>
        private void Knob_Delete(Object sender)
        {
            // Uses only the stored panel reference, so the knob can still remove itself after this
            // dialog has closed.
            this.addTargetPanel.Children.Remove(sender as UIElement);
        }
    }
}
