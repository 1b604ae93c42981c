/*
 * Extends the VST.NET deprecated command stub so that every plugin instance the framework asks it
 * to create is a new FxPluginRoot.
 */
using Jacobi.Vst.Core.Plugin;
using Jacobi.Vst.Framework;
using Jacobi.Vst.Framework.Plugin;

namespace Levfier
{
    public class PluginCommandStub : StdPluginDeprecatedCommandStub
    {
        #region プロテクテッドメソッド
        /// <summary>
        /// プラグインインスタンスを生成します。
        /// </summary>
        /// <returns>プラグインインスタンス</returns>
        protected override IVstPlugin CreatePluginInstance()
        {
            return new FxPluginRoot();
        }
        #endregion プロテクテッドメソッド
    }
}
