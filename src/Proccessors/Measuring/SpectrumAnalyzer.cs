/*
 * Measures the magnitude spectrum of the passing signal. Each block is pushed into a longer
 * history frame. Every 51 blocks, the frame is windowed, transformed, scaled into PowerSpectrum
 * and merged into a decaying peak hold, after which UpdateNotify fires. The frame size follows the
 * block length, sample rate and accuracy, and is rebuilt when any of them changes. lockObj keeps
 * that rebuild from running between the push and the analysis.
 */
using System;
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.Measuring
{
    public class SpectrumAnalyzer:Proccessor
    {
        private static readonly int UpdateFrequency = 50;
        public event Update UpdateNotify;

        /// <summary>
        /// PowerSpectrum holds gain times each bin's magnitude, not its square, and
        /// MaxPowerSpectrum is its decaying peak. Both have frameSize entries and are replaced
        /// whenever InitFFT runs.
        /// </summary>
        public double[] PowerSpectrum{get;set;}
        public double[] MaxPowerSpectrum{get;set;}
        /// <summary>
        /// FreqAccuracy is the sample rate divided by frameSize, the spacing between bins in Hz.
        /// </summary>
        public double FreqAccuracy{get;set;}

        private ProccessParameter accuracyParam;
        private ProccessParameter gainParam;
        private ProccessParameter decayRateParam;

        private int sampleCount;
        private int frameSize;
        private int bitSize;
        private double[] rawData;
        private double[] inputReal;
        private double[] inputImage;
        /// <summary>
        /// This array is public and is reassigned by every FFT call through its out parameter.
        /// </summary>
        public double[] outputReal;
        private double[] outputImage;
        private double[] window;
        private int updateCount;

        /// <summary>
        /// frame is frameSize long and holds the newest block at index 0, followed by older
        /// samples.
        /// </summary>
        private double[] frame;

        private object lockObj = new object();

        public SpectrumAnalyzer()
        {
  
            // Both a block-size change and a rate change rebuild the frame, because either can
            // change frameSize.
            VSTParameterManager.GetInstance().SampleCountChanged += new ValueChanged(SpectrumAnalyzer_SampleCountChanged);
            VSTParameterManager.GetInstance().SampleRateChanged += new ValueChanged(SpectrumAnalyzer_SampleCountChanged);
        }

        public override void Proccess(double[] input)
        {
            // InnerProccess never writes to its output argument, so null is passed when there is
            // no lower chain. Otherwise, the lower chain's buffer goes to ProccessBypass before
            // FlowSounds.
            if (lowerChain != null)
            {
                //通常処理
                if (!bypass)
                {
                    InnerProccess(input, lowerChain.GetBuffer());
                }
                //バイパス済みかどうかは、このメソッド内でチェックする
                ProccessBypass(input, lowerChain.GetBuffer());
                lowerChain.FlowSounds();
            }
            else
            { InnerProccess(input, null); }
        }

        private void SpectrumAnalyzer_SampleCountChanged(double value)
        {
            InitFFT();
        }

        protected override void InnerProccess(double[] inputBuffer, double[] outputBuffer)
        {
     
            // Gain and decay are read once, before taking the lock, and apply to the whole update.
            double gain = ProccessParameter.ConvertDBToValue(gainParam.Value);
            double decayRate=decayRateParam.Value;

            lock (lockObj)
            {
                PushBuffer(inputBuffer);
                // updateCount must exceed 50, is then reset to 0 and incremented, so analysis runs
                // once every 51 blocks.
                if (UpdateFrequency < updateCount)
                {
                    ApplyWindow(frame, inputReal);

                    CommonMath.FFT(inputReal, inputImage, out outputReal, out outputImage, bitSize);

                    for (int i = 0; i < frameSize; i++)
                    {
                        // Each update multiplies the old peak by decayRate, and a larger new value
                        // replaces it. For example, peak 1.0 at rate 0.8 becomes 0.8, and a new
                        // reading of 0.9 takes its place.
                        PowerSpectrum[i] = gain * Math.Sqrt(outputReal[i] * outputReal[i] + outputImage[i] * outputImage[i]);
                        MaxPowerSpectrum[i] *= decayRate;
                        if (MaxPowerSpectrum[i] < PowerSpectrum[i])
                        {
                            MaxPowerSpectrum[i] = PowerSpectrum[i];
                        }
                    }

                    // Raised while the lock is held, so InitFFT on another thread cannot replace
                    // the arrays while handlers run.
                    if (UpdateNotify != null)
                    {
                        UpdateNotify();
                    }

                    updateCount = 0;
                }
                updateCount++;
            }
        }

        protected override void InitParameters()
        {
            accuracyParam = new ProccessParameter();
            accuracyParam.Name = "Accuracy[Hz]";
            accuracyParam.Value = 500;
            accuracyParam.MaxValue = 1000;
            accuracyParam.MinValue = 50;
            accuracyParam.Step = 50;
            accuracyParam.ValueChanged += new CurrentValueChanged(AccuracyParam_ValueChanged);
            parameters.Add(accuracyParam.Name, accuracyParam);

            gainParam = new ProccessParameter();
            gainParam.Name = "Magnification";
            gainParam.Value = 0;
            gainParam.MaxValue = 100;
            gainParam.MinValue = -100;
            gainParam.Step = 1;
            parameters.Add(gainParam.Name, gainParam);

            decayRateParam = new ProccessParameter();
            decayRateParam.Name = "Decay Rate";
            decayRateParam.Value = 0.8;
            decayRateParam.MaxValue = 1;
            decayRateParam.MinValue = 0.8;
            decayRateParam.Step = 0.01;
            parameters.Add(decayRateParam.Name, decayRateParam);

            InitFFT();
        }

        private void AccuracyParam_ValueChanged(object sender)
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

                // frameSize first becomes the smallest power of two not below sampleCount, e.g.
                // 512 stays 512 with bitSize 9. It then doubles until sampleRate/frameSize is at
                // most accuracy, e.g. 44100 Hz at 50 Hz gives 1024 with bitSize 10.
                frameSize = 1;
                int exp = 0;
                while (frameSize < sampleCount)
                {
                    frameSize = (int)Math.Pow(2, exp);
                    bitSize = exp;
                    exp++;
                }

                // The first pass of this loop repeats 2^bitSize, so doubling starts on the second
                // pass.
                int minExp = bitSize;
                while (sampleRate / frameSize > accuracy)
                {
                    frameSize = (int)Math.Pow(2, minExp);
                    bitSize = minExp;
                    minExp++;
                }

                FreqAccuracy = sampleRate / frameSize;

                rawData = new double[sampleCount];

                inputReal = new double[frameSize];
                inputImage = new double[frameSize];

                PowerSpectrum = new double[frameSize];
                MaxPowerSpectrum = new double[frameSize];

                frame = new double[frameSize];

                window = new double[frameSize];
                InitWindow();
            }
        }

        private void InitWindow()
        {
            for (int i = 0; i < frameSize; i++)
            {
                // The window spans the whole frame, which may hold more than one block.
                window[i] = CommonMath.GetHanningWindowValue(i, frameSize);
            }
        }

        private void ApplyWindow(double[] input, double[] output)
        {
            for (int i = 0; i < input.Length; i++)
            {
                output[i] = window[i] * input[i];
            }
        }
    
        private void PushBuffer(double[] source)
        {
            // Older samples move up by sampleCount before the new block fills indices below
            // sampleCount. Copying from the top down keeps overlapping ranges intact: with 512 and
            // 2048, frame[1535] moves to [2047] first and frame[0] to [512] last. When frameSize
            // equals sampleCount, nothing moves.
            int diff=frameSize - sampleCount;
            for (int i = diff - 1; 0 <= i; i--)
            {
                frame[sampleCount + i] = frame[i];
            }
            for (int i = 0; i < sampleCount; i++)
            {
                frame[i] = source[i];
            }
        }

    }
}
