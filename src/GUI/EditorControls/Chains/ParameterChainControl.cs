/*
 * A link from a parameter control to a processor control. Constructing it registers the link on
 * both ends, draws it in light green, and hands the processor's parameters to the parameter
 * control. Select and Unselect swap the stroke and redraw. Delete detaches the link from both ends
 * and returns it for removal.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Levfier.GUI.EditorControls.Parameters;
using Levfier.Proccessors;

namespace Levfier.GUI.EditorControls.Chains
{
  [Serializable]
  public class ParameterChainControl : LinkControl
  {
    #region フィールド
    /// <summary>
    /// The stroke used when the link is not selected. Unselect restores it.
    /// </summary>
    private readonly Brush normalBrush = Brushes.LightGreen;
    #endregion

    #region コンストラクタ
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="upper">パラメータコントロール</param>
    /// <param name="lower">プロセッサコントロール</param>
    public ParameterChainControl(ParameterControl upper, ProccessorControl lower)
      : base(upper, lower)
    {
      upper.SetParameterChainControl(this);
      // As a dependency of the processor control, this line is redrawn whenever
      // ProccessorControl.Update runs, and is deleted along with that control.
      lower.DependencyControls.Add(this);
      // The creator has to exist before Update, because LinkControl.Update calls it to build the
      // shapes.
      this.lineCreater = new ChainLineCreater();
      this.lineCreater.Stroke = this.normalBrush;
      this.Update();

      IProccessable proccessor = lower.GetProccessor();
      // The parameter control receives the processor's own parameter collection taken from the
      // lower end.
      upper.SetParameters(proccessor.GetParameters());
    }
    #endregion

    #region 公開メソッド
    /// <summary>
    /// 選択処理
    /// </summary>
    public override void Select(object sender)
    {
      this.lineCreater.Stroke = this.selectedBrush;
      this.Update();
    }

    /// <summary>
    /// 選択解除処理
    /// </summary>
    public override void Unselect(object sender)
    {
      this.lineCreater.Stroke = this.normalBrush;
      this.Update();
    }

    /// <summary>
    /// 削除対象のすべてを取得する
    /// </summary>
    public override IEnumerable<UIElement> Delete()
    {
      IList<UIElement> deleteElements = new List<UIElement>();
      // These casts match what the constructor stores, a ParameterControl above and a
      // ProccessorControl below.
      ParameterControl parameterControl = this.upper as ParameterControl;
      ProccessorControl proccessorControl = this.lower as ProccessorControl;

      parameterControl.RemoveParameterChainControl(this);
      proccessorControl.DependencyControls.Remove(this);
      // Only this canvas is returned. Its shapes are cleared here, and the caller removes the
      // canvas itself from the view.
      this.Children.Clear();

      deleteElements.Add(this);
      return deleteElements;
    }
    #endregion
  }
}
