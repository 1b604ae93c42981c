/*
 * Binds a WPF Slider to a ProccessParameter in both directions and snaps every slider value to
 * steps of the parameter's Step, counted from its minimum. User moves and the up and down buttons
 * write the snapped value into the parameter and raise ValueChanged. Changes made to the parameter
 * elsewhere are copied back onto the slider. Pressing the left button starts a drag that carries
 * this control as an IParameterHolder.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Levfier.Proccessors.Parameters;

namespace Levfier.GUI.EditorControls.Parameters
{
	// パラメータスライダのエディタ
    [Serializable()]
    public partial class ParameterSlider : UserControl, IParameterHolder
    {
        public ProccessParameter ProccessParameter { get; set; }

        public event RoutedPropertyChangedEventHandler<double> ValueChanged;

        public ParameterSlider()
        {
            InitializeComponent();
            parameterSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider_ValueChanged);
        }

        public void RegisterParam(ProccessParameter param)
        {
            // The slider is set up while ProccessParameter is still unset on first registration,
            // so the change events these assignments raise only snap the slider and do not write
            // back; SmallChange is set before Value so snapping uses the new step.
            parameterSlider.Maximum = param.MaxValue;
            parameterSlider.Minimum = param.MinValue;
            parameterSlider.SmallChange = param.Step;
            parameterSlider.Value = param.Value;

            param.ValueChanged += new CurrentValueChanged(ProccessParameter_ValueChanged);
            
            this.parameterName.Text = param.Name;
            
            ProccessParameter = param;
        }

        private void ProccessParameter_ValueChanged(object sender)
        {
            if(this.parameterSlider != null)
            {
                // Writing only on a difference stops the slider and the parameter from updating
                // each other in a loop.
                if(this.parameterSlider.Value != ProccessParameter.Value)
                {
                    this.parameterSlider.Value = ProccessParameter.Value;
                }
            }
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider targetSlider = sender as Slider;
            
            if (targetSlider != null)
            {
                // SmallChange単位で値を見る

                double roundValue = Math.Round((targetSlider.Value - targetSlider.Minimum) / targetSlider.SmallChange) * targetSlider.SmallChange + targetSlider.Minimum;
                
                // 値を見たSmallChange単位にそろえる

                targetSlider.Value = roundValue;
                // 値をパラメータに渡す
                if (ProccessParameter != null)
                {
                    // Example: Minimum 0 and SmallChange 0.5 turn 1.3 into round(2.6) × 0.5 = 1.5;
                    // if snapping changed the value, the slider raises this handler again and that
                    // pass leaves it unchanged.
                    ProccessParameter.Value = roundValue;
                }
            }

            if (ValueChanged != null)
            {
                // Subscribers receive null arguments when the change came from the up or down
                // buttons.
                ValueChanged(this, e);
            }
        }

        private void DownButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            parameterSlider.Value -= parameterSlider.SmallChange;
            // The slider keeps the value inside its range; the direct call then snaps it and
            // passes it to the parameter.
            Slider_ValueChanged(parameterSlider, null);
        }

        private void UpButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            parameterSlider.Value += parameterSlider.SmallChange;
            Slider_ValueChanged(parameterSlider, null);
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                DataObject dataObj = new DataObject(typeof(IParameterHolder), this);
                // DoDragDrop returns only once the drag has ended.
                DragDrop.DoDragDrop(this, dataObj, DragDropEffects.Move);
            }
        }
    }
}
