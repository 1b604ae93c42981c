/*
 * Computes high-pass biquad coefficients for the IIR base from the cutoff, Q and host sample rate.
 */
using System;
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.Filters
{
    [Serializable]
    public class HighPassIIR : IIR
    {

        protected override void InitFilterCoefficient(object sender)
        {
            var omegaCP = Math.Tan(Math.PI*cutOffFrequencyParam.Value/VSTParameterManager.GetInstance().SampleRate)/(2*Math.PI);
            
            var oC = 2*Math.PI*omegaCP;
            var oCSqr = oC * oC;
            
            b0 = 1.0/(1 + oC/qualityFactorParam.Value + oCSqr);
            // The 1, −2, 1 numerator sums to zero at DC, which blocks it; at Nyquist the gain is
            // 4/D over 4/D, which is exactly 1.
            b1 = -2*b0;
            b2 = b0;
            
            
            a1 = 2 * (oCSqr - 1) /(1 + oC/qualityFactorParam.Value + oCSqr);
            a2 = (1 - oC/qualityFactorParam.Value + oCSqr)/(1 + oC/qualityFactorParam.Value + oCSqr);
        }
    }
}
