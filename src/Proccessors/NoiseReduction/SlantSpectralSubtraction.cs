/*
 * Removes noise by subtracting a fixed power floor from every frequency bin. The floor slopes
 * linearly in dB from the low setting at bin 0 towards the high setting at the last bin. Each
 * block is handled as two overlapping half-block hops. Each hop's frame is zero-padded to
 * frameSize, transformed, reduced, inverse-transformed and overlap-added with the previous block's
 * saved tail, giving half a block of delay. InitFFT resizes all buffers and refills the floor
 * under lockObj.
 */
using System;
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.NoiseReduction
{
    [Serializable]
    public class SlantSpectralSubtraction : Proccessor
    {
        private ProccessParameter highEffectParam;
        private ProccessParameter lowEffectParam;
        private ProccessParameter accuracyParam;

        private int sampleCount;
        private int frameSize;
        private int bitSize;
        private double[] rawData;
        private double[] inputReal;
        private double[] inputImage;
        private double[] outputReal;
        private double[] outputImage;
        private double[][] resultReal;
        private double[][] resultImage;
        private double[] preResult;
        private double[] window;

        /// <summary>
        /// Holds one linear floor value per bin, compared directly against that bin's power.
        /// </summary>
        private double[] subtractionValues;

        private object lockObj = new object();

        public SlantSpectralSubtraction()
        {
            VSTParameterManager.GetInstance().SampleCountChanged += new ValueChanged(SlantSpectralSubtraction_SampleCountChanged);
            VSTParameterManager.GetInstance().SampleRateChanged += new ValueChanged(SlantSpectralSubtraction_SampleCountChanged);
        }

        protected override void InnerProccess(double[] inputBuffer, double[] outputBuffer)
        {
            lock (lockObj)
            {
                int halfSampleCount = sampleCount / 2;
                double powerSpectrum = 0;
                double scale = 0;

                for (int g = 0; g < 2; g++)
                {
                    // g = 0 then g = 1 push the first and second halves, so two overlapping frames
                    // are transformed per block.
                    PushInputFrameHalf(inputBuffer, g * halfSampleCount);
                    // Only the first sampleCount entries of inputReal are written; the rest stay
                    // zero as padding.
                    ApplyWindow(rawData, inputReal);
                    CommonMath.FFT(inputReal, inputImage, out outputReal, out outputImage, bitSize);

                    for (int i = 0; i < frameSize; i++)
                    {
                        powerSpectrum = outputReal[i] * outputReal[i] + outputImage[i] * outputImage[i];
                        // A floor at or above the bin's power zeroes the bin. This also zeroes a
                        // silent bin before any division when its floor is not negative.
                        if (subtractionValues[i] >= powerSpectrum)
                        {
                            outputReal[i] = 0;
                            outputImage[i] = 0;
                        }
                        else
                        {
                            // Otherwise scale = (P − floor)/P; for example, power 4 with floor 1
                            // gives 0.75, applied to both parts so phase is kept.
                            scale = (powerSpectrum - subtractionValues[i]) / powerSpectrum;

                            outputReal[i] *= scale;
                            outputImage[i] *= scale;
                        }
                    }

                    // Only the first sampleCount samples of each frameSize-long result are used.
                    CommonMath.IFFT(outputReal, outputImage, out resultReal[g], out resultImage[g], bitSize);
                }

                // Frame 0's first half joins the tail saved from the last block, and frame 0's
                // second half joins frame 1's first half. Frame 1's second half is saved for the
                // next block.
                for (int i = 0; i < halfSampleCount; i++)
                {
                    outputBuffer[i] = resultReal[0][i] + preResult[i];
                }
                for (int i = halfSampleCount; i < sampleCount; i++)
                {
                    outputBuffer[i] = resultReal[0][i] + resultReal[1][i - halfSampleCount];
                }
                for (int i = 0; i < halfSampleCount; i++)
                {
                    preResult[i] = resultReal[1][i + halfSampleCount];
                }
            }
        }

        protected override void InitParameters()
        {
            // Both effects default to -100 and range -100..10 in 1 dB steps; changing either
            // rebuilds the whole floor.
            lowEffectParam = new ProccessParameter();
            lowEffectParam.Name = "Effect Low";
            lowEffectParam.Value = -100;
            lowEffectParam.MaxValue = 10;
            lowEffectParam.MinValue = -100;
            lowEffectParam.Step = 1;
            lowEffectParam.ValueChanged += new CurrentValueChanged(EffectParam_ValueChanged);
            parameters.Add(lowEffectParam.Name, lowEffectParam);

            highEffectParam = new ProccessParameter();
            highEffectParam.Name = "Effect High";
            highEffectParam.Value = -100;
            highEffectParam.MaxValue = 10;
            highEffectParam.MinValue = -100;
            highEffectParam.Step = 1;
            highEffectParam.ValueChanged += new CurrentValueChanged(EffectParam_ValueChanged);

            parameters.Add(highEffectParam.Name, highEffectParam);

            accuracyParam = new ProccessParameter();
            accuracyParam.Name = "Accuracy[Hz]";
            accuracyParam.Value = 500;
            accuracyParam.MaxValue = 1000;
            accuracyParam.MinValue = 50;
            accuracyParam.Step = 50;
            accuracyParam.ValueChanged += new CurrentValueChanged(accuracyParam_ValueChanged);

            parameters.Add(accuracyParam.Name, accuracyParam);

            InitFFT();
        }

        private void EffectParam_ValueChanged(object sender)
        {
            double low = lowEffectParam.Value;
            double high = highEffectParam.Value;
            // The dB value rises by (high − low)/frameSize per bin, so bin i gets low + i·diff and
            // the last bin stops one step short of high. For example, −100, −20 and 1024 put bin
            // 512 at −60 dB.
            double diff = (high - low) / frameSize;

            for (int i = 0; i < frameSize; i++)
            {
                subtractionValues[i] = ProccessParameter.ConvertDBToValue(diff * i + low);
            }
        }

        private void accuracyParam_ValueChanged(object sender)
        {
            InitFFT();
        }

        private void InitFFT()
        {
            lock (lockObj)
            {
                double accuracy = accuracyParam.Value;
                double sampleRate = VSTParameterManager.GetInstance().SampleRate;
                sampleCount = VSTParameterManager.GetInstance().SampleCount;

                // frameSize is the smallest power of two not below sampleCount, doubled until
                // sampleRate/frameSize is at most accuracy.
                frameSize = 1;
                int exp = 0;
                while (frameSize < sampleCount)
                {
                    frameSize = (int)Math.Pow(2, exp);
                    bitSize = exp;
                    exp++;
                }

                int minExp = bitSize;
                while (sampleRate / frameSize > accuracy)
                {
                    frameSize = (int)Math.Pow(2, minExp);
                    bitSize = minExp;
                    minExp++;
                }

                rawData = new double[sampleCount];
                inputReal = new double[frameSize];
                inputImage = new double[frameSize];
                // Only the outer arrays are created here; each IFFT call fills its slot through
                // the out parameter.
                resultReal = new double[2][];
                resultImage = new double[2][];
                // window, rawData and preResult follow the block length; only the transform
                // buffers and the floor use frameSize.
                window = new double[sampleCount];
                preResult = new double[sampleCount >> 1];

                // Refilled at the new size, so an accuracy or rate change keeps the slope.
                subtractionValues = new double[frameSize];
                EffectParam_ValueChanged(null);
            
                InitWindow();
            }
        }

        private void SlantSpectralSubtraction_SampleCountChanged(double value)
        {
            InitFFT();
        }

        private void PushInputFrameHalf(double[] source, int startIndex)
        {
            // Moves the older half of rawData down and appends half a block of source from
            // startIndex. For example, with 512 samples, [256..511] moves to [0..255].
            int half = sampleCount >> 1;
            for (int i = 0; i < half; i++)
            {
                rawData[i] = rawData[i + half];
                rawData[i + half] = source[startIndex + i];
            }
        }

        private void InitWindow()
        {
            for (int i = 0; i < sampleCount; i++)
            {
                // The window spans one block, not the padded frame.
                window[i] = CommonMath.GetHanningWindowValue(i,sampleCount);
            }
        }

        private void ApplyWindow(double[] input, double[] output)
        {
            for (int i = 0; i < sampleCount; i++)
            {
                output[i] = window[i] * input[i];
            }
        }

    }
}
