/*
 * Computes band-stop (notch) biquad coefficients for the IIR base from the cutoff, Q and host
 * sample rate.
 */
using System;

namespace Levfier.Proccessors.Filters
{
    [Serializable]
    public class BandStopIIR : IIR
    {

        protected override void InitFilterCoefficient(object sender)
        {
            var omegaCP = Math.Tan(Math.PI*cutOffFrequencyParam.Value/VSTParameterManager.GetInstance().SampleRate)/(2*Math.PI);
            
            var oC = 2*Math.PI*omegaCP;
            var oCSqr = oC * oC;
            
            b0 = (oCSqr + 1)/(1 + oC/qualityFactorParam.Value + oCSqr);
            // b1 equals a1 here, and b2 equals b0, so the gain at DC is exactly 1: numerator and
            // denominator both sum to 4·oC² over 1 + oC/Q + oC².
            b1 = 2*(oCSqr-1)/(1 + oC/qualityFactorParam.Value + oCSqr);
            b2 = b0;
            
            
            a1 = (2*oCSqr - 2)/(1 + oC/qualityFactorParam.Value + oCSqr);
            a2 = (1 - oC/qualityFactorParam.Value + oCSqr)/(1 + oC/qualityFactorParam.Value + oCSqr);
        }
    }
}
