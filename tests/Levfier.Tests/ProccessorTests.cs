/*
 * Plays fixed signals through gains, clippers, the tube, bypass and the two-input processors on a
 * Rig, and compares the output samples with values worked out by hand. Alternating feeds one value
 * on even samples and another on odd ones, so a single block reaches both halves of a waveform.
 * Single-path tests join stages with Rig.Chain. The Adder and TestProccessor tests use a
 * two-channel Rig with Merge, so both input channels feed one stage and its result leaves on
 * output channel 0.
 */
using System;
using System.Linq;
using Levfier.Proccessors;
using Levfier.Proccessors.ArithmeticLogicUnits;
using Levfier.Proccessors.Clippers;
using Levfier.Proccessors.Gain;
using Levfier.Proccessors.Test;
using Levfier.Proccessors.Tubes;
using Xunit;

namespace Levfier.Tests
{
    public class ProccessorTests
    {
        /// <summary>
        /// 20·log10(2) ≈ 6.0206 dB is the gain that doubles an amplitude, and its negative halves
        /// one.
        /// </summary>
        private static readonly double Double = 20 * Math.Log10(2);

        private static Func<int, double> Alternating(double even, double odd)
        {
            return n => (n % 2 == 0) ? even : odd;
        }

        [Fact]
        public void GainsScaleEachHalfAndInvert()
        {
            Rig.Host();
            AsymmetricalLinearGain asymmetric = new AsymmetricalLinearGain();
            asymmetric.GetParameters()["Gain1[dB]"].Value = Double;
            asymmetric.GetParameters()["Gain2[dB]"].Value = -Double;
            asymmetric.GetParameters()["Invert2"].Value = 1;
            // The positive 0.4 doubles to 0.8 through Gain1. The negative -0.4 halves to -0.2
            // through Gain2, and Invert2 flips it to 0.2.
            float[] halves = new Rig().Chain(0, asymmetric).Play(Alternating(0.4, -0.4), 1);
            Assert.Equal(0.8, halves[0], 5);
            Assert.Equal(0.2, halves[1], 5);

            LinearGain inverted = new LinearGain();
            inverted.GetParameters()["Invert"].Value = 1;
            // With only Invert set, every 0.4 sample must come out as -0.4.
            Assert.All(new Rig().Chain(0, inverted).Play(n => 0.4, 1), sample => Assert.Equal(-0.4, sample, 5));
        }

        [Fact]
        public void ClippersKeepTheSignalWithinFullScale()
        {
            Rig.Host();
            HardClipper hard = new HardClipper();
            hard.GetParameters()["Gain[dB]"].Value = 20;
            // +20 dB multiplies by 10, so 0.5 becomes 5 and is held at 1.0, while -0.04 becomes
            // -0.4 and stays within full scale.
            float[] clipped = new Rig().Chain(0, hard).Play(Alternating(0.5, -0.04), 1);
            Assert.Equal(1.0, clipped[0], 5);
            Assert.Equal(-0.4, clipped[1], 5);

            // 2 / (1 + e^(-ln(Hardness) * x)) - 1, with the default Hardness of 2.
            SoftClipper soft = new SoftClipper();
            Rig softRig = new Rig().Chain(0, soft);
            // At x = ±1 with Hardness 2, e^(-ln2) = 0.5, and 2/1.5 - 1 gives ±1/3.
            float[] curve = softRig.Play(Alternating(1, -1), 1);
            Assert.Equal(1.0 / 3, curve[0], 5);
            Assert.Equal(-1.0 / 3, curve[1], 5);
            soft.GetParameters()["Gain[dB]"].Value = 20;
            // +20 dB makes x = 10, and e^(-ln2·10) = 1/1024, so the curve gives about 0.998, close
            // to but under 1.
            Assert.InRange(softRig.Play(n => 1, 1).Max(), 0.99, 0.999);
            // A value under the range is held at its lowest setting, which still passes sound.
            soft.GetParameters()["Hardness"].Value = 0;
            Assert.Equal(soft.GetParameters()["Hardness"].MinValue, soft.GetParameters()["Hardness"].Value);
            Assert.InRange(softRig.Play(n => 1, 1).Max(), 0.1, 0.999);

            // Half the curve (Hardness 5) and half the clamped line.
            MiddleClipper middle = new MiddleClipper();
            float[] mixed = new Rig().Chain(0, middle).Play(n => 0.5, 1);
            // Hardness 5 at x = 0.5 gives 5^-0.5 ≈ 0.447, so the curve is 2/1.447 - 1 ≈ 0.382. The
            // clamped line gives 0.5, and their mean is about 0.441.
            double curved = 2 / (1 + Math.Exp(-Math.Log(5) * 0.5)) - 1;
            Assert.Equal((curved + 0.5) / 2, mixed[0], 5);
        }

