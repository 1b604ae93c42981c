/*
 * Multiplies every sample by one factor converted from the dB gain parameter, negated when the
 * invert switch is above 0.
 */
using System;
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.Gain
{
    /// <summary>　ゲインの大きさを調整します
    /// 
    /// </summary>
    [Serializable]
    public class LinearGain : Proccessor
    {
        private ProccessParameter gainParam;
        private ProccessParameter invertParam;
        
        protected override void InnerProccess(double[] inputBuffer, double[] outputBuffer)
        {
            // The factor is computed once per block, so a parameter change takes effect at the
            // next block boundary.
            double gain = ProccessParameter.ConvertDBToValue(gainParam.Value);
            if (0 < invertParam.Value) gain = -(gain);

            for (int i = 0; i < inputBuffer.Length; i++)
            {
                // This writes inputBuffer.Length samples, so outputBuffer must be at least that
                // long.
                outputBuffer[i] = gain * inputBuffer[i];
            }
        }

        protected override void InitParameters()
        {
            // Gain ranges ±100 dB in steps of 1 and defaults to 0. Invert is a Bool 0/1 parameter,
            // and any value above 0 flips the sign.
            gainParam = new ProccessParameter();
            gainParam.Name = "Gain[dB]";
            gainParam.Value = 0;
            gainParam.MaxValue = 100;
            gainParam.MinValue = -100;
            gainParam.Step = 1;
            parameters.Add(gainParam.Name,gainParam);

            invertParam = new ProccessParameter();
            invertParam.Type = ParameterType.Bool;
            invertParam.Name = "Invert";
            invertParam.Value = 0;
            invertParam.MaxValue = 1;
            invertParam.MinValue = 0;
            invertParam.Step = 1;
            
            parameters.Add(invertParam.Name, invertParam);
        }

    }
}
