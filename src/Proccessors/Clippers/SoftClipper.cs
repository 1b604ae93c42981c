/*
 * Shapes every sample with a smooth sigmoid curve that maps any input into the open range from -1
 * to 1, never reaching either limit. Gain in decibels scales the input, and Hardness sets the
 * steepness through its natural logarithm. Both values are read once per buffer, so changes apply
 * from the next buffer.
 */
using System;
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.Clippers
{
    // ソフトなクリッピング処理を行うプロセッサクラス
    // 理論上は-∞～+∞ の無限レンジを -1.0～1.0 のレンジに圧縮する処理となる。
    [global::System.Serializable()]
    public class SoftClipper : Proccessor
    {

        private ProccessParameter gainParam;
        private ProccessParameter hardnessParam;

        public SoftClipper()
            : base()
        {
        }

        // 内部の処理を行う
        // @param inputBuffer 入力の元となるバッファ
        // @param outputBuffer 処理結果の保存先のバッファ
        protected override void InnerProccess(double[] inputBuffer, double[] outputBuffer)
        {
            double gain = ProccessParameter.ConvertDBToValue(gainParam.Value);
            // At the default Hardness of 2 this is ln 2, about 0.693.
            double hardness = System.Math.Log(hardnessParam.Value);

            for (int i = 0; i < inputBuffer.Length; i++)
            {
                // Equivalent to tanh of half of hardness times gain times the sample, so it is
                // odd-symmetric and gives 0 at a zero sample. Example: gain factor 1, Hardness 2
                // and a sample of 1.0 give exp(-0.693) = 0.5, then 2 / 1.5 - 1, about 0.333.
                outputBuffer[i] = 2.0 / (1.0 + System.Math.Exp(hardness * inputBuffer[i] * (-gain))) - 1.0;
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
            hardnessParam.Value = 2.0;
            hardnessParam.MaxValue = 10.0;
            // One step above 1, since a Hardness of 1 gives ln(1) = 0 and flattens the curve to 0.
            hardnessParam.MinValue = 1.1;
            hardnessParam.Step = 0.1;
            parameters.Add(hardnessParam.Name, hardnessParam);
        }
    }
}
