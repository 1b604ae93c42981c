/*
 * Editor control for an adder processor. Unlike the base class, it accepts up to ten upstream
 * chains. After counting each downstream branch in a route check, it asks that branch to reset its
 * check state.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Levfier.Proccessors.ArithmeticLogicUnits;
using Levfier.GUI.EditorControls.Chains;

namespace Levfier.GUI.EditorControls.ArithmeticLogicUnits
{
  [Serializable]
  public partial class AdderControl : ProccessorControl
  {
    /// <summary>
    /// The saved status name. EditorControl.GetStatus finds this field by reflection on the
    /// concrete type.
    /// </summary>
    public static readonly string ControlName = "Adder";

    #region コンストラクタ
    public AdderControl()
      : base()
    {
      InitializeComponent();

      this.proccessor = new Adder();
      // The base default is 1. Up to ten upstream chains can join here before SetUpperChainControl
      // throws ChainFailException.
      this.upperChainConnectionMaxNum = 10;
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


    #region IRouteCheckable メンバ
    /// <summary>
    /// ルートチェック
    /// 巡回チェックと、ルートの本数を取得
    /// </summary>
    public override int CheckRoute()
    {
      this.PassedThroughCount++;

      // Visits above the number of upstream chains mean some path reached this node again. For
      // example, with 3 upper chains a fourth visit in one check throws. A node with no upstream
      // chains never throws here.
      if (this.upperChainControls.Count != 0 &&
          this.upperChainControls.Count < this.PassedThroughCount)
      {
        throw new Exceptions.RouteLoopException("接続の循環が発生しました。");
      }

      if (this.lowerChainControls.Count == 0)
      {
        // A node with no downstream chains ends a path and counts as one route.
        return 1;
      }

      int routeNum = 0;
      foreach (IChainControl chainControl in this.lowerChainControls)
      {
        routeNum += chainControl.CheckRoute();
        // Each branch's check state is reset right after it is counted, before the next branch is
        // walked.
        chainControl.InitRouteCheck();
      }

      return routeNum;
    }
    #endregion
  }
}
