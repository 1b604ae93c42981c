using System.Windows.Controls;

namespace Levfier.GUI.Status
{
    /// <summary>
    /// ステータス情報を表すことができる能力を表します。
    /// </summary>
    public interface IStatusCreatable
    {
        /// <summary>
        /// 自身の情報を表すステータス情報を取得します。
        /// </summary>
        /// <returns>ステータス情報</returns>
        ControlStatus GetStatus();
        
        /// <summary>
        /// コントロールを表す識別子
        /// </summary>
        string Id
        {
            // Identifier that ties a control to its saved status.
            get;
            set;
        }

    }
}
