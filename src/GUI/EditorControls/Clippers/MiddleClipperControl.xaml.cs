/*
 * Editor control that wraps a middle clipper processor. Selection switches the border between the
 * highlight brush and transparent, and everything else comes from ProccessorControl.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Levfier.Proccessors.Clippers;

namespace Levfier.GUI.EditorControls.Clippers
{
  [Serializable]
  public partial class MiddleClipperControl : ProccessorControl
  {
    /// <summary>
    /// Saved as the status name through reflection in EditorControl.GetStatus.
    /// </summary>
    public static readonly string ControlName = "Middle";

    #region コンストラクタ
    public MiddleClipperControl()
      : base()
    {
      InitializeComponent();

      this.proccessor = new MiddleClipper();
    }
    #endregion

    #region 公開メソッド
    public override void Select(object sender)
    {
      this.border.BorderBrush = selectedBrush;
    }

    public override void Unselect(object sender)
    {
      this.border.BorderBrush = Brushes.Transparent;
    }
    #endregion
  }
}
