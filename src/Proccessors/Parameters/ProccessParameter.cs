using System;

namespace Levfier.Proccessors.Parameters
{
    /// <summary>
    /// A processing parameter with a name, a range, a step and a change event; processors add
    /// instances to their parameters dictionary by name.
    /// </summary>
    [Serializable]
    public class ProccessParameter
    {
        /// <summary>
        /// Static counter appended to the time-based Id so parameters created in the same
        /// millisecond still differ.
        /// </summary>
        private static int totalId;

        /// <summary>
        /// 値変更イベント
        /// </summary>
        public event CurrentValueChanged ValueChanged;

        /// <summary>
        /// パラメータのリソースIDを取得・設定します。
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// パラメータの名称を取得・設定します。
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 入力値型を取得・設定します。
        /// </summary>
        public ParameterType Type { get; set; }
        /// <summary>
        /// 現在値を取得・設定します。
        /// </summary>
        public double Value
        {
            get
            {
                return value;
            }
            set
            {
                // The stored value is limited to the range.
                if (value > MaxValue)
                {
                    this.value = MaxValue;
                }
                else if (value < MinValue)
                {
                    this.value = MinValue;
                }
                else
                {
                    this.value = value;
                }
                
                if (ValueChanged != null)
                {
                    // Raised on every assignment, even when the value is unchanged.
                    ValueChanged(this);
                }
            }
        }
        /// <summary>
        /// 有効値の最大値を取得・設定します。
        /// </summary>
        public double MaxValue { get; set; }
        /// <summary>
        /// 有効値の最小値を取得・設定します。
        /// </summary>
        public double MinValue { get; set; }
        /// <summary>
        /// パラメータがエフェクター編集画面に配置されているかどうかを判断します。
        /// </summary>
        public bool IsUsed { get; set; }
        /// <summary>
        /// 増減量を取得・設定します。
        /// </summary>
        public double Step { get; set; }
        /// <summary>
        /// 現在値
        /// </summary>
        private double value;

        public ProccessParameter()
        {
            IsUsed = false;

            Type = ParameterType.Value;

            // No range until one is set, so a value given before its range is kept as it is.
            MaxValue = double.MaxValue;
            MinValue = double.MinValue;

            // "hh" is the 12-hour clock, so times twelve hours apart format the same; uniqueness
            // rests on the counter.
            Id = "P" + DateTime.Now.ToString("yyyyMMddhhmmssfff") + totalId;
            totalId++;
        }
        /// <summary>
        /// 値をデシベルに変換します。
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>デシベル値</returns>
        public static double ConvertValueToDB(double value)
        {
            // Amplitude to decibels: 0.5 gives about -6.02 dB; 0 gives negative infinity.
            return 20 * System.Math.Log(value, 10);
        }
        /// <summary>
        /// デシベルの値を変換します。
        /// </summary>
        /// <param name="db">デシベル値</param>
        /// <returns>値</returns>
        public static double ConvertDBToValue(double db)
        {
            // Decibels to an amplitude factor: -6 dB gives about 0.501 and 20 dB gives 10.
            return System.Math.Pow(10, db / 20);
        }
    }
}
