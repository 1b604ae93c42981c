/*
 * Two-way link between a WPF Slider and a ProccessParameter. RegisterParam copies the range, value
 * and step onto the slider and listens for parameter changes. Slider moves are snapped to a whole
 * number of steps above the minimum, written to the parameter and forwarded through this control's
 * ValueChanged event. Parameter changes are copied back only when the values differ, which stops
 * the two handlers from feeding each other. Pressing the left button starts a drag that carries
 * this control as an IParameterHolder, the format MainParameterControl's drop handler reads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;


using Levfier.Proccessors.Parameters;

namespace Levfier.GUI.EditorControls.Parameters
{
    /// <summary>
    /// ParameterSlider.xaml の相互作用ロジック
    /// </summary>
    [Serializable()]
    public partial class ParameterSliderVertical : UserControl , IParameterHolder
    {
        public event RoutedPropertyChangedEventHandler<double> ValueChanged;

        /// <summary>
        /// パラメータスライダ生成
        /// </summary>
        public ParameterSliderVertical()
        {
            InitializeComponent();
            // Wired before any parameter exists, which is why the handler checks ProccessParameter
            // for null.
            parameterSlider.ValueChanged += Slider_ValueChanged;

        }

        /// <summary>
        /// パラメータの登録
        /// </summary>
        /// <param name="param"></param>
        public void RegisterParam( ProccessParameter param)
        {
            this.parameterSlider.Maximum = param.MaxValue;
            this.parameterSlider.Minimum = param.MinValue;
            // On a first registration ProccessParameter is still null here, so the slider event
            // this raises snaps the slider but writes nothing into the parameter.
            this.parameterSlider.Value = param.Value;
            this.parameterSlider.SmallChange = param.Step;

            param.ValueChanged += this.ProccessParameter_ValueChanged;
            
            this.parameterName.Text = param.Name;



            // Set last so that the preceding slider setup is not pushed back into the parameter on
            // a first registration.
            this.ProccessParameter = param;
        }
        /// <summary>
        /// パラメータの変更時
        /// </summary>
        /// <param name="sender"></param>
        private void ProccessParameter_ValueChanged(Object sender)
        {
            if (this.parameterSlider != null)
            {
                // Skipping equal values avoids setting the slider again and re-entering
                // Slider_ValueChanged.
                if (this.parameterSlider.Value != this.ProccessParameter.Value)
                {
                    this.parameterSlider.Value = this.ProccessParameter.Value;
                }
            }
        }

        /// <summary>
        /// スライダの更新時のイベント処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider slider = sender as Slider;
            if (slider != null)
            {
                // Example: minimum 0, step 0.5, raw value 1.3 gives 1.3/0.5 = 2.6, rounded to 3,
                // so 1.5. Math.Round rounds halves to even, so a raw 1.25 becomes 2.5 steps,
                // rounded to 2, giving 1.0.
                double value = ((Math.Round(((slider.Value - slider.Minimum) / slider.SmallChange)) * slider.SmallChange) + slider.Minimum);
                // Setting the snapped value raises this handler once more; that pass computes the
                // same value, so the slider settles.
                slider.Value = value;
                if (this.ProccessParameter != null)
                {
                    this.ProccessParameter.Value = value;
                }
            }

            if (ValueChanged != null)
            {
                // Forwards the slider's own args, so on the first pass e.NewValue is the raw,
                // unsnapped value.
                ValueChanged(this, e);
            }
        }

        /// <summary>
        /// ドラッグ開始
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DataObject data = new DataObject(typeof(IParameterHolder), this);
                // DoDragDrop blocks until the drop ends; the Move effect does not remove this
                // control from its panel.
                DragDrop.DoDragDrop(this, data, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// 関連付けられるパラメータ
        /// </summary>
        public ProccessParameter ProccessParameter { get; set; }
    }
}
