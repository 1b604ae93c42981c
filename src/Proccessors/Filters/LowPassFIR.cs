/*
 * Builds windowed-sinc low-pass FIR taps from the cutoff and length parameters. It resets the ring
 * buffer to the same length, starting at index 0.
 */
using System;
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.Filters
{
    [Serializable]
    public class LowPassFIR:FIR
    {
        protected override void InitFilter(object sender)
        {
            int filterLength = (int)filterLengthParam.Value;

            inputRingBuffer = new double[filterLength];
            coefficientValues = new double[filterLength];

            inputRingBufferIndex = 0;

            double fc = cutOffFreqParam.Value / VSTParameterManager.GetInstance().SampleRate;

            for (int n = 0; n < filterLength; n++)
            {
                // Each tap is the window weight times 2·fc·Sinc(2π·fc·offset), with fc the cutoff
                // over the sample rate and offsets centred on tap filterLength/2.
                coefficientValues[n] =
                    CommonMath.GetHammingWindowValue(n,filterLength) * 
                    2 * fc * CommonMath.Sinc(2 * Math.PI * fc * (n - filterLength / 2));
            }
        }
    }
}
