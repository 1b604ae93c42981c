/*
 * Reduces noise by spectral subtraction against a learned noise power profile. Each block is
 * handled as two half-block hops of overlapping windowed frames. Each frame is zero-padded to
 * frameSize and transformed. Each bin is then either added to learningPower or scaled down by it,
 * and the frame is inverse-transformed and overlap-added with the tail saved from the previous
 * block. Toggling the switches averages or clears the profile. InitFFT rebuilds every buffer under
 * lockObj when accuracy, block size or rate changes.
 */
using System;
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.NoiseReduction
{
    [Serializable]
    public class LearningSpectralSubtraction : Proccessor
    {
        /// <summary>
        /// Both switches are stored as ints. With 0 for each, a new instance starts in reduction
        /// with an empty profile, where every non-zero bin gets scale 1.
        /// </summary>
        private static readonly int MaxHoldMode = 1;
        private static readonly int AverageMode = 0;

        private static readonly int LearningMode = 1;
        private static readonly int ReductionMode = 0;

        private ProccessParameter reductionParam;
        private ProccessParameter learningModeParam;
        private ProccessParameter maxHoldModeParam;
        private ProccessParameter accuracyParam;

        private int mode;
        private int maxHold;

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
        /// learningPower has one entry per bin and holds a running sum, a running maximum or, after
        /// averaging, a mean. learningCounter counts frames added while learning, two per block.
        /// </summary>
        private double[] learningPower;
        private int learningCounter = 0;

        private object lockObj = new object();

        public LearningSpectralSubtraction()
        {
            VSTParameterManager.GetInstance().SampleCountChanged += new ValueChanged(LearningSpectralSubtraction_SampleCountChanged);
            VSTParameterManager.GetInstance().SampleRateChanged += new ValueChanged(LearningSpectralSubtraction_SampleCountChanged);
        }

        protected override void InnerProccess(double[] inputBuffer, double[] outputBuffer)
        {
            lock (lockObj)
            {
                int halfSampleCount = sampleCount / 2;
                // effect is the Effect parameter converted from dB; it multiplies the learned
                // power before subtraction.
                double effect = ProccessParameter.ConvertDBToValue(reductionParam.Value);
                double power = 0;
                double scale = 0;

                for (int g = 0; g < 2; g++)
                {
                    // g = 0 pushes the block's first half and g = 1 its second, so each block
                    // yields two frames, each sharing half its samples with the one before.
                    PushInputFrameHalf(inputBuffer, g * halfSampleCount);
                    // ApplyWindow writes only the first sampleCount entries, so the rest of
                    // inputReal stays zero and pads the transform.
                    ApplyWindow(rawData, inputReal);
                    CommonMath.FFT(inputReal, inputImage, out outputReal, out outputImage, bitSize);

                    for (int i = 0; i < frameSize; i++)
                    {
                        power = outputReal[i] * outputReal[i] + outputImage[i] * outputImage[i];
                
                        // In reduction, real and imaginary parts are scaled by the same factor, so
                        // each bin keeps its phase.
                        if (mode == ReductionMode)
                        {
                            // scale = (P − L·effect)/P; for example, power 4, learned 1 and factor
                            // 1 give 0.75. A zero-power bin gets 0 instead of a division.
                            if (0 != power)
                            {
                                scale = (power - learningPower[i] * effect) / power;
                            }
                            else
                            { scale = 0; }

                            // Negative results clamp to 0. In max-hold mode, any bin that survives
                            // the clamp passes at full level, so each bin is either kept whole or
                            // removed.
                            if (0 > scale)
                            {
                                scale = 0;
                            }
                            else if (maxHold == MaxHoldMode)
                            { scale = 1; }

                            //Scaling
                            outputReal[i] *= scale;
                            outputImage[i] *= scale;
                        }
                        else if (mode == LearningMode)
                        {
                            //Adding of Learning Data. average mode or maxhold mode.
                            if (maxHold == AverageMode)
                            { learningPower[i] += power; }
                            else if (maxHold == MaxHoldMode && power > learningPower[i])
                            { learningPower[i] = power; }
                        }

                    }

                    if (mode == LearningMode)
                    { learningCounter++; }

                    // Each inverse transform is frameSize long; only its first sampleCount samples
                    // are used below, so the padded tail is dropped.
                    CommonMath.IFFT(outputReal, outputImage, out resultReal[g], out resultImage[g], bitSize);
                }

                // Output's first half is frame 0's first half plus the saved second half of the
                // last block's frame 1, so output lags input by half a block. The second half adds
                // frame 0's second half to frame 1's first half. Frame 1's second half is kept for
                // the next block.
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
            reductionParam = new ProccessParameter();
            reductionParam.Name = "Effect";
            reductionParam.Value = 0;
            reductionParam.MaxValue = 10;
            reductionParam.MinValue = -100;
            reductionParam.Step = 1;

            parameters.Add(reductionParam.Name, reductionParam);

            learningModeParam = new ProccessParameter();
            learningModeParam.Type = ParameterType.Bool;
            learningModeParam.Name = "Learning Mode";
            learningModeParam.Value = 0;
            learningModeParam.MaxValue = 1;
            learningModeParam.MinValue = 0;
            learningModeParam.Step = 1;
            learningModeParam.ValueChanged += new CurrentValueChanged(learningModeParam_ValueChanged);

            parameters.Add(learningModeParam.Name, learningModeParam);

            maxHoldModeParam = new ProccessParameter();
            maxHoldModeParam.Type = ParameterType.Bool;
            maxHoldModeParam.Name = "Maxhold Mode";
            maxHoldModeParam.Value = 0;
            maxHoldModeParam.MaxValue = 1;
            maxHoldModeParam.MinValue = 0;
            maxHoldModeParam.Step = 1;
            maxHoldModeParam.ValueChanged += new CurrentValueChanged(learningModeParam_ValueChanged);

            parameters.Add(maxHoldModeParam.Name, maxHoldModeParam);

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

        private  void learningModeParam_ValueChanged(object sender)
        {
            // learningEnds records whether learning was on before the new switch values are read.
            bool learningEnds = (mode == LearningMode);
            mode = (int)learningModeParam.Value;
            maxHold = (int)maxHoldModeParam.Value;

            //学習解除時に平均値を求める
            // Only when learning ends, and only over learned frames, so the sum is divided once.
            if (learningEnds && learningCounter > 0 && mode == ReductionMode && maxHold == AverageMode)
            {
                // Each bin's sum is divided by the frames learned; for example, a sum of 6 over 3
                // frames gives 2.
                for (int i = 0; i < learningPower.Length; i++)
                {
                    learningPower[i] = learningPower[i] / learningCounter;
                }
            }
            else if (mode == ReductionMode && maxHold == MaxHoldMode)
            {
                //最大値は常にount＝１なので計算なし
            }
            else if (mode == LearningMode)
            {
                // Entering learning, or flipping max-hold while learning, clears the profile and
                // counter so learning restarts from zero.
                for (int i = 0; i < learningPower.Length; i++)
                {
                    learningPower[i] = 0;
                }
                learningCounter = 0;
            }
        }


        private void InitFFT()
        {
            lock (lockObj)
            {
                double accuracy = accuracyParam.Value;
                double sampleRate = VSTParameterManager.GetInstance().SampleRate;
                // frameSize is the smallest power of two not below sampleCount, doubled until
                // sampleRate/frameSize is at most accuracy. For example, 512 samples at 44100 Hz
                // stay 512 for 500 Hz accuracy and become 1024 for 50 Hz.
                sampleCount = VSTParameterManager.GetInstance().SampleCount;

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
                // window, rawData and preResult follow the block length rather than frameSize,
                // because frames are one block long and only padded for the transform. preResult
                // holds half a block.
                window = new double[sampleCount];
                preResult = new double[sampleCount >> 1];

                // Reallocating this array discards any learned profile.
                learningPower = new double[frameSize];


                InitWindow();
            }
        }

        private void LearningSpectralSubtraction_SampleCountChanged(double value)
        {
            InitFFT();
        }

        private  void accuracyParam_ValueChanged(object sender)
        {
            InitFFT();
        }

        private void PushInputFrameHalf(double[] source, int startIndex)
        {
            // rawData shifts down by half a block while source's half from startIndex fills the
            // top. For example, with 512 samples, [256..511] moves to [0..255] and [256..511]
            // takes the new samples. Each upper entry is read before it is overwritten.
            int half = sampleCount >> 1;
            for (int i = 0; i < half; i++)
            {
                rawData[i] = rawData[i + half];
                rawData[i + half] = source[startIndex + i];
            }
        }

        private  void InitWindow()
        {
            for (int i = 0; i < sampleCount; i++)
            {
                // The window spans one block, not the zero-padded frame.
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
