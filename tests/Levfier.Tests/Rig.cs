using System;
using System.Linq;
using Jacobi.Vst.Core;
using Levfier.Proccessors;
using Levfier.Proccessors.Chains;

// The host's sample rate and block size live in one VSTParameterManager for the whole process.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Levfier.Tests
{
    /// <summary>
    /// An Amplifier on buffers of its own, with processors joined between its chains as the
    /// editor's InputControl, BufferChainControl and OutputControl join them, played as a host
    /// plays it.
    /// </summary>
    internal class Rig
    {
        public const double SampleRate = 44100;
        public const int SampleCount = 512;

        private readonly float[][] inputs;
        private readonly float[][] outputs;
        private readonly VstAudioBuffer[] inBuffers;
        private readonly VstAudioBuffer[] outBuffers;

        /// <summary>
        /// Sets what the host sets before anything is made.
        /// </summary>
        public static void Host()
        {
            VSTParameterManager.GetInstance().SampleRate = SampleRate;
            VSTParameterManager.GetInstance().SampleCount = SampleCount;
        }

        public Rig(int channels = 1)
        {
            this.inputs = Enumerable.Range(0, channels).Select(c => new float[SampleCount]).ToArray();
            this.outputs = Enumerable.Range(0, channels).Select(c => new float[SampleCount]).ToArray();
            this.inBuffers = this.inputs.Select(samples => new VstAudioBuffer(samples)).ToArray();
            this.outBuffers = this.outputs.Select(samples => new VstAudioBuffer(samples)).ToArray();
            this.Amp = new Amplifier();
            this.Amp.InitInputStream(this.inBuffers);
            this.Amp.InitOutputStream(this.outBuffers);
        }

        public Amplifier Amp { get; private set; }

        /// <summary>
        /// Makes the stage the processor of the upper chain and gives it a buffer chain of its own
        /// below, which it returns.
        /// </summary>
        public static IChainable Join(IChainable upper, IProccessable stage)
        {
            upper.SetProccessor(stage);
            BufferChain chain = new BufferChain(VSTParameterManager.GetInstance().SampleCount);
            stage.SetLowerChain(chain);
            return chain;
        }

        /// <summary>
        /// Input channel, the stages in a row, output channel.
        /// </summary>
        public Rig Chain(int channel, params IProccessable[] stages)
        {
            IChainable upper = this.Amp.InputChains[channel];
            foreach (IProccessable stage in stages)
            {
                upper = Join(upper, stage);
            }
            upper.SetProccessor(this.Amp.OutputChains[channel]);
            return this;
        }

        /// <summary>
        /// Both input channels into the stage and the stage into the first output channel, as two
        /// links into one control join them.
        /// </summary>
        public Rig Merge(IProccessable stage)
        {
            Join(this.Amp.InputChains[0], stage).SetProccessor(this.Amp.OutputChains[0]);
            this.Amp.InputChains[1].SetProccessor(stage);
            return this;
        }

        /// <summary>
        /// Plays the blocks, each input channel its signal of the sample's number, and returns
        /// every output channel whole.
        /// </summary>
        public float[][] Play(int blocks, params Func<int, double>[] signals)
        {
            float[][] played = this.outputs.Select(samples => new float[blocks * SampleCount]).ToArray();
            for (int block = 0; block < blocks; block++)
            {
                for (int c = 0; c < this.inputs.Length; c++)
                {
                    for (int i = 0; i < SampleCount; i++)
                    {
                        this.inputs[c][i] = (float)signals[c](block * SampleCount + i);
                    }
                }
                this.Amp.CopyFromInput(this.inBuffers);
                this.Amp.Proccess();
                this.Amp.CopyToOutput(this.outBuffers);
                for (int c = 0; c < this.outputs.Length; c++)
                {
                    Array.Copy(this.outputs[c], 0, played[c], block * SampleCount, SampleCount);
                }
            }
            return played;
        }

        public float[] Play(Func<int, double> signal, int blocks)
        {
            return this.Play(blocks, signal)[0];
        }

        public static Func<int, double> Tone(double frequency, double amplitude)
        {
            return n => amplitude * Math.Sin(2 * Math.PI * frequency * n / SampleRate);
        }

        /// <summary>
        /// The largest magnitude in the last blocks, past what the processors take to settle.
        /// </summary>
        public static double Peak(float[] samples, int lastBlocks = 2)
        {
            return samples.Skip(samples.Length - lastBlocks * SampleCount).Max(s => Math.Abs(s));
        }
    }
}
