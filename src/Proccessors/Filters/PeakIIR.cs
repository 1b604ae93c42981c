/*
 * Computes peaking biquad coefficients from gain, cutoff and Q. A scales only the w0/Q terms of b0
 * and b2, so gain stays unity at DC and Nyquist and departs from it around the cutoff.
 */
using System;
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.Filters
{
    public class PeakIIR:ShelfIIR
    {
        protected override void InitFilterCoefficient(object sender)
        {
            //ピーキングフィルタの係数を計算する
        
            double A = ProccessParameter.ConvertDBToValue(gainParam.Value);
            double f0 = cutOffFrequencyParam.Value / VSTParameterManager.GetInstance().SampleRate;
            double w0 = Math.Tan(Math.PI * f0);
            double w0Square = w0 * w0;
            double Q = qualityFactorParam.Value;
            double w0DivQ = w0 / Q;

            // b1 always equals a1, and A = 1 makes b0 and b2 equal their denominator counterparts,
            // giving a flat response.
            b0 = (1 + A*w0DivQ + w0Square) / (1 + w0DivQ + w0Square);
            b1 = (2 * w0Square - 2) / (1 + w0DivQ + w0Square);
            b2 = (1 - A*w0DivQ + w0Square) / (1 + w0DivQ + w0Square);
            a1 = (2 * w0Square - 2) / (1 + w0DivQ + w0Square);
            a2 = (1 - w0DivQ + w0Square) / (1 + w0DivQ + w0Square);
        }
    }
}
