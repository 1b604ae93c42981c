using System.Windows.Controls;

namespace Levfier.GUI.EditorControls
{
    /// <summary>
    /// プロパティをエディターとして扱うことができる能力の定義を行います。
    /// </summary>
    public interface IPropertyEditor
    {
        /// <summary>
        /// プロパティの編集画面を取得します。
        /// </summary>
        /// <returns>プロパティの編集画面</returns>
        UserControl GetPropertyEditorView();
    }
}
