using System.Windows.Media.Imaging;

namespace Levfier.GUI.EditorControls.Measuring
{
    /// <summary>
    /// ビットマップ描画可能
    /// </summary>
    public interface IBitmapDrawable
    {
        /// <summary>
        /// ビットマップを生成します。
        /// </summary>
        /// <returns>ビットマップ描画可能</returns>
        RenderTargetBitmap CreateBitmap();

        /// <summary>
        /// 周波数・音声レベル計算方法を指定して表示を更新します。
        /// </summary>
        /// <param name="freqMode">周波数計算方法</param>
        /// <param name="powerMode">音声レベル計算方法</param>
        /// <returns>表示が更新されたかどうか</returns>
        bool Update(int freqMode, int powerMode);

        /// <summary>
        /// 指定した更新頻度を乗算して描画する場所を拡大します,
        /// </summary>
        /// <param name="value1">更新頻度</param>
        /// <param name="value2">最後に保持する描画数</param>
        void Zoom(int value1, int value2);

        /// <summary>
        /// 指定した距離の分だけ直前の描画位置から移動させます。
        /// </summary>
        /// <param name="distance"></param>
        void Move(int distance);
    }
}
