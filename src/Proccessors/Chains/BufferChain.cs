/*
 * Holds a block-sized sample buffer. Through the manager's SampleCountChanged event, it swaps in a
 * new zero-filled array of the new length whenever the block size changes.
 */
using System;
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.Chains
{
    [Serializable]
    public class BufferChain:Chain
    {
        public BufferChain(int sampleCount)
        {
            buffer = new double[sampleCount];
            VSTParameterManager.GetInstance().SampleCountChanged += new ValueChanged(ChangeSampleCount);
        }

        public void ChangeSampleCount(double value)
        {
            buffer = new double[(int)value];
        }
    }
}
