/*
 * Scales each sample by one of two dB-set factors chosen by the sample's sign. Each factor has its
 * own polarity switch, so positive and negative half-waves are shaped independently.
 */
using System;
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.Gain
{
    /// <summary>　正の場合と負の場合で係数を変えることができます
    /// 
    /// </summary>
    [Serializable]
    public class AsymmetricalLinearGain:Proccessor
    {
        private ProccessParameter plusGainParam;
        private ProccessParameter minusGainParam;
        private ProccessParameter plusInvertParam;
        private ProccessParameter minusInvertParam;
        
        protected override void InnerProccess(double[] inputBuffer, double[] outputBuffer)
        {
            // Both factors are derived once per block, so parameter changes apply from the next
            // block. An invert value above 0 negates its factor.
            double pGain = ProccessParameter.ConvertDBToValue(plusGainParam.Value);
            if (0 < plusInvertParam.Value) pGain = -(pGain);
            double mGain = ProccessParameter.ConvertDBToValue(minusGainParam.Value);
            if(0<minusInvertParam.Value)mGain=-(mGain);

            for (int i = 0; i < inputBuffer.Length; i++)
            {
                double d =inputBuffer[i];
                // Only samples strictly above zero use the positive factor; zero takes the other
                // branch and still yields 0. For example, factors 2 and 0.5 turn 0.5 and -0.5 into
                // 1.0 and -0.25. outputBuffer must be at least as long as inputBuffer.
                if (0 < d) { outputBuffer[i] = pGain * d; }
                else { outputBuffer[i] = mGain * d; }
            }
        }

        protected override void InitParameters()
        {
            // Both gains span ±100 dB in 1 dB steps and default to 0. The invert switches are Bool
            // parameters limited to 0 or 1. InnerProccess reads all four only through these
            // fields, not by name.
            plusGainParam = new ProccessParameter();
            plusGainParam.Name = "Gain1[dB]";
            plusGainParam.Value = 0;
            plusGainParam.MaxValue = 100;
            plusGainParam.MinValue = -100;
            plusGainParam.Step = 1;
            parameters.Add(plusGainParam.Name, plusGainParam);

            plusInvertParam = new ProccessParameter();
            plusInvertParam.Type = ParameterType.Bool;
            plusInvertParam.Name = "Invert1";
            plusInvertParam.Value = 0;
            plusInvertParam.MaxValue = 1;
            plusInvertParam.MinValue = 0;
            plusInvertParam.Step = 1;

            parameters.Add(plusInvertParam.Name, plusInvertParam);

            minusGainParam = new ProccessParameter();
            minusGainParam.Name = "Gain2[dB]";
            minusGainParam.Value = 0;
            minusGainParam.MaxValue = 100;
            minusGainParam.MinValue = -100;
            minusGainParam.Step = 1;

            parameters.Add(minusGainParam.Name, minusGainParam);

            minusInvertParam = new ProccessParameter();
            minusInvertParam.Type = ParameterType.Bool;
            minusInvertParam.Name = "Invert2";
            minusInvertParam.Value = 0;
            minusInvertParam.MaxValue = 1;
            minusInvertParam.MinValue = 0;
            minusInvertParam.Step = 1;
            
            parameters.Add(minusInvertParam.Name, minusInvertParam);
        }
      
    }
}
