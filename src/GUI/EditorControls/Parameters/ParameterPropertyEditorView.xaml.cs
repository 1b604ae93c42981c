/*
 * Lets the user bind one unused process parameter to a ParameterControl and edit its range and
 * current value with three sliders. The combo box lists parameters whose IsUsed is false. Closing
 * the drop-down frees the previous choice, claims the new one and resets the sliders from it.
 * After that, the Max and Min sliders narrow each other's bounds and the Current slider's bounds
 * and pass the limits to the control, while the Current slider writes into the chosen parameter.
 */
using Levfier.Proccessors.Parameters;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Levfier.GUI.EditorControls.Parameters
{
    [Serializable]
    /// <summary>
    /// ParameterPropertyEditorView.xaml に対する相互作用ロジック
    /// </summary>
    public partial class ParameterPropertyEditorView : UserControl
    {
        #region field
        /// <summary>
        /// Parameters keyed by name; the combo box shows each Name, and that text is used to look
        /// the parameter back up here.
        /// </summary>
        IDictionary<string, ProccessParameter> parameters;
        ProccessParameter selectedParameter;
        #endregion

        #region Constructor
        public ParameterPropertyEditorView(ParameterControl control, IDictionary<string, ProccessParameter> parameters, ProccessParameter targetParameter)
        {
            InitializeComponent();
            this.parameters = parameters;
            this.control = control;
            this.selectedParameter = targetParameter;

           // Only parameters that IsUsed does not mark as claimed are offered as choices.
           foreach (var item in parameters.Values)
           {
               if (!item.IsUsed)
               {
                   var comboBoxItem = new ComboBoxItem();
                   comboBoxItem.Content = item.Name;
                   this.targetParameter.Items.Add(comboBoxItem);

                   if (selectedParameter != null)
                   {
                       if (item.Name == selectedParameter.Name) this.targetParameter.SelectedItem = comboBoxItem;
                       InitParameterEditor(selectedParameter);
                   }
               }
           }          
        }
        #endregion

        #region Control
        ParameterControl control;
        #endregion

        #region event
        private void TargetParameterName_DropDownClosed(object sender, EventArgs e)
        {
            // The previous parameter is released first, so it is freed even when no new item ends
            // up selected.
            if (selectedParameter != null) selectedParameter.IsUsed = false;
            var comboBox = sender as ComboBox;
            var comboBoxItem = comboBox.SelectedItem as ComboBoxItem;
           
            if (comboBoxItem != null)
            {
                // The entry's text is used as the dictionary key, so a Name that differs from its
                // key makes this lookup throw KeyNotFoundException.
                selectedParameter = parameters[comboBoxItem.Content.ToString()];
                this.control.TargetParameter = selectedParameter;
                selectedParameter.IsUsed = true;
                InitParameterEditor(selectedParameter);
                // Slider handlers are attached only once a parameter is chosen here, so slider
                // moves before that reach no parameter.
                this.maxValue.ValueChanged += this.MaxValueSlider_ValueChanged;
                this.minValue.ValueChanged += this.MinValueSlider_ValueChanged;
                this.currentValue.ValueChanged += this.CurrentValueSlider_ValueChanged;
            }
            
        }

        private void CurrentValueSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var slider = sender as ParameterSlider;
            var value = slider.parameterSlider.Value;
            selectedParameter.Value = value;
        }

        private void MaxValueSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var slider = sender as ParameterSlider;
            
            var value = slider.parameterSlider.Value;

            // Example: with a range of 0 to 10, moving Max to 8 caps the Current and Min sliders
            // at 8 and passes 8 to the control, which may clamp it further.
            currentValue.parameterSlider.Maximum = value;
            minValue.parameterSlider.Maximum = value;
            this.control.MaxValue = value; 
        }

        private void MinValueSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var slider = sender as ParameterSlider;
           
            var value = slider.parameterSlider.Value;

            // Raising the floor of the Current and Max sliders keeps them from going below Min.
            currentValue.parameterSlider.Minimum = value;
            maxValue.parameterSlider.Minimum = value;
            this.control.MinValue = value;             
        }
        #endregion

        #region method
        /// <summary>
        /// Bounds are set before Value on each slider, so the value lands inside the parameter's
        /// range rather than being coerced to the old one.
        /// </summary>
        private void InitParameterEditor(ProccessParameter parameter)
        {
            //初期化
            maxValue.parameterSlider.Maximum = parameter.MaxValue;
            maxValue.parameterSlider.Minimum = parameter.MinValue;
            maxValue.parameterSlider.Value = parameter.MaxValue;
            maxValue.parameterName.Text = "Max";

            minValue.parameterSlider.Maximum = parameter.MaxValue;
            minValue.parameterSlider.Minimum = parameter.MinValue;
            minValue.parameterSlider.Value = parameter.MinValue;
            minValue.parameterName.Text = "Min";

            currentValue.parameterSlider.Maximum = parameter.MaxValue;
            currentValue.parameterSlider.Minimum = parameter.MinValue;
            currentValue.parameterSlider.Value = parameter.Value;
            currentValue.parameterName.Text = "Current";
        }
        #endregion
    }
}
