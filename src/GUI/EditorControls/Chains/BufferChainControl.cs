/*
 * Draws and keeps a link from one processor control to another, holding a BufferChain of the given
 * sample count. The constructor connects the upper end, then the lower end, then checks the route
 * from the lower control, undoing the connections made so far if any step throws. Route-check
 * calls on the link go straight to its lower control. Selecting changes the line's brush, and
 * deleting disconnects both ends.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Levfier.Proccessors.Chains;

namespace Levfier.GUI.EditorControls.Chains
{
  [Serializable]
  public class BufferChainControl : LinkControl, IChainControl
  {
    #region フィールド
    /// <summary>
    /// Line brush while the link is not selected.
    /// </summary>
    private readonly Brush normalBrush = Brushes.Black;
    #endregion

    #region コンストラクタ
    /// <summary>
    /// コンストラクタ
    /// 接続できない場合は、接続したものを元に戻して例外を投げ直す
    /// </summary>
    /// <param name="upper">上流のプロセッサコントロール</param>
    /// <param name="lower">下流のプロセッサコントロール</param>
    /// <param name="sampleCount">バッファのサンプル数</param>
    public BufferChainControl(ProccessorControl upper, ProccessorControl lower, int sampleCount)
      : base(upper, lower)
    {
      this.chain = new BufferChain(sampleCount);
      this.lineCreater = new ChainLineCreater();
      this.lineCreater.Stroke = this.normalBrush;

      // 循環していると再帰が終わらないため、接続する前に初期化する
      lower.InitRouteCheck();
      // The upper end is connected first. If connecting the lower end throws, only the upper is
      // undone; if the route check throws, the inner catch removes the lower end and rethrows into
      // the outer catch, which removes the upper end, so a failed link leaves neither control
      // pointing at it.
      upper.SetLowerChainControl(this);
      try
      {
        lower.SetUpperChainControl(this);
        try
        {
          lower.CheckRoute();
        }
        catch
        {
          lower.RemoveUpperChainControl(this);
          throw;
        }
      }
      catch
      {
        upper.RemoveLowerChainControl(this);
        throw;
      }

      // Reached only when both ends are connected and the route check passed.
      this.Update();
    }
    #endregion

    #region IChainControl メンバ
    public IChainable GetChain()
    {
      return this.chain;
    }

    /// <summary>
    /// Replaces the chain without touching the end controls.
    /// </summary>
    public void SetChain(IChainable chain)
    {
      this.chain = chain;
    }
    #endregion

    #region IRouteCheckable メンバ
    /// <summary>
    /// The link keeps no route state of its own: checking, resetting and the pass count all belong
    /// to the lower control, so a walk through the link counts as reaching that control.
    /// </summary>
    public int CheckRoute()
    {
      return (this.lower as ProccessorControl).CheckRoute();
    }

    public void InitRouteCheck()
    {
      (this.lower as ProccessorControl).InitRouteCheck();
    }

    public int PassedThroughCount
    {
      get
      {
        return (this.lower as ProccessorControl).PassedThroughCount;
      }
      set
      {
        (this.lower as ProccessorControl).PassedThroughCount = value;
      }
    }
    #endregion

    #region 公開メソッド
    /// <summary>
    /// 選択処理
    /// </summary>
    public override void Select(object sender)
    {
      // The brush changes first so that Update uses the selected color.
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
    /// 両端との接続を解除して、削除対象のすべてを取得する
    /// </summary>
    public override IEnumerable<UIElement> Delete()
    {
      // Only the link itself is returned for removal; the two processor controls stay, merely
      // disconnected.
      IList<UIElement> deleteElements = new List<UIElement>();
      ProccessorControl upperControl = this.upper as ProccessorControl;
      ProccessorControl lowerControl = this.lower as ProccessorControl;

      upperControl.RemoveLowerChainControl(this);
      lowerControl.RemoveUpperChainControl(this);
      this.Children.Clear();

      deleteElements.Add(this);
      return deleteElements;
    }
    #endregion
  }
}
