/*
 * Measures filters and EQs by playing steady tones through a rig and dividing the output peak by
 * the 0.1 input amplitude. Each processor is made by name through reflection. Filter rows check
 * that the passband gain rounds to the expected value and the other frequency stays below a limit;
 * EQ tests raise one band after a first measurement.
 */
using System;
using Levfier.Proccessors;
using Xunit;

namespace Levfier.Tests
{
    public class FilterTests
    {
        private static readonly double Amplitude = 0.1;

        private static Proccessor Create(string name)
        {
            // Passing true to GetType makes a misspelled name throw instead of returning null.
            return (Proccessor)typeof(Proccessor).Assembly.GetType("Levfier.Proccessors." + name, true).GetConstructor(Type.EmptyTypes).Invoke(null);
        }

        /// <summary>
        /// The gain of a steady tone through the rig.
        /// </summary>
        private static double Gain(Rig rig, double frequency)
        {
            return Rig.Peak(rig.Play(Rig.Tone(frequency, Amplitude), 12)) / Amplitude;
        }

        [Theory]
        [InlineData("Filters.LowPassFIR", "Tap Num", 199, 100, 1.0, 8000, 0.01)]
        [InlineData("Filters.HighPassFIR", "Tap Num", 199, 8000, 1.0, 100, 0.05)]
        [InlineData("Filters.LowPassIIR", "QFactor", 0.8, 100, 1.0, 8000, 0.02)]
        [InlineData("Filters.HighPassIIR", "QFactor", 0.8, 8000, 1.0, 100, 0.02)]
        [InlineData("Filters.BandPassIIR", "QFactor", 0.8, 1000, 1.0, 10000, 0.15)]
        [InlineData("Filters.BandStopIIR", "QFactor", 0.8, 10000, 1.0, 1000, 0.01)]
        [InlineData("Filters.LowShelfIIR", "Gain[dB]", 12, 50, 3.98, 10000, 1.01)]
        [InlineData("Filters.HighShelfIIR", "Gain[dB]", 12, 15000, 3.98, 100, 1.01)]
        [InlineData("Filters.PeakIIR", "Gain[dB]", 12, 1000, 3.98, 50, 1.05)]
        public void FiltersPassTheirBandAndCutOrLeaveTheRest(string name, string parameter, double value, double band, double bandGain, double other, double otherMaxGain)
        {
            // Made at another rate, the filter follows the host's rate once it is set.
            VSTParameterManager.GetInstance().SampleRate = Rig.SampleRate / 10;
            Proccessor filter = Create(name);
            filter.GetParameters()[parameter].Value = value;
            Rig.Host();
            Rig rig = new Rig().Chain(0, filter);

            // With precision 1 both values are rounded to one decimal, so 3.98 stands for 4.0
            // (10^(12/20) for 12 dB) and the measured gain must round to 4.0 as well.
            Assert.Equal(bandGain, Gain(rig, band), 1);
            Assert.InRange(Gain(rig, other), 0, otherMaxGain);
        }

        [Theory]
        [InlineData("EQs.ThreeBandEQ", "Low[dB]", 12, 100, 8000)]
        [InlineData("EQs.TenBandEQ", "125", 12, 125, 4000)]
        [InlineData("EQs.ThirtyBandEQ", "1.0k", 12, 1000, 8000)]
        [InlineData("EQs.Fender3BandEQ", "Low", 10, 50, 8000)]
        public void EqBandGainMovesThatBand(string name, string band, double value, double inBand, double outOfBand)
        {
            Rig.Host();
            Proccessor eq = Create(name);
            Rig rig = new Rig().Chain(0, eq);
            // Gains are measured before the band changes and compared as ratios, so only the
            // band's change counts: 12 dB is about 3.98 times.
            double inBandBefore = Gain(rig, inBand);
            double outOfBandBefore = Gain(rig, outOfBand);

            eq.GetParameters()[band].Value = value;

            // The same rig keeps running, so the parameter change reaches the processor already in
            // the chain.
            Assert.InRange(Gain(rig, inBand) / inBandBefore, 3.0, 100.0);
            Assert.InRange(Gain(rig, outOfBand) / outOfBandBefore, 0.9, 1.1);
        }

        [Fact]
        public void ThreeBandEqMidBandFollowsItsFrequency()
        {
            Rig.Host();
            Proccessor eq = Create("EQs.ThreeBandEQ");
            eq.GetParameters()["Mid[dB]"].Value = 12;
            eq.GetParameters()["Mid Freq[Hz]"].Value = 300;
            Rig rig = new Rig().Chain(0, eq);

            // 12 dB at the moved mid frequency must round to 4.0, like the shelf rows above.
            Assert.Equal(3.98, Gain(rig, 300), 1);
        }
    }
}
