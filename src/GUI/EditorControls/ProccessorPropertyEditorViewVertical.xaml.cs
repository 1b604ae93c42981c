/*
 * Builds a vertical list of editors for a processor's parameters, once, at construction. Each
 * parameter whose IsUsed flag is false gets a vertical switch if its type is Bool, or a vertical
 * slider if its type is Value. Controls appear in the order the dictionary enumerates its values.
 * Each control binds to the parameter object itself, so edits reach the processor directly.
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
    /// ProccessorPropertyEditorViewVertical.xaml の相互作用ロジック
    /// </summary>
    /// 

    [Serializable()]
    public partial class ProccessorPropertyEditorViewVertical : UserControl
    {
        /// <summary>
        /// 生成時にパラメータのスライダーを登録する。
        /// </summary>
        /// <param name="parameters"></param>
        public ProccessorPropertyEditorViewVertical(IDictionary<string, ProccessParameter> parameters)
        {
            InitializeComponent();
            //登録パラメータの保存
            this.parameters = parameters;

            foreach (ProccessParameter parameter in parameters.Values )
            {
                // Parameters with IsUsed set get no control in this view.
                if (!parameter.IsUsed)
                {
                    RegisterSlider(parameter);
                }
            }
            
        }

        /// <summary>
        /// パラメータスライダの登録
        /// </summary>
        /// <param name="parameter"></param>
        private void RegisterSlider(ProccessParameter parameter)
        {
            // Only the Bool and Value types get a control. A parameter of any other type is
            // skipped with no message.
            if (ParameterType.Bool == parameter.Type)
            {
                ParameterSwitchVertical paramSwitch = new ParameterSwitchVertical();
                // The switch writes 1.0 or 0.0 into this same parameter object when clicked.
                paramSwitch.RegisterParam(parameter);
                this.parameterStack.Children.Add(paramSwitch);
            }
            else if (ParameterType.Value == parameter.Type)
            {
                ParameterSliderVertical paramSlider = new ParameterSliderVertical();
                paramSlider.RegisterParam(parameter);
                this.parameterStack.Children.Add(paramSlider);
            }
        }

        /// <summary>
        /// Holds the same dictionary that was passed in; entries added to it later get no control,
        /// because the list is built only in the constructor.
        /// </summary>
        private IDictionary<string,ProccessParameter> parameters;
    }
}
