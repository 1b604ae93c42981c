/*
 * Abstract base for editor controls that drive a processor parameter: it holds the connected chain
 * control, the parameter set of the connected processor and the chosen TargetParameter.
 * SetParameters supplies the set and drops any cached property view, GetPropertyEditorView builds
 * that view lazily from it, and RemoveParameterChainControl releases the target and clears the
 * connection. Update and Delete pass their work on to the chain control, and two helpers convert
 * between linear values and decibels.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Levfier.Proccessors.Parameters;
using Levfier.GUI.EditorControls.Chains;

namespace Levfier.GUI.EditorControls.Parameters
{
	// パラメータエディタのベースクラス
    // 好きな操作系を作りたい人はこれを継承すればいいかも
    [Serializable()]
    public abstract class ParameterControl : EditorControl, IParameterControl
    {
        /// <summary>
        /// Opaque highlight brush available to derived classes for the selected state.
        /// </summary>
        protected readonly Brush selectedBrush = new SolidColorBrush(Color.FromArgb(255, 0, 170, 222));

        protected IDrawable chainControl;

        protected IDictionary<string, ProccessParameter> parameters;

        public ProccessParameter TargetParameter { get; set; }

        public virtual double MaxValue { get; set; }
        public virtual double MinValue { get; set; }

        private UserControl propertyControl;

        /* ---------- Public Methods ---------- */

        public override void Update()
        {
            base.Update();

            if(chainControl != null)
            {
                // Redrawing this control also redraws the chain attached to it.
                chainControl.Update();
            }
        }

        /// <summary>
        /// Derived classes decide how selection is shown.
        /// </summary>
        public abstract override void Select(object sender);
        public abstract override void Unselect(object sender);

        /// <summary>
        /// プロパティエディタビューを返します
        /// </summary>
        /// <returns>プロパティエディタビュー</returns>
        public override UserControl GetPropertyEditorView()
        {
            // There is no view until SetParameters has supplied a parameter set; the view is built
            // on the first call after it and reused until the next set.
            if (parameters != null)
            {
                if (propertyControl == null)
                {
                    propertyControl = new ParameterPropertyEditorView(this, this.parameters, TargetParameter);
                }

                return propertyControl;
            }

            return null;
        }

        /// <summary>
        /// ChainControlをセットする
        /// </summary>
        /// <param name="chainControl">セットするChainControl</param>
        public void SetParameterChainControl(IDrawable chainControl)
        {
            this.chainControl = chainControl;
        }

        public void RemoveParameterChainControl(IDrawable chainControl)
        {
            if(this.TargetParameter != null)
            {
                // Marks the parameter free again, so views that list only unused parameters show
                // it.
                this.TargetParameter.IsUsed = false;
                this.TargetParameter = null;
            }

            this.parameters = null;
            this.chainControl = null;
        }

        /// <summary>
        /// パラメータをセット
        /// </summary>
        /// <param name="parameters">パラメータ</param>
        public void SetParameters(IDictionary<string, ProccessParameter> parameters)
        {
            this.parameters = parameters;
            // Clearing the cached view makes the next GetPropertyEditorView build one for the new
            // set.
            this.propertyControl = null;
        }

        /// <summary>
        /// 値をDBに変換
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>DB</returns>
        public double ConvertValueToDB(double value)
        {
            // Decibels as 10·log10(value): 100 gives 20 and 0.5 about -3.01; zero gives negative
            // infinity.
            return 10 * Math.Log(value, 10);
        }

        /// <summary>
        /// DBを値に変換
        /// </summary>
        /// <param name="db">db</param>
        /// <returns>値</returns>
        public double ConvertDBToValue(double db)
        {
            // Inverse of ConvertValueToDB: -3 dB gives about 0.501.
            return Math.Pow(10, db/10);
        }

        public override IEnumerable<UIElement> Delete()
        {
            IList<UIElement> deleteList = new List<UIElement>();
            
            // 入力パラメータチェーンがあったら削除
            ParameterChainControl pcc = chainControl as ParameterChainControl;
            
            // Only a ParameterChainControl is removed together with this control; its own Delete
            // runs first, and it is listed for removal ahead of this control.
            if(pcc != null)
            {
                pcc.Delete();
                deleteList.Add(pcc);
            }

            // 自分自身を削除
            deleteList.Add(this);

            return deleteList;
        }
    }
}
