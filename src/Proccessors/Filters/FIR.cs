/*
 * Base for finite-impulse-response filters: each input sample goes into a ring buffer, and the
 * output is the dot product of the subclass's coefficients with the most recent samples.
 * Subclasses build inputRingBuffer and coefficientValues in InitFilter, which runs again whenever
 * the tap count, cutoff or host sample rate changes. Processing and those rebuilds share one lock,
 * so a block never sees buffers or coefficients half replaced.
 */
using System;
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.Filters
{
    [Serializable]
    public abstract class FIR : Proccessor
    {
        protected ProccessParameter filterLengthParam;
        protected ProccessParameter cutOffFreqParam;

        protected double[] inputRingBuffer;
        protected int inputRingBufferIndex;
        protected double[] coefficientValues;

        private object lockObj = new object();

        protected override void InnerProccess(double[] inputBuffer, double[] outputBuffer)
        {
            lock (lockObj)
            {
                for (var outputIndex = 0; outputIndex < inputBuffer.Length; outputIndex++ )
                {
                    var result = 0.0;
                    
                    AddInputValueToBuffer(inputBuffer[outputIndex]);

                    // The loop runs to the ring length, so coefficientValues must hold at least
                    // that many entries; coefIndex 0 pairs with the newest sample, giving result =
                    // Σ c[k]·x[n−k].
                    for (var coefIndex = 0; coefIndex < inputRingBuffer.Length; coefIndex++)
                    {
                        result += coefficientValues[coefIndex]*GetValueFromBuffer(coefIndex);
                    }

                    outputBuffer[outputIndex] = result;
                }
            }
        }

        protected override void InitParameters()
        {
            filterLengthParam = new ProccessParameter();
            filterLengthParam.Name = "Tap Num";
            filterLengthParam.Value = 31;
            filterLengthParam.MaxValue = 199;
            // The bounds 3 and 199, the default 31 and a step of 2 keep the tap count on odd
            // values when it is stepped from them.
            filterLengthParam.MinValue = 3;
            filterLengthParam.Step = 2;
            filterLengthParam.ValueChanged += LockedInitFilter;
            parameters.Add(filterLengthParam.Name, filterLengthParam);
            
            cutOffFreqParam = new ProccessParameter();
            cutOffFreqParam.Name = "Freq[Hz]";
            cutOffFreqParam.Value = 1000;
            cutOffFreqParam.MaxValue = 16000;
            cutOffFreqParam.MinValue = 10;
            cutOffFreqParam.Step = 10;
            cutOffFreqParam.ValueChanged += LockedInitFilter;
            parameters.Add(cutOffFreqParam.Name, cutOffFreqParam);

            // The coefficients depend on the sample rate, so they are rebuilt when the host rate
            // changes.
            VSTParameterManager.GetInstance().SampleRateChanged += ChangeSampleRate;

            // Builds the initial buffers and coefficients; unlike the change handlers, this call
            // does not take the lock.
            InitFilter(null);
        }

        protected abstract void InitFilter(object sender);

        private void LockedInitFilter(object sender)
        {
            lock (lockObj)
            {
                InitFilter(sender);
            }
        }

        private void ChangeSampleRate(double value)
        {
            LockedInitFilter(this);
        }

        private void AddInputValueToBuffer(double value)
        {
            // The % on the write keeps it in range even if the stored index is not below the
            // current buffer length.
            inputRingBuffer[inputRingBufferIndex%inputRingBuffer.Length] = value;
            inputRingBufferIndex = (inputRingBufferIndex + 1)%inputRingBuffer.Length;
        }

        private double GetValueFromBuffer(int index)
        {
            // Index 0 is the newest sample, one before the write position. Adding the length keeps
            // the dividend non-negative before %, because C# % keeps the sign; with index 0, length
            // 31 and write position 5, this reads slot 4.
            return
                inputRingBuffer[
                    (inputRingBufferIndex - 1 - index + inputRingBuffer.Length)%inputRingBuffer.Length];
        }
    }
}
