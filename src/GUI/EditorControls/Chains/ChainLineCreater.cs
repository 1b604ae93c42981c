/*
 * Builds the visuals for one link: a straight polyline from upper to lower, plus a filled triangle
 * whose tip sits at the midpoint and points toward lower. Both are painted with Stroke.
 */
using System;
using System.Collections.Generic;
using System.Windows.Shapes;
using System.Windows;
using System.Windows.Media;

namespace Levfier.GUI.EditorControls.Chains
{
  [Serializable]
  public class ChainLineCreater : ILineCreatable
  {
    /// <summary>
    /// TriangleHeight is the half-width of the arrowhead across the line.
    /// </summary>
    private static readonly int TriangleHeight = 5;
    /// <summary>
    /// TriangleWidth is how far the arrowhead's base lies behind the tip along the line.
    /// </summary>
    private static readonly int TriangleWidth = 5;

    #region ILineCreatorable メンバ

    public Brush Stroke
    {
      get;
      set;
    }

    public IEnumerable<UIElement> CreateLine(Point upper, Point lower)
    {
      IList<UIElement> elements = new List<UIElement>();

      // 本体のライン
      Polyline line = new Polyline();
      line.Points.Add(upper);
      line.Points.Add(lower);
      line.Stroke = this.Stroke;
      elements.Add(line);

      // 中間地点の矢印
      Point middlePoint = new Point((upper.X + lower.X) / 2, (upper.Y + lower.Y) / 2);
      Polygon triangle = new Polygon();
      triangle.Points.Add(middlePoint);

      // theta is the line's direction. Each base corner is the offset (-W, ±H) rotated by theta.
      // For a left-to-right horizontal line, theta is 0, giving corners (mid.X-5, mid.Y+5) and
      // (mid.X-5, mid.Y-5), so the tip points right. When upper equals lower, Atan2(0,0) is 0 and
      // the arrow points along +X.
      double theta = Math.Atan2(lower.Y - upper.Y, lower.X - upper.X);
      double nextX, nextY;
      nextX = -TriangleWidth * Math.Cos(theta) - TriangleHeight * Math.Sin(theta);
      nextY = -TriangleWidth * Math.Sin(theta) + TriangleHeight * Math.Cos(theta);
      triangle.Points.Add(new Point(middlePoint.X + nextX, middlePoint.Y + nextY));

      nextX = -TriangleWidth * Math.Cos(theta) + TriangleHeight * Math.Sin(theta);
      nextY = -TriangleWidth * Math.Sin(theta) - TriangleHeight * Math.Cos(theta);
      triangle.Points.Add(new Point(middlePoint.X + nextX, middlePoint.Y + nextY));
      triangle.Fill = this.Stroke;
      elements.Add(triangle);

      return elements;
    }
    #endregion
  }
}
