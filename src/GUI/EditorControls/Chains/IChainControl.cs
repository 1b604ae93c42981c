using Levfier.Proccessors.Chains;

namespace Levfier.GUI.EditorControls.Chains
{
    /// <summary>
    /// プロセッサチェインの編集コントロールとして扱うことができる能力の定義を提供します。
    /// </summary>
    public interface IChainControl: IRouteCheckable, IDrawable
    {
        /// <summary>
        /// プロセッサチェインを取得します。
        /// </summary>
        /// <returns>プロセッサチェイン</returns>
        IChainable GetChain();

        /// <summary>
        /// プロセッサチェインを設定します。
        /// </summary>
        /// <param name="chain">プロセッサチェイン</param>
        void SetChain(IChainable chain);
    }
}
