/*
 * Editor control that wraps a hard clipper processor. Selection is shown by switching the border
 * between the shared highlight brush and transparent. Route checks, chaining and saving come from
 * ProccessorControl, which allows a single upstream chain.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Levfier.Proccessors.Clippers;

namespace Levfier.GUI.EditorControls.Clippers
{
  [Serializable]
  public partial class HardClipperControl : ProccessorControl
  {
    /// <summary>
    /// EditorControl.GetStatus reads this value by reflection and saves it as the status name.
    /// </summary>
    public static readonly string ControlName = "Hard";

    #region コンストラクタ
    public HardClipperControl()
      : base()
    {
      InitializeComponent();

      this.proccessor = new HardClipper();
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
    #endregion
  }
}
