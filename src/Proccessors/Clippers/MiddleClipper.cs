/*
 * Blends two shapings of the same gained signal: a smooth sigmoid curve and a hard clip at plus or
 * minus 1.0. Hardness sets the sigmoid's steepness through its natural logarithm, and Linearity
 * sets how much of the hard-clipped signal is mixed in. All three values are read once per buffer,
 * so a parameter change takes effect from the next buffer on.
 */
using System;
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.Clippers
{
    // 中程度のクリッピング処理を行うプロセッサクラス
    // 理論上は-∞～+∞ の無限レンジを -1.0～1.0 のレンジに圧縮する処理となる。
    [global::System.Serializable()]
    public class MiddleClipper : Proccessor
    {

        private ProccessParameter gainParam;
        private ProccessParameter hardnessParam;
        private ProccessParameter mixRateParam;

        public MiddleClipper()
            : base()
        {
        }

        // 内部の処理を行う
        // @param inputBuffer 入力の元となるバッファ
        // @param outputBuffer 処理結果の保存先のバッファ
        protected override void InnerProccess(double[] inputBuffer, double[] outputBuffer)
        {
            double gain = ProccessParameter.ConvertDBToValue(gainParam.Value);
            // At the default Hardness of 5, the logarithm is about 1.609.
            double hardness = System.Math.Log(hardnessParam.Value);
            double mixRate = mixRateParam.Value;
            double buf1 = 0.0d;
            double buf2 = 0.0d;

            for (int i = 0; i < inputBuffer.Length; i++)
            {
                // Equals tanh of half the exponent's magnitude: 0 at a zero sample and approaching
                // plus or minus 1 for large samples; if Exp overflows to infinity the fraction
                // becomes 0 and the sample settles at -1. Example: gain factor 1, Hardness 5 and a
                // sample of 0.5 give about 0.382.
                buf1 = 2.0 / (1.0 + System.Math.Exp(hardness * inputBuffer[i] * (-gain))) - 1.0;
                buf2 = gain * inputBuffer[i];
                if (buf2 > 1.0) buf2 = 1.0;
                else if (buf2 < -1.0) buf2 = -1.0;
                // With Linearity between 0 and 1 the result stays within -1.0 to 1.0, since both
                // parts do; 0 gives the pure curve and 1 the pure hard clip. Continuing the
                // example, a clip value of 0.5 mixed at 0.5 gives about 0.441.
                outputBuffer[i] = (1.0 - mixRate) * buf1 + mixRate * buf2;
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
            parameters.Add(gainParam.Name, gainParam);

            hardnessParam = new ProccessParameter();
            hardnessParam.Name = "Hardness";
            hardnessParam.Value = 5.0;
            hardnessParam.MaxValue = 10.0;
            // One step above 1, since a Hardness of 1 gives ln(1) = 0 and flattens the curve to 0.
            hardnessParam.MinValue = 1.1;
            hardnessParam.Step = 0.1;
            parameters.Add(hardnessParam.Name, hardnessParam);

            mixRateParam = new ProccessParameter();
            mixRateParam.Name = "Linearity";
            mixRateParam.Value = 0.5;
            mixRateParam.MaxValue = 1.0;
            mixRateParam.MinValue = 0.0;
            mixRateParam.Step = 0.05f;
            parameters.Add(mixRateParam.Name, mixRateParam);
        }
    }
}
