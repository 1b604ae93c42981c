/*
 * Computes second-order low-pass coefficients from cutoff and Q. Dividing by 2π and multiplying
 * back leaves w0 = tan(π·cutoff/rate).
 */
using System;
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.Filters
{
    [Serializable]
    public class LowPassIIR:IIR
    {
        protected override void InitFilterCoefficient(object sender)
        {
            double f0 = Math.Tan(Math.PI * cutOffFrequencyParam.Value / VSTParameterManager.GetInstance().SampleRate) / (2 * Math.PI);
            double w0 = 2 * Math.PI * f0;
            double w0Square = w0 * w0;
            // Because b0+b1+b2 = 4·b0 equals 1+a1+a2, DC gain is 1, and b0−b1+b2 = 0 at Nyquist.
            // For example, w0 = 1 and Q = 0.707 give b0 ≈ 0.293, a1 = 0 and a2 ≈ 0.172.
            b0 = w0Square / (1 + w0 / qualityFactorParam.Value + w0Square);
            b1 = 2 * b0;
            b2 = b0;
            a1 = (2 * w0Square - 2) / (1 + w0 / qualityFactorParam.Value + w0Square);
            a2 = (1 - w0 / qualityFactorParam.Value + w0Square) / (1 + w0 / qualityFactorParam.Value + w0Square);
        }
    }
}
