/*
 * Editor control that wraps a soft clipper processor. Selection switches the border between the
 * inherited highlight brush and transparent. Chaining, route checks and saving are inherited from
 * ProccessorControl.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Levfier.Proccessors.Clippers;

namespace Levfier.GUI.EditorControls.Clippers
{
  [Serializable]
  public partial class SoftClipperControl : ProccessorControl
  {
    /// <summary>
    /// EditorControl.GetStatus looks up this static field by reflection and saves it as the status
    /// name.
    /// </summary>
    public static readonly string ControlName = "Soft";

    #region コンストラクタ
    public SoftClipperControl()
      : base()
    {
      InitializeComponent();

      this.proccessor = new SoftClipper();
    }
    #endregion

    #region 公開メソッド
    /// <summary>
    /// 選択処理
    /// </summary>
    public override void Select(object sender)
    {
      this.border.BorderBrush = this.selectedBrush;
    }

    /// <summary>
    /// 選択解除処理
    /// </summary>
    public override void Unselect(object sender)
    {
      this.border.BorderBrush = Brushes.Transparent;
    }
    #endregion
  }
}
