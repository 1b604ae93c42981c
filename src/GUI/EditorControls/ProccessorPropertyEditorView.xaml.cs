/*
 * Builds the property panel for a processor: one editor per parameter not already in use, a slider
 * for Value parameters and a switch for Bool parameters, stacked in the order the dictionary
 * yields them. Parameters of any other type get no editor.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Levfier.Proccessors.Parameters;
using Levfier.GUI.EditorControls.Parameters;

namespace Levfier.GUI.EditorControls
{
    /// <summary>
    /// ProccessorPropertyEditorView.xaml の相互作用ロジック
    /// </summary>
    [Serializable()]
    public partial class ProccessorPropertyEditorView : UserControl
    {
        private IDictionary<string, ProccessParameter> parameters;   // プロセッサのパラメータ

        public ProccessorPropertyEditorView(IDictionary<string, ProccessParameter> parameters)
        {
            InitializeComponent();

            this.parameters = parameters;

            foreach (ProccessParameter param in parameters.Values)
            {
                // Parameters with IsUsed set are left out; ParameterControl clears that flag when
                // it releases its target.
                if (param.IsUsed == false)
                {
                    RegisterSlider(param);
                }
            }
        }

        private void RegisterSlider(ProccessParameter parameter)
        {
            if (ParameterType.Value == parameter.Type)
            {
                ParameterSlider parameterSlider = new ParameterSlider();
                parameterSlider.RegisterParam(parameter);
                parameterStack.Children.Add(parameterSlider);
            }
            else if (ParameterType.Bool == parameter.Type)
            {
                ParameterSwitch parameterSwitch = new ParameterSwitch();
                parameterSwitch.RegisterParam(parameter);
                parameterStack.Children.Add(parameterSwitch);
            }
        }

    }
}
