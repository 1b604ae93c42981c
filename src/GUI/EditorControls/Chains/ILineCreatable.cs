using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Levfier.GUI.EditorControls.Chains
{
    /// <summary>
    /// 線を生成できる能力を定義します。
    /// </summary>
    public interface ILineCreatable
    {
        /// <summary>
        /// 書き込みブラシを取得・設定します。
        /// </summary>
        Brush Stroke
        {
            get;
            // The brush used for lines that CreateLine produces.
            set ;
        }
        /// <summary>
        /// 線を生成します。
        /// </summary>
        /// <param name="upper">上部位置</param>
        /// <param name="lower">下部位置</param>
        /// <returns>生成した線</returns>
        IEnumerable<UIElement> CreateLine(Point upper, Point lower);
    }
}
