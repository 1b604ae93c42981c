using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Levfier.GUI
{
    /// <summary>
    /// Cavas内に描画されて配置されるようなコントロールとして動作できる能力を定義します。
    /// </summary>
    public interface IDrawable
    {
        /// <summary>
        /// 更新処理を実行します。
        /// </summary>
        void Update();
        /// <summary>
        /// 選択処理を実行します。
        /// </summary>
        /// <param name="sender">呼出元</param>
        void Select(object sender);
        /// <summary>
        /// 選択解除処理を実行します。
        /// </summary>
        /// <param name="sender">呼出元</param>
        void Unselect(object sender);
        /// <summary>
        /// 削除処理を実行します。
        /// </summary>
        /// <returns>さきに削除すべき子要素本体コントロール</returns>
        IEnumerable<UIElement> Delete();
    };

    /// <summary>
    /// 解除されたイベントのハンドラです。
    /// </summary>
    /// <param name="sender">呼出元</param>
    public delegate void UnselectedEventHandler(object sender);
}
