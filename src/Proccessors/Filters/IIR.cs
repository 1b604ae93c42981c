/*
 * Base for second-order recursive filters: it runs the difference equation over each block, while
 * subclasses set the five coefficients from the cutoff and Q parameters. The coefficients are
 * recomputed whenever either parameter changes and whenever the host sample rate changes. The
 * history in x and y carries over between blocks, and a recompute does not clear it.
 */
using System;
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.Filters
{
    [Serializable]
    public abstract class IIR : Proccessor
    {
        /// <summary>
        /// x and y each hold the current sample at index 0 and the two previous samples at 1 and 2.
        /// </summary>
        protected static readonly int RowSize = 3;
        protected ProccessParameter cutOffFrequencyParam;
        protected ProccessParameter qualityFactorParam;
        
        protected double a1;
        protected double a2;
        protected double b0;
        protected double b1;
        protected double b2;
        
        protected double[] x;
        protected double[] y;
        
        public IIR()
        {
            VSTParameterManager.GetInstance().SampleRateChanged += ChangeSampleRate;
            
            x = new double[RowSize];
            y = new double[RowSize];
            
            InitFilterCoefficient(this);
        }

        protected override void InnerProccess(double[] inputBuffer, double[] outputBuffer)
        {
            double result;
            
            for (var i = 0; i < inputBuffer.Length; i++)
            {
                // Delay...
                x[2] = x[1];
                x[1] = x[0];
                
                y[2] = y[1];
                y[1] = y[0];
                
                x[0] = inputBuffer[i];
                
                // Computes y[n] = b0·x[n] + b1·x[n−1] + b2·x[n−2] − a1·y[n−1] − a2·y[n−2]; a0 is
                // taken as 1 because the subclasses divide every coefficient by 1 + oC/Q + oC².
                result = b0*x[0] + b1*x[1] + b2*x[2] - a1*y[1] - a2*y[2];
                
                y[0] = result;
                
                outputBuffer[i] = y[0];
            }
        }

        protected override void InitParameters()
        {
            cutOffFrequencyParam = new ProccessParameter();
            cutOffFrequencyParam.Name = "Freq[Hz]";
            cutOffFrequencyParam.Value = 1000;
            cutOffFrequencyParam.MaxValue = 16000;
            cutOffFrequencyParam.MinValue = 10;
            cutOffFrequencyParam.Step = 10;
            parameters.Add(cutOffFrequencyParam.Name, cutOffFrequencyParam);
            
            qualityFactorParam = new ProccessParameter();
            qualityFactorParam.Name = "QFactor";
            qualityFactorParam.Value = 0.8;
            qualityFactorParam.MaxValue = 10;
            qualityFactorParam.MinValue = 0.5;
            qualityFactorParam.Step = 0.1;
            parameters.Add(qualityFactorParam.Name, qualityFactorParam);
            
            // The handlers are attached only after both defaults are set, so those first
            // assignments trigger no recompute.
            cutOffFrequencyParam.ValueChanged += InitFilterCoefficient;
            qualityFactorParam.ValueChanged += InitFilterCoefficient;
        }
        protected abstract void InitFilterCoefficient(object sender);
        
        private void ChangeSampleRate(double value)
        {
            InitFilterCoefficient(this);
        }        
    }
}
