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
        /// ホイールの回転量に応じて、指定したX座標を中心に描画を拡大・縮小します。
        /// </summary>
        /// <param name="delta">ホイールの回転量</param>
        /// <param name="x">拡大・縮小の中心となるX座標</param>
        void Zoom(int delta, int x);

        /// <summary>
        /// 指定した距離の分だけ直前の描画位置から移動させます。
        /// </summary>
        /// <param name="distance"></param>
        void Move(int distance);
    }
}
