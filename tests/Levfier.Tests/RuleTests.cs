/*
 * Checks rules that all processors share: the host-wide sample rate and block size held by the
 * VSTParameterManager singleton, the decibel conversions of ProccessParameter, and the FFT and
 * IFFT of CommonMath. The first test changes that shared manager, so it restores it with Rig.Host
 * in finally. This matters because tests run one at a time and later ones read the same values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Levfier.Proccessors;
using Levfier.Proccessors.Chains;
using Levfier.Proccessors.Parameters;
using Xunit;

namespace Levfier.Tests
{
    public class RuleTests
    {
        [Fact]
        public void HostValuesRaiseEventsOnlyOnChangeAndResizeTheChains()
        {
            Rig.Host();
            VSTParameterManager manager = VSTParameterManager.GetInstance();
            List<double> rates = new List<double>();
            List<double> counts = new List<double>();
            ValueChanged rateChanged = value => rates.Add(value);
            ValueChanged countChanged = value => counts.Add(value);
            manager.SampleRateChanged += rateChanged;
            manager.SampleCountChanged += countChanged;
            // Both chains are sized from the current count, and the test expects them to follow
            // later count changes on their own.
            BufferChain buffer = new BufferChain(manager.SampleCount);
            BoundChain bound = new BoundChain(manager.SampleCount, false);
            try
            {
                // Setting the values Rig.Host already set must raise no events.
                manager.SampleRate = Rig.SampleRate;
                manager.SampleCount = Rig.SampleCount;
                Assert.Empty(rates);
                Assert.Empty(counts);

                manager.SampleRate = 48000;
                manager.SampleCount = 256;
                Assert.Equal(new double[] { 48000 }, rates);
                Assert.Equal(new double[] { 256 }, counts);
                // Neither chain is resized directly, so the new length of 256 must come from the
                // count change alone.
                Assert.Equal(256, buffer.GetBuffer().Length);
                Assert.Equal(256, bound.GetBuffer().Length);
            }
            finally
            {
                // The handlers are removed before Host restores the values, so the restore does
                // not add to these lists.
                manager.SampleRateChanged -= rateChanged;
                manager.SampleCountChanged -= countChanged;
                Rig.Host();
            }
        }

        [Fact]
        public void DecibelsConvertToAmplitudesAndBack()
        {
            // 10^(20/20) = 10 and 10^(-6/20) ≈ 0.5012. Going the other way, 20·log10(0.5) ≈
            // -6.0206.
            Assert.Equal(10, ProccessParameter.ConvertDBToValue(20), 10);
            Assert.Equal(0.5012, ProccessParameter.ConvertDBToValue(-6), 4);
            Assert.Equal(-6.0206, ProccessParameter.ConvertValueToDB(0.5), 4);
            Assert.Equal(-12.5, ProccessParameter.ConvertValueToDB(ProccessParameter.ConvertDBToValue(-12.5)), 10);
        }

        [Fact]
        public void FftFindsTheToneAndIfftGivesTheSignalBack()
        {
            int bitSize = 4;
            int size = 1 << bitSize;
            // Three whole cosine cycles over 16 samples put size/2 = 8 in bins 3 and 13 (its
            // mirror), with zero everywhere else and no imaginary part.
            double[] tone = Enumerable.Range(0, size).Select(n => Math.Cos(2 * Math.PI * 3 * n / size)).ToArray();
            // The added ramp makes the signal non-periodic, so the round trip uses every bin.
            double[] signal = tone.Select((value, n) => value + 0.25 * n).ToArray();
            double[] zeros = new double[size];
            double[] re, im;

            CommonMath.FFT(tone, zeros, out re, out im, bitSize);
            for (int k = 0; k < size; k++)
            {
                Assert.Equal((k == 3 || k == size - 3) ? size / 2 : 0, re[k], 8);
                Assert.Equal(0, im[k], 8);
            }

            double[] spectrumRe, spectrumIm, backRe, backIm;
            CommonMath.FFT(signal, zeros, out spectrumRe, out spectrumIm, bitSize);
            // The IFFT must undo the FFT exactly, giving the signal back in the real part and
            // zeros in the imaginary part.
            CommonMath.IFFT(spectrumRe, spectrumIm, out backRe, out backIm, bitSize);
            for (int n = 0; n < size; n++)
            {
                Assert.Equal(signal[n], backRe[n], 8);
                Assert.Equal(0, backIm[n], 8);
            }
        }
    }
}
