/*
 * Checks a gain stage set to 20 log10(2), about 6.02 dB, a factor of 2: 0.25 comes out at 0.5,
 * while ±0.8 becomes ±1.6, is clamped to ±1.0, and the output chain still reports 1.6.
 */
using System;
using System.Linq;
using Levfier.Proccessors.Gain;
using Xunit;

namespace Levfier.Tests
{
    public class AmplifierTests
    {
        [Fact]
        public void GainStageScalesClampsAndReportsThePeak()
        {
            Rig.Host();
            LinearGain gain = new LinearGain();
            gain.GetParameters()["Gain[dB]"].Value = 20 * Math.Log10(2);
            Rig rig = new Rig().Chain(0, gain);
            double reported = 0;
            rig.Amp.OutputChains[0].OutputVolumeChanged += value => reported = value;

            float[] quiet = rig.Play(n => 0.25, 1);
            Assert.All(quiet, sample => Assert.Equal(0.5, sample, 5));
            Assert.Equal(0.5, reported, 5);

            float[] loud = rig.Play(n => (n % 2 == 0) ? 0.8 : -0.8, 1);
            Assert.Equal(1.0f, loud.Max());
            Assert.Equal(-1.0f, loud.Min());
            Assert.Equal(1.6, reported, 5);
        }
    }
}
