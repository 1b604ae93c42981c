/*
 * Computes band-pass biquad coefficients for the IIR base from the cutoff, Q and host sample rate.
 */
using System;

namespace Levfier.Proccessors.Filters
{
    [Serializable]
    public class BandPassIIR : IIR
    {
        protected override void InitFilterCoefficient(object sender)
        {
            var omegaCP = Math.Tan(Math.PI*cutOffFrequencyParam.Value/VSTParameterManager.GetInstance().SampleRate)/(2*Math.PI);
            
            var oC = 2*Math.PI*omegaCP;
            var oCSqr = oC * oC;
            
            b0 = oC/qualityFactorParam.Value/(1 + oC/qualityFactorParam.Value + oCSqr);
            b1 = 0;
            // With b1 at zero and b2 equal to minus b0, the numerator vanishes at both DC and
            // Nyquist, so both ends of the spectrum are blocked.
            b2 = -b0;
            
            
            a1 = (2*oCSqr - 2)/(1 + oC/qualityFactorParam.Value + oCSqr);
            a2 = (1 - oC/qualityFactorParam.Value + oCSqr)/(1 + oC/qualityFactorParam.Value + oCSqr);
        }
    }
}