        [Fact]
        public void OriginalTubeClipsThroughItsStagesWithItsParameters()
        {
            Rig.Host();
            OriginalTube tube = new OriginalTube();
            MiddleClipper clipper = new MiddleClipper();
            Func<int, double> tone = Rig.Tone(440, 0.5);
            Rig tubeRig = new Rig().Chain(0, tube);

            // With its shelves and gains at 0 dB the tube sounds as its clipper alone.
            float[] tubeOutput = tubeRig.Play(tone, 2);
            float[] clipperOutput = new Rig().Chain(0, clipper).Play(tone, 2);
            // Both outputs come from the same tone over two blocks, so they must match sample by
            // sample to five places.
            for (int i = 0; i < tubeOutput.Length; i++)
            {
                Assert.Equal(clipperOutput[i], tubeOutput[i], 5);
            }

            // The clipper's gain is one of the tube's parameters.
            tube.GetParameters()["Gain[dB]"].Value = 40;
            // +40 dB multiplies the 0.5 tone by 100, which pushes both the curve and the clamped
            // line to their limit near 1.
            Assert.InRange(Rig.Peak(tubeRig.Play(tone, 2)), 0.95, 1.0);
        }

        [Fact]
        public void BypassPassesTheInputUnchanged()
        {
            Rig.Host();
            LinearGain gain = new LinearGain();
            gain.GetParameters()["Gain[dB]"].Value = 20;
            OriginalTube tube = new OriginalTube();
            tube.GetParameters()["Gain[dB]"].Value = 40;
            Func<int, double> tone = Rig.Tone(440, 0.3);
            // Large gains are set on purpose, so any leak past bypass would show as a louder
            // sample than this exact input.
            float[] expected = Enumerable.Range(0, Rig.SampleCount).Select(n => (float)tone(n)).ToArray();

            foreach (Proccessor proccessor in new Proccessor[] { gain, tube })
            {
                // Each processor gets Bypass on and a fresh Rig, and must return the input bit for
                // bit.
                proccessor.GetParameters()["Bypass"].Value = 1;
                Assert.Equal(expected, new Rig().Chain(0, proccessor).Play(tone, 1));
            }
        }

        [Fact]
        public void AdderSumsTwoChainsOnceBothHaveArrived()
        {
            Rig.Host();
            Rig rig = new Rig(2).Merge(new Adder());
            int flows = 0;
            // OutputVolumeChanged is counted on output chain 0. With two blocks played, two flows
            // means one per block, not one per arriving input.
            rig.Amp.OutputChains[0].OutputVolumeChanged += value => flows++;

            // 0.25 from channel 0 plus 0.5 from channel 1 gives 0.75 on every sample.
            float[] sum = rig.Play(2, n => 0.25, n => 0.5)[0];

            Assert.All(sum, sample => Assert.Equal(0.75, sample, 5));
            Assert.Equal(2, flows);
        }

        [Fact]
        public void TestProccessorScalesTheMainInputByThePeakOfTheOther()
        {
            Rig.Host();
            Rig rig = new Rig(2).Merge(new TestProccessor());

            float[] output = rig.Play(2, n => 0.5, n => (n % 2 == 0) ? 0.8 : -0.8)[0];

            // The first round ramps up from silence to the other input's peak, the second holds it.
            Assert.Equal(0.0, output[0], 5);
            // Halfway through the first block, the ramp reaches 256/512 of the other input's 0.8
            // peak, so the output is 0.5 · 0.8 · 0.5 = 0.2.
            Assert.Equal(0.5 * 0.8 * 256 / 512, output[256], 5);
            // From the second block on, the full peak holds: 0.5 · 0.8 = 0.4.
            Assert.All(output.Skip(Rig.SampleCount), sample => Assert.Equal(0.4, sample, 5));
        }
    }
}
