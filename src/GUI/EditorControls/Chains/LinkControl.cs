/*
 * Base class for drawn links between two movable endpoints. It holds both ends, the chain, and a
 * line creator that subclasses must assign before the first Update. Update replaces all children
 * with freshly created shapes between the ends' centre points. GetStatus saves the link as a
 * "Chain" status that refers to the ids of both ends.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Levfier.Proccessors.Chains;
using System.Windows;
using Levfier.GUI.Status;
using System.Windows.Media;

namespace Levfier.GUI.EditorControls.Chains
{
  [Serializable]
  public abstract class LinkControl : Canvas, IDrawable, IStatusCreatable
  {
    #region フィールドプロパティ
    /// <summary>
    /// A counter shared by all links. It is appended to each id so that links created within the
    /// same millisecond still get different ids.
    /// </summary>
    private static int totalId;
    protected readonly Brush selectedBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 170, 222));

    protected IMovable upper;
    protected IMovable lower;
    protected IChainable chain;
    protected ILineCreatable lineCreater;
    private string id;
    #endregion

    #region 公開抽象メソッド
    public abstract void Select(object sender);
    public abstract void Unselect(object sender);
    public abstract IEnumerable<UIElement> Delete();
    #endregion

    /// <summary>
    /// コントロールID
    /// </summary>
    public string Id
    {
      get
      {
        return this.id;
      }
      set
      {
        this.id = value;
      }
    }

    #region コンストラクタ
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="upper">線の始点</param>
    /// <param name="lower">線の終点</param>
    public LinkControl(IMovable upper, IMovable lower)
    {
      this.upper = upper;
      this.lower = lower;
      this.Width = 5000;
      this.Height = 5000;

      // The id is "L", then a 17-digit local timestamp, then the counter; with counter 3 it ends
      // in "...3". The hh field is 12-hour with no AM/PM marker, so the counter suffix is what
      // separates ids within one run.
      this.id = "L" + DateTime.Now.ToString("yyyyMMddhhmmssfff") + LinkControl.totalId;
      LinkControl.totalId++;
    }
    #endregion

    #region 公開メソッド
    /// <summary>
    /// 再描画処理
    /// </summary>
    public void Update()
    {
      // Clearing first stops repeated redraws from stacking old shapes under the new ones.
      this.Children.Clear();

      // lineCreater must already be set; for a ParameterChainControl, the constructor assigns it
      // before calling Update.
      IEnumerable<UIElement> lines = this.lineCreater.CreateLine(this.upper.GetCenterPosition(), this.lower.GetCenterPosition());
      foreach (UIElement line in lines)
      {
        this.Children.Add(line);
      }
    }
    #endregion

    #region IStatusCreatable メンバ
    public ControlStatus GetStatus()
    {
      ChainControlStatus status = new ChainControlStatus();

      // A link is saved only when both ends can report a status; otherwise it yields null. Each
      // end's full GetStatus runs just to read its Id, and for a processor control that also
      // builds all its parameter statuses.
      IStatusCreatable creater = this.upper as IStatusCreatable;
      if (creater == null)
        return null;
      status.UpperId = creater.GetStatus().Id;

      creater = this.lower as IStatusCreatable;
      if (creater == null)
        return null;
      status.LowerId = creater.GetStatus().Id;
      
      // "Chain" contains neither "Input" nor "Output", so AmplifierFile keeps links when writing.
      status.Name = "Chain";
      status.Id = this.id;

      return status;
    }
    #endregion
  }
}
