/*
 * Hosts the knob controls in a stack panel, each knob bound to a processor parameter. A knob
 * arrives in one of two ways. LoadStatus builds it from a stored parameter and status. Dropping a
 * parameter holder opens KnobControlCreateWindow, and that window adds the knob to this stack
 * itself. Knobs built here have their Delete event wired to Knob_Delete, which takes them out of
 * the stack.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Levfier.Proccessors.Parameters;
using Levfier.GUI.EditorControls.Parameters;
using Levfier.GUI.Status;
using Levfier.Proccessors;

namespace Levfier.GUI.EditorControls
{
    /// <summary>
    /// MainParameter.xaml の相互作用ロジック
    /// </summary>
    public partial class MainParameterControl : UserControl
    {
        public MainParameterControl()
        {
            InitializeComponent();
        }

        public void LoadStatus(ProccessParameter param , MainParameterStatus status)
        {
            KnobControl knob = new KnobControl();
            knob.LoadStatus(param, status);
            // Without this subscription the knob's delete request would reach no handler and the
            // knob would stay in the panel.
            knob.Delete += this.Knob_Delete;
            this.mainParameterStack.Children.Add(knob);
        }
        /// <summary>
        /// パラメータの登録
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StackPanel_Drop(object sender, DragEventArgs e)
        {
            // Matches the DataObject that ParameterSliderVertical creates under the
            // typeof(IParameterHolder) key; a drop carrying any other data gives null here.
            IParameterHolder holder = e.Data.GetData(typeof(IParameterHolder)) as IParameterHolder;
            //登録したものいがいは無視
            if (holder != null)
            {
                //ProccesserPropertyEditorの登録
                ProccessParameter param = holder.ProccessParameter;
                
                // The window is handed this stack, so its Create button adds the finished knob
                // straight into it and wires that knob's Delete to the window's own handler.
                KnobControlCreateWindow createWindow = new KnobControlCreateWindow(param, this.mainParameterStack);
                // ShowDialog blocks until the dialog is closed by Create or Cancel.
                createWindow.ShowDialog();
                createWindow.Activate();
            }
        }

    /// <summary>
    /// パラメータ登録
    /// </summary>
    /// <param name="param"></param>
        private void RegisterParam(ProccessParameter param)
        {
			KnobControl knob = new KnobControl();
            knob.RegisterParam(param);
            knob.paramName.Text = param.Name;
            knob.Delete += this.Knob_Delete;
            this.mainParameterStack.Children.Add(knob);
        }

        /// <summary>
        /// Knobの削除
        /// </summary>
        /// <param name="sender"></param>
        private void Knob_Delete(Object sender)
        {
            this.mainParameterStack.Children.Remove(sender as UIElement);
        }
    }
}
