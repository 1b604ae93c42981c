/*
 * Keeps the host's sample rate and block sample count in one shared instance, and raises the
 * matching event only when a setter receives a new value.
 */
namespace Levfier
{
    /// <summary>
    /// 値が変更されましたイベントのデリゲートです。
    /// </summary>
    /// <param name="value">変更後の値</param>
    public delegate void ValueChanged(double value);

    public class VSTParameterManager
    {
        /// <summary>
        /// Created once when the type initializes; GetInstance always returns this object.
        /// </summary>
        private static VSTParameterManager singleton = new VSTParameterManager();

        /// <summary>
        ///サンプルレートが変更時のイベント 
        /// </summary>
        public event ValueChanged SampleRateChanged;
        /// <summary>
        /// サンプル数が変更されました時のイベント
        /// </summary>
        public event ValueChanged SampleCountChanged;
        /// <summary>
        /// サンプルレートを取得・設定しえます。
        /// </summary>
        public double SampleRate
        {
            get { return sampleRate; }
            set
            {
                // Equal values raise no event, so subscribers don't rebuild their buffers for a
                // repeated setting.
                if (value != sampleRate)
                {
                    sampleRate = value;
                    if (SampleRateChanged != null)
                    {
                        SampleRateChanged(sampleRate);
                    }
                }
            }
        }

        /// <summary>
        /// サンプル数を取得・設定します。
        /// </summary>
        public int SampleCount
        {
            get { return sampleCount; }
            set
            {
                // Same rule as SampleRate: with a count of 512, setting 512 again does nothing,
                // while setting 1024 notifies subscribers with 1024.
                if (value != sampleCount)
                {
                    sampleCount = value;
                    if (SampleCountChanged != null)
                    {
                        SampleCountChanged(sampleCount);
                    }
                }
            }
        }
        /// <summary>
        /// サンプルレート
        /// </summary>
        private double sampleRate;
        /// <summary>
        /// サンプル数
        /// </summary>
        private int sampleCount;

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        private VSTParameterManager()
        {
            sampleRate = 0;
            // Goes through the setter, but 0 equals the field's default, so no event is raised.
            SampleCount = 0;
        }

        /// <summary>
        /// インスタンスを取得します。
        /// </summary>
        /// <returns>インスタンス</returns>
        public static VSTParameterManager GetInstance()
        {
            return singleton;
        }
    }
}
