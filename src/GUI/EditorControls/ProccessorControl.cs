/*
 * Base class for editor controls that wrap a processor. It tracks upstream and downstream chain
 * controls plus dependent drawables, and wires chains into the processor as they connect. It walks
 * downstream chains to detect loops and count routes, and saves or loads processor parameter
 * values through statuses. Subclasses assign proccessor in their constructor, before any chain is
 * connected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Levfier.Proccessors;
using Levfier.Proccessors.Chains;
using Levfier.Proccessors.Parameters;
using System.Windows.Controls;
using System.Windows.Media;
using Levfier.GUI.EditorControls.Chains;
using Levfier.GUI.EditorControls.Exceptions;
using System.Windows;
using Levfier.GUI.Status;

namespace Levfier.GUI.EditorControls
{
  [Serializable]
  public abstract class ProccessorControl : EditorControl, IProccessorControl, IRouteCheckable
  {
    #region フィールド
    /// <summary>
    /// Drawables that are redrawn with this control and deleted with it, such as parameter chain
    /// links.
    /// </summary>
    protected IList<IDrawable> dependencyControls;
    protected readonly Brush selectedBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 170, 222));
    protected IList<IChainControl> upperChainControls;
    protected IList<IChainControl> lowerChainControls;
    protected IProccessable proccessor;
    /// <summary>
    /// The maximum number of upstream chains, 1 by default; AdderControl raises it to 10.
    /// </summary>
    protected int upperChainConnectionMaxNum = 1;
    #endregion

    /// <summary>
    /// Visits to this node during the current route check. InitRouteCheck clears it.
    /// </summary>
    public int PassedThroughCount
    {
      get;
      set;
    }

    /// <summary>
    /// 依存コントロール
    /// </summary>
    public IList<IDrawable> DependencyControls
    {
      get
      {
        return dependencyControls;
      }
      set
      {
        dependencyControls = value;
      }
    }

    #region 公開抽象メソッド
    /// <summary>
    /// 選択する
    /// </summary>
    public abstract override void Select(object sender);

    /// <summary>
    /// 選択解除する
    /// </summary>
    public abstract override void Unselect(object sender);
    #endregion

    #region コンストラクタ
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ProccessorControl()
    {
      this.Position = new Point(0, 0);
      this.upperChainControls = new List<IChainControl>();
      this.lowerChainControls = new List<IChainControl>();
      this.DependencyControls = new List<IDrawable>();
      this.proccessor = null;
    }
    #endregion


    #region 公開インスタンスメソッド
    /// <summary>
    /// 再描画する
    /// </summary>
    public override void Update()
    {
      // The control moves first, then its connected lines and dependents redraw, so they follow
      // its new centre.
      base.Update();

      foreach (IChainControl chainControl in this.upperChainControls)
      {
        chainControl.Update();
      }

      foreach (IDrawable chainControl in this.lowerChainControls)
      {
        chainControl.Update();
      }

      foreach (IDrawable drawable in this.DependencyControls)
      {
        drawable.Update();
      }
    }
    #endregion

    #region IProccessorControl メンバ
    /// <summary>
    /// プロセッサを取得する
    /// </summary>
    public IProccessable GetProccessor()
    {
      return this.proccessor;
    }
    #endregion

    #region IRouteCheckable メンバ
    /// <summary>
    /// ルートチェック
    /// 巡回チェックと、ルートの本数を取得
    /// </summary>
    public virtual int CheckRoute()
    {
      this.PassedThroughCount++;

      // Reaching this node more times than it has upstream chains means a path came back to it.
      // For example, with one upper chain, a second visit gives 2 > 1 and throws.
      if (this.upperChainControls.Count != 0 &&
          this.upperChainControls.Count < this.PassedThroughCount)
      {
        throw new RouteLoopException("接続の循環が発生しました。");
      }

      // A node with no downstream chains ends a path and counts as one route. The sums above it
      // give the number of source-to-end paths, so two downstream branches that each end give 2.
      if (this.lowerChainControls.Count == 0)
      {
        return 1;
      }

      int routeNum = 0;
      foreach (IRouteCheckable checkable in this.lowerChainControls)
      {
        routeNum += checkable.CheckRoute();
      }

      return routeNum;
    }

    public void InitRouteCheck()
    {
      // Downstream nodes are reset before this one. Calling this on the starting node after a
      // check clears the counters along every path it reached.
      foreach (IRouteCheckable checkable in this.lowerChainControls)
      {
        checkable.InitRouteCheck();
      }
      this.PassedThroughCount = 0;
    }
    #endregion

    #region 公開メソッド
    /// <summary>
    /// 接続するコントロールを設定する
    /// </summary>
    public virtual void SetUpperChainControl(IChainControl chainControl)
    {
      // For example, with the maximum at 1, the first connection succeeds. A second one throws
      // ChainFailException and leaves both the list and the chain unchanged.
      if (this.upperChainControls.Count < this.upperChainConnectionMaxNum)
      {
        this.upperChainControls.Add(chainControl);
        
        IChainable chain = chainControl.GetChain();
        // The chain is told to feed this control's processor.
        chain.SetProccessor(this.proccessor);
        return;
      }
      throw new ChainFailException("接続上限に達しました。");
    }

    /// <summary>
    /// 接続しているコントロールを削除する
    /// </summary>
    public virtual void RemoveUpperChainControl(IChainControl chainControl)
    {
      this.upperChainControls.Remove(chainControl);
      
      IChainable chain = chainControl.GetChain();
      // This mirrors SetUpperChainControl by taking this processor back out of the chain.
      chain.RemoveProccessor(this.proccessor);
    }

    public virtual void SetLowerChainControl(IChainControl chainControl)
    {
      IChainable chain;
      // All downstream chain controls share one chain object. The first connection's chain becomes
      // the processor's lower chain. Each later connection is given that same chain, so a second
      // link reuses the chain of the link at index 0.
      if (this.lowerChainControls.Count > 0)
      {
        chain = this.lowerChainControls[0].GetChain();
        chainControl.SetChain(chain);
      }
      else
      {
        chain = chainControl.GetChain();
        this.proccessor.SetLowerChain(chain);
      }

      this.lowerChainControls.Add(chainControl);
    }

    public virtual void RemoveLowerChainControl(IChainControl chainControl)
    {
      if (chainControl == null)
        return;

      // 接続を解除する
      this.lowerChainControls.Remove(chainControl);
      // The processor's lower chain is cleared only when the last downstream link goes, because
      // the remaining links still share it.
      if (this.lowerChainControls.Count == 0)
      {
        // プロセッサの接続も解除しておく
        this.proccessor.RemoveLowerChain();
      }
    }
    #endregion


    #region IPropertyEditorViewCreatable メンバ
    public override UserControl GetPropertyEditorView()
    {
      IProccessable proc = this.GetProccessor();
      // The result is null when Delete has cleared the processor or the processor has no
      // parameters.
      if (proc != null && proc.GetParameters().Count != 0)
      {
        return new ProccessorPropertyEditorView(proc.GetParameters());
      }

      return null;
    }
    #endregion

    #region IDeletable メンバ
    public override IEnumerable<UIElement> Delete()
    {
      // Deletion works from a copy. ParameterChainControl.Delete removes itself from
      // DependencyControls, which would break enumeration of the live list.
      List<IDrawable> deleteCtrls = new List<IDrawable>();
      deleteCtrls.AddRange(this.upperChainControls);
      deleteCtrls.AddRange(this.lowerChainControls);
      deleteCtrls.AddRange(this.DependencyControls);

      foreach (IDrawable drawable in deleteCtrls)
      {
        // Each connected control detaches itself. What it returns is ignored, and only the
        // controls collected here plus this one are returned for removal.
        drawable.Delete();
      }

      deleteCtrls.Add(this);
      // After this, GetStatus saves no parameters and GetPropertyEditorView returns null.
      this.proccessor = null;
      return deleteCtrls.Cast<UIElement>();
    }
    #endregion

    #region IStatusCreatable メンバ
    public override ControlStatus GetStatus()
    {
      EditorControlStatus status = base.GetStatus() as EditorControlStatus;

      if (this.proccessor != null)
      {
        ParameterStatus paramStatus;
        foreach (ProccessParameter param in this.proccessor.GetParameters().Values)
        {
          paramStatus = new ParameterStatus();
          paramStatus.Value = param.Value;
          paramStatus.Name = param.Name;
          // A parameter without an Id leaves the status Id at its default.
          if (param.Id != null)
            paramStatus.Id = param.Id;

          status.ParameterStatuses.Add(paramStatus);
        }
      }

      return status;
    }

    /// <summary>
    /// Parameters are matched by name, and each match gets its value and, when present, its Id
    /// copied in. All statuses are processed before any error. For example, with statuses "Gain"
    /// and "Foo" and only Gain defined, Gain is updated and the exception lists "[Foo]". Updates
    /// already applied stay in place. On success, the matched parameters are returned in status
    /// order.
    /// </summary>
    public IEnumerable<ProccessParameter> LoadParameterStatus(IEnumerable<ParameterStatus> paramStatuses)
    {
      bool isNotFound = false;
      string notFoundParamNames = "";

      List<ProccessParameter> procParameters = new List<ProccessParameter>();
      ProccessParameter loadTarget;
      foreach (ParameterStatus paramStatus in paramStatuses)
      {
        if (this.proccessor.GetParameters().ContainsKey(paramStatus.Name))
        {
          loadTarget = this.proccessor.GetParameters()[paramStatus.Name];
          loadTarget.Value = paramStatus.Value;
          if (paramStatus.Id != null)
            loadTarget.Id = paramStatus.Id;
          procParameters.Add(loadTarget);
        }
        else
        {
          isNotFound = true;
          notFoundParamNames += "[" + paramStatus.Name + "]\n";
        }
      }

      if (isNotFound)
        throw new NotFoundParameterStatusException("パラメータ\n" + notFoundParamNames + "が見つかりません。");

      return procParameters;
    }
    #endregion
  }
}
