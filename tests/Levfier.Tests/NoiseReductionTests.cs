/*
 * Runs tones through the spectral noise-reduction processors and the spectrum analyzer on a
 * one-channel Rig, then checks the peak of the settled last blocks against expected amplitudes.
 * Each test calls Rig.Host first, so the shared sample rate and block size are set before any
 * processor is made. It then chains one processor between input and output channel 0. Later
 * assertions replay the same rig, so they rely on state kept from earlier plays, such as a gate
 * left open or a learned noise level.
 */
using System;
using System.Linq;
using Levfier.Proccessors;
using Levfier.Proccessors.Measuring;
using Levfier.Proccessors.NoiseReduction;
using Xunit;

namespace Levfier.Tests
{
    public class NoiseReductionTests
    {
        // A tone at 0.5 is far above a level of +10 dB in every frame; one at 0.001 is far below.
        private static readonly Func<int, double> Loud = Rig.Tone(1000, 0.5);
        private static readonly Func<int, double> Quiet = Rig.Tone(1000, 0.001);

        [Fact]
        public void SpectralSubtractionRemovesWhatLiesUnderItsLevel()
        {
            Rig.Host();
            SpectralSubtraction flat = new SpectralSubtraction();
            Rig rig = new Rig().Chain(0, flat);

            // At the lowest level the frames overlap back into the input.
            Assert.Equal(0.001, Rig.Peak(rig.Play(Quiet, 8)), 4);

            // With Effect at 10, the loud tone passes at about 0.5 (checked to one decimal place),
            // while the quiet tone must fall to zero within six places.
            flat.GetParameters()["Effect"].Value = 10;
            Assert.Equal(0.5, Rig.Peak(rig.Play(Loud, 8)), 1);
            Assert.Equal(0, Rig.Peak(rig.Play(Quiet, 8)), 6);
        }

        [Fact]
        public void SlantSpectralSubtractionKeepsItsLevelsWhenItsFramesChange()
        {
            Rig.Host();
            SlantSpectralSubtraction slant = new SlantSpectralSubtraction();
            slant.GetParameters()["Effect Low"].Value = 10;
            slant.GetParameters()["Effect High"].Value = 10;
            Rig rig = new Rig().Chain(0, slant);
            Assert.Equal(0, Rig.Peak(rig.Play(Quiet, 8)), 6);

            // This changes the frame layout after both effect levels were set, so the assertions
            // after it check that those levels carry over to the new frames.
            slant.GetParameters()["Accuracy[Hz]"].Value = 50;

            Assert.Equal(0, Rig.Peak(rig.Play(Quiet, 8)), 6);
            Assert.Equal(0.5, Rig.Peak(rig.Play(Loud, 8)), 1);
        }

        [Fact]
        public void SpectralGateOpensAboveOneThresholdAndClosesBelowTheOther()
        {
            Rig.Host();
            SpectralGate gate = new SpectralGate();
            gate.GetParameters()["Open Threshold"].Value = 10;
            gate.GetParameters()["Close Threshold"].Value = -60;
            Rig rig = new Rig().Chain(0, gate);

            // The gate starts closed, and 0.001 never reaches the open threshold of 10, so the
            // quiet tone is silenced.
            Assert.Equal(0, Rig.Peak(rig.Play(Quiet, 8)), 6);
            Assert.Equal(0.5, Rig.Peak(rig.Play(Loud, 8)), 1);
            // Once open, the tone's bins stay open until it falls under the close threshold.
            Assert.Equal(0.001, Rig.Peak(rig.Play(Quiet, 8)), 4);
            // With the close threshold raised to equal the open one, the quiet tone now lies under
            // it and the open bins shut again.
            gate.GetParameters()["Close Threshold"].Value = 10;
            Assert.Equal(0, Rig.Peak(rig.Play(Quiet, 8)), 6);
        }

        [Fact]
        public void LearningSpectralSubtractionRemovesTheNoiseItLearned()
        {
            Rig.Host();
            LearningSpectralSubtraction learning = new LearningSpectralSubtraction();
            Rig rig = new Rig().Chain(0, learning);
            Func<int, double> noise = Rig.Tone(1000, 0.01);

            // While learning, the noise is expected to pass unchanged, to three places.
            learning.GetParameters()["Learning Mode"].Value = 1;
            Assert.Equal(0.01, Rig.Peak(rig.Play(noise, 8)), 3);
            learning.GetParameters()["Learning Mode"].Value = 0;
            // Switching maxhold on and off after learning keeps the learned level.
            learning.GetParameters()["Maxhold Mode"].Value = 1;
            learning.GetParameters()["Maxhold Mode"].Value = 0;

            // The learned 0.01 tone must now come out no louder than 0.002, while a louder 5000 Hz
            // tone still passes at about 0.5.
            Assert.InRange(Rig.Peak(rig.Play(noise, 8)), 0, 0.002);
            Assert.Equal(0.5, Rig.Peak(rig.Play(Rig.Tone(5000, 0.5), 8)), 1);
        }

        [Fact]
        public void SpectrumAnalyzerPeaksAtTheTonesFrequencyAndPassesTheSound()
        {
            Rig.Host();
            SpectrumAnalyzer analyzer = new SpectrumAnalyzer();
            int updates = 0;
            analyzer.UpdateNotify += () => updates++;
            Rig rig = new Rig().Chain(0, analyzer);

            // Over 60 blocks of 512 samples (30720 samples), the analyzer is expected to raise
            // UpdateNotify exactly once.
            float[] output = rig.Play(Loud, 60);

            Assert.Equal(1, updates);
            // Only the lower half of the power spectrum is searched, since the upper half mirrors
            // it.
            double[] half = analyzer.PowerSpectrum.Take(analyzer.PowerSpectrum.Length / 2).ToArray();
            int peak = Array.IndexOf(half, half.Max());
            // The bin index times FreqAccuracy gives Hz, and the peak must fall within one bin of
            // 1000 Hz.
            Assert.InRange(peak * analyzer.FreqAccuracy, 1000 - analyzer.FreqAccuracy, 1000 + analyzer.FreqAccuracy);
            // The analyzer only measures, so its output must equal the input sample by sample,
            // cast to float as Rig casts it.
            Assert.Equal(Enumerable.Range(0, output.Length).Select(n => (float)Loud(n)), output);
        }
    }
}
