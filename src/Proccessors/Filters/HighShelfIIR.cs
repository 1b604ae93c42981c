/*
 * Computes high-shelf biquad coefficients from gain, cutoff and Q, dividing every term by 1 + w0/Q
 * + w0². The numerator and denominator sums give unity gain at DC and gain A at Nyquist.
 */
using System;
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.Filters
{
    public class HighShelfIIR:ShelfIIR
    {
        protected override void InitFilterCoefficient(object sender)
        {
            //高域で指定したゲイン(dB)を持つシェルビングフィルタの係数を計算する

            double A=ProccessParameter.ConvertDBToValue( gainParam.Value);
            double f0=cutOffFrequencyParam.Value/VSTParameterManager.GetInstance().SampleRate;
            // Setting w0 = tan(π·f0) prewarps the cutoff; for example, f0 at a quarter of the rate
            // gives w0 = 1.
            double w0=Math.Tan(Math.PI*f0);
            double w0Square = w0 * w0;
            double Q=qualityFactorParam.Value;
            double w0DivQ=w0/Q;
        
            b0=(A+Math.Sqrt(A)*w0DivQ+w0Square)/(1+w0DivQ+w0Square);
            b1=(2*w0Square-2*A)/(1+w0DivQ+w0Square);
            b2=(A-Math.Sqrt(A)*w0DivQ+w0Square)/(1+w0DivQ+w0Square);
            a1=(2*w0Square-2)/(1+w0DivQ+w0Square);
            a2=(1-w0DivQ+w0Square)/(1+w0DivQ+w0Square);
        }
    }
}
