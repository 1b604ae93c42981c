// Stand-in for VST.NET: one channel of audio, over a float array that the host makes.
namespace Jacobi.Vst.Core
{
    /// <summary>
    /// One channel of samples; reading and writing go straight to the host's array.
    /// </summary>
    public class VstAudioBuffer
    {
        private readonly float[] samples;

        public VstAudioBuffer(float[] samples)
        {
            this.samples = samples;
        }

        public int SampleCount
        {
            get { return this.samples.Length; }
        }

        public float this[int index]
        {
            get { return this.samples[index]; }
            set { this.samples[index] = value; }
        }
    }
}
