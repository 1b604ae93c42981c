/*
 * Holds one BoundChain per input and output audio channel, each sized to its VstAudioBuffer's
 * SampleCount. The Init methods must run before the copy methods, which index the chains by
 * channel. CopyFromInput fills the input chains, Proccess calls FlowSounds on each of them, and
 * CopyToOutput writes the output chains into the given buffers.
 */
using System;
using System.Collections.Generic;
using Jacobi.Vst.Core;
using Levfier.Proccessors.Chains;

namespace Levfier.Proccessors
{
    [Serializable]
    public class Amplifier
    {
        #region constructor
        public Amplifier()
        {
        }
        #endregion

        #region property
        public BoundChain[] InputChains { get; set; }

        public BoundChain[] OutputChains { get; set; }
        #endregion

        public void Proccess()
        {
            // Only the input chains are driven here; the output chains are only read by
            // CopyToOutput.
            foreach (IChainable item in InputChains)
            {
                item.FlowSounds();
            }
        }

        #region const
        public void InitInputStream(VstAudioBuffer[] inChannels)
        {
            this.InputChains = new BoundChain[inChannels.Length];
            for (int i = 0; i < inChannels.Length; i++)
            {
                this.InputChains[i] = new BoundChain(inChannels[i].SampleCount, true);
            }
        }

        public void InitOutputStream(VstAudioBuffer[] outChannels)
        {
            this.OutputChains = new BoundChain[outChannels.Length];
            for (int i = 0; i < outChannels.Length; i++)
            {
                this.OutputChains[i] = new BoundChain(outChannels[i].SampleCount, false);
            }
        }

        public void CopyFromInput(VstAudioBuffer[] inChannels)
        {
            for (int i = 0; i < inChannels.Length; i++)
            {
                // The buffer array must not have more channels than it had at InitInputStream, or
                // the index runs past InputChains.
                this.InputChains[i].CopyFrom(inChannels[i]);
            }
        }
        public void CopyToOutput(VstAudioBuffer[] outChannels)
        {
            for (int i = 0; i < outChannels.Length; i++)
            {
                this.OutputChains[i].CopyTo(outChannels[i]);
            }
        }
        #endregion
    }
}
