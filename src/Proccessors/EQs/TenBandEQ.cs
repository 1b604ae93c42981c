/*
 * Ten-band graphic EQ made of PeakIIR filters an octave apart, from 31.25 Hz to 16 kHz, linked in
 * order through base-class buffers. Only each band's gain is exposed, keyed by a label made from
 * its frequency. When bypassed, Proccess copies the input straight downstream; otherwise it
 * attaches the last band to the downstream chain and feeds the first band.
 */
using System;
using Levfier.Proccessors.Filters;
using Levfier.Proccessors.Parameters;
using Levfier.Proccessors.Chains;

namespace Levfier.Proccessors.EQs
{
	/// <summary>
	/// 10バンドのEQです。
	/// </summary>
	public class TenBandEQ : ProccessorSetBase
	{
		private PeakIIR[] peaks;
		static readonly int BandNum = 10;
		static readonly double MinFreq = 31.25;
		static readonly double DefaultQFuctor = 2.0;

		public override void Proccess(double[] input)
		{
			if (null == this.lowerChain)
			{
				return;
			}

			// バイパス処理
			if (this.bypass)
			{
				this.ProccessBypass(input, this.lowerChain.GetBuffer());
				this.lowerChain.FlowSounds();
				return;
			}

			peaks[BandNum - 1].SetLowerChain(lowerChain);
			peaks[0].Proccess(input);
		}

		protected override void InnerProccess(double[] inputBuffer, double[] outputBuffer)
		{

		}

		protected override void InitParameters()
		{
			//peak初期化
			peaks = new PeakIIR[BandNum];
			for (int i = 0; i < BandNum; i++)
			{
				double freq = MinFreq * Math.Pow(2, i);
				peaks[i] = new PeakIIR();
				peaks[i].GetParameters()["Freq[Hz]"].MaxValue = 20000;
				peaks[i].GetParameters()["Freq[Hz]"].Value = freq;
				peaks[i].GetParameters()["QFactor"].Value = DefaultQFuctor;

				if (freq < 1000.0)
				{
					// Labels read like 125 or 250 below 1 kHz and 1.0k up to 16.0k above it.
					// Dictionary.Add throws on a duplicate key, so the labels must stay distinct.
					peaks[i].GetParameters()["Gain[dB]"].Name = freq.ToString("F0");
				}
				else
				{
					peaks[i].GetParameters()["Gain[dB]"].Name = (freq / 1000).ToString("F1") + "k";
				}

				
				this.parameters.Add(peaks[i].GetParameters()["Gain[dB]"].Name, peaks[i].GetParameters()["Gain[dB]"]);
			}

			for (int i = 0; i < BandNum - 1; i++)
			{
				ChainProccessors(peaks[i], peaks[i + 1]);
			}
		}
	}
}
