/*
 * Builds windowed-sinc high-pass FIR taps from the cutoff and length parameters. It also resets
 * the input ring buffer and its index, so the buffer length always matches the tap array.
 */
using System;
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.Filters
{
    [Serializable]
    public class HighPassFIR:FIR
    {
        protected override void InitFilter(object sender)
        {
            int filterLength = (int)filterLengthParam.Value;

            inputRingBuffer = new double[filterLength];
            coefficientValues = new double[filterLength];

            inputRingBufferIndex = 0;

            //HighPassフィルタについて

            double fc = cutOffFreqParam.Value / VSTParameterManager.GetInstance().SampleRate;

            for (int n = 0; n < filterLength; n++)
            {
                // Integer division centres the offsets on tap filterLength/2. For example, length
                // 31 gives offsets -15..15 centred on tap 15.
                int offsetFromCenter = n - filterLength / 2;
                // Each tap is the window weight times Sinc(π·offset) minus a 2·fc low-pass kernel.
                // fc is the cutoff as a fraction of the sample rate, e.g. 1000 Hz at 44100 Hz
                // gives about 0.0227.
                coefficientValues[n] =
                        CommonMath.GetHammingWindowValue(n,filterLength) *
                        (CommonMath.Sinc(Math.PI * (offsetFromCenter)) - 2 * fc * CommonMath.Sinc(2 * Math.PI * fc * offsetFromCenter));
            }
        }
    }
}
