/*
 * Base class for controls placed on the editor canvas. Update applies Position as the Canvas left
 * and top offsets. GetCenterPosition supplies the point links are drawn to. GetStatus builds the
 * saved status from the id, the position, and the static ControlName field of the concrete type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using Levfier.GUI.Status;
using System.Reflection;

namespace Levfier.GUI.EditorControls
{
  [Serializable]
  public abstract class EditorControl : UserControl, IDrawable, IMovable, IPropertyEditor, IStatusCreatable
  {
    #region フィールドプロパティ
    /// <summary>
    /// A counter shared by all editor controls. It is appended to ids so that controls created
    /// within the same millisecond differ.
    /// </summary>
    private static int totalId;
    private string id;
    #endregion


    #region 公開抽象メソッド
    /// <summary>
    /// 選択されるメソッド
    /// </summary>
    public abstract void Select(object sender);
    /// <summary>
    /// 選択解除されるメソッド
    /// </summary>
    public abstract void Unselect(object sender);
    /// <summary>
    /// プロパティエディタを表示するメソッド
    /// </summary>
    public abstract UserControl GetPropertyEditorView();
    /// <summary>
    /// 削除対象のすべてを取得する
    /// </summary>
    public abstract IEnumerable<UIElement> Delete();
    #endregion

    /// <summary>
    /// 座標
    /// </summary>
    public Point Position
    {
      get;
      set;
    }

    /// <summary>
    /// ID
    /// </summary>
    public string Id
    {
      get
      {
        return id;
      }
      set
      {
        id = value;
      }
    }

    #region コンストラクタ
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public EditorControl()
    {
      // The "E" prefix keeps these ids apart from the "L" ids of links. The rest follows the same
      // timestamp-plus-counter pattern.
      this.id = "E" + DateTime.Now.ToString("yyyyMMddhhmmssfff") + totalId;
      EditorControl.totalId++;
    }
    #endregion

    #region 公開メソッド
    /// <summary>
    /// 再描画処理
    /// </summary>
    public virtual void Update()
    {
      // These attached properties take effect only while the control sits in a Canvas.
      Canvas.SetLeft(this, this.Position.X);
      Canvas.SetTop(this, this.Position.Y);
    }

    /// <summary>
    /// コントロールの中央位置を取得
    /// </summary>
    public Point GetCenterPosition()
    {
      double centerX, centerY;
      // This uses the explicitly set Width and Height. For example, Position (100,40) with Width
      // 80 and Height 60 gives a centre of (140,70). If no size was set, the values are NaN, and
      // so is the centre.
      centerX = this.Position.X + this.Width / 2;
      centerY = this.Position.Y + this.Height / 2;
      return new Point(centerX, centerY);
    }

    public virtual ControlStatus GetStatus()
    {
      EditorControlStatus status = new EditorControlStatus();

      // GetFields() returns public static fields declared on the concrete type itself, not those
      // inherited from a base class. Each concrete control must therefore declare its own
      // ControlName, or First() throws InvalidOperationException.
      var fieldInfo = this.GetType().GetFields().Where(info => (info.Name == "ControlName" && info.IsStatic)).First();
      status.Name = fieldInfo.GetValue(null).ToString();

      status.Id = this.id;
      status.Position = Position;

      return status;
    }
    #endregion
  }
}
