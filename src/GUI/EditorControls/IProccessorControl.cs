using Levfier.GUI.EditorControls.Chains;
using Levfier.Proccessors;

namespace Levfier.GUI.EditorControls
{
    /// <summary>
    /// プロセッサを表すコントロールとして扱うことができる能力の定義を提供します。
    /// </summary>
    public interface IProccessorControl: IRouteCheckable
    {
        /// <summary>
        /// プロセッサを表すコントロールに関連付けされているプロセッサを取得します。
        /// </summary>
        /// <returns>プロセッサを表すコントロールに関連付けされているプロセッサ</returns>
        IProccessable GetProccessor();

        /// <summary>
        /// このプロセッサコントロールと上部チェインコントロールの間に挿入します。
        /// </summary>
        /// <param name="chainControl">挿入するコントロール</param>
        void SetUpperChainControl(IChainControl chainControl);

        /// <summary>
        /// 挿入されているチェインコントロールを削除します。
        /// </summary>
        /// <param name="chainControl">削除する場合はnullを指定。</param>
        void RemoveUpperChainControl(IChainControl chainControl);

        /// <summary>
        /// このプロセッサコントロールと下部チェインコントロールの間に挿入します。
        /// </summary>
        /// <param name="chainControl">挿入するコントロール</param>
        void SetLowerChainControl(IChainControl chainControl);

        /// <summary>
        /// 挿入されているチェインコントロールを削除します。
        /// </summary>
        /// <param name="chainControl">削除する場合はnullを指定。</param>
        void RemoveLowerChainControl(IChainControl chainControl);
    }
}
