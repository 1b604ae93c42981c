/*
 * Computes low-shelf biquad coefficients from gain, cutoff and Q. A sits on the w0² terms of the
 * numerator, so the response is A at DC and unity at Nyquist, mirroring the high shelf.
 */
using System;
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.Filters
{
    public class LowShelfIIR:ShelfIIR
    {
        protected override void InitFilterCoefficient(object sender)
        {
            //低域で指定したゲイン(dB)を持つシェルビングフィルタの係数を計算する

            double A = ProccessParameter.ConvertDBToValue(gainParam.Value);
            double f0 = cutOffFrequencyParam.Value / VSTParameterManager.GetInstance().SampleRate;
            double w0 = Math.Tan(Math.PI * f0);
            double w0Square = w0 * w0;
            double Q = qualityFactorParam.Value;
            double w0DivQ = w0 / Q;

            // With A = 1, b0, b1 and b2 equal 1, a1 and a2 in turn, so the filter passes the
            // signal unchanged.
            b0 = (1 + Math.Sqrt(A) * w0DivQ+A*w0Square) / (1 + w0DivQ + w0Square);
            b1 = (2 * w0Square *A- 2) / (1 + w0DivQ + w0Square);
            b2 = (1 - Math.Sqrt(A) * w0DivQ+A* w0Square) / (1 + w0DivQ + w0Square);
            a1 = (2 * w0Square - 2) / (1 + w0DivQ + w0Square);
            a2 = (1 - w0DivQ + w0Square) / (1 + w0DivQ + w0Square);
        }
    }
}
