/*
 * Multiplies every sample by a gain set in decibels and limits the result to the range -1.0 to
 * 1.0. The gain parameter is created in InitParameters, which the base constructor calls, and is
 * converted to a linear factor once per buffer.
 */
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.Clippers
{
    // ! クリッピングを行うプロセッサクラス
    [global::System.Serializable()]
    public class HardClipper : Proccessor
    {

        private ProccessParameter gainParam;

        public HardClipper()
            : base()
        {
        }

        // 内部の処理を行う
        // @param inputBuffer 入力の元となるバッファ
        // @param outputBuffer 処理結果の保存先のバッファ
        protected override void InnerProccess(double[] inputBuffer, double[] outputBuffer)
        {
            double gain = ProccessParameter.ConvertDBToValue(gainParam.Value);
            double buf;
            for (int i = 0; i < inputBuffer.Length; i++)
            {
                buf = gain * inputBuffer[i];
                // Example: with a linear factor of 2, a sample of 0.7 becomes 1.4 and is cut to
                // 1.0, while -0.3 becomes -0.6 and passes unchanged.
                if (buf > 1.0) buf = 1.0;
                else if (buf < -1.0) buf = -1.0;
                outputBuffer[i] = buf;
            }
        }

        protected override void InitParameters()
        {
            gainParam = new ProccessParameter();
            gainParam.Name = "Gain[dB]";
            gainParam.Value = 0.0;
            gainParam.MaxValue = 100.0;
            gainParam.MinValue = -100.0;
            gainParam.Step = 1.0;
            // Keyed by its display name, so a duplicate name makes Add throw ArgumentException,
            // which the base constructor wraps in ProccessInitException.
            parameters.Add(gainParam.Name, gainParam);
        }
    }
}
