using System.Windows;
using System.Windows.Controls;

namespace Levfier.GUI.MenuLabels
{
    /// <summary>
    /// 編集コントロールを作成できる能力を表す
    /// </summary>
    public interface IEditorControlCreatable
    {
        /// <summary>
        /// 編集コントロールを生成する。
        /// </summary>
        /// <returns>編集コントロール</returns>
        EditorControls.EditorControl CreateEditorControl();
    }
}
