/*
 * Editor control for a thirty-band EQ processor. It marks selection on its border and replaces the
 * base property editor with a vertical one built from the processor's parameters.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Levfier.Proccessors;
using Levfier.Proccessors.EQs;

namespace Levfier.GUI.EditorControls.EQs
{
  [Serializable]
  public partial class ThirtyBandEQControl : ProccessorControl
  {
    /// <summary>
    /// Saved as the status name through reflection. It contains neither "Input" nor "Output", so
    /// AmplifierFile keeps it.
    /// </summary>
    public static readonly string ControlName = "30 Band";

    #region コンストラクタ
    public ThirtyBandEQControl()
    {
      InitializeComponent();

      this.proccessor = new ThirtyBandEQ();
    }
    #endregion

    #region 公開メソッド
    /// <summary>
    /// 選択処理
    /// </summary>
    public override void Select(object sender)
    {
      this.border.BorderBrush = selectedBrush;
    }

    /// <summary>
    /// 選択解除処理
    /// </summary>
    public override void Unselect(object sender)
    {
      this.border.BorderBrush = Brushes.Transparent;
    }

    public override UserControl GetPropertyEditorView()
    {
      IProccessable proc = this.GetProccessor();
      // The result is null when the processor is gone after Delete or has no parameters. Otherwise
      // a vertical editor is built over the same parameter collection.
      if (proc != null && proc.GetParameters().Count != 0)
      {
        return new ProccessorPropertyEditorViewVertical(proc.GetParameters());
      }

      return null;
    }
    #endregion
  }
}
