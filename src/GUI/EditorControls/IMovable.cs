using System.Windows;
using System.Windows.Controls;

namespace Levfier.GUI.EditorControls
{
    /// <summary>
    /// 移動可能な能力を定義します。
    /// </summary>
    public interface IMovable
    {
        /// <summary>
        /// 移動先の位置を表します。
        /// </summary>
        Point Position 
        { 
            // Implementations decide whether setting this moves the element right away.
            get; 
            set; 
        }
        /// <summary>
        /// 要素本体の中心位置を取得します。
        /// </summary>
        /// <returns>要素本体の中心位置</returns>
        Point GetCenterPosition();
    }
}
