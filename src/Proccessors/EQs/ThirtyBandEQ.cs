/*
 * Thirty-band graphic EQ with one PeakIIR per entry of a fixed table from 25 Hz to 20 kHz, each at
 * Q 3.0, linked in table order through base-class buffers. Only the gains are exposed, keyed by
 * frequency labels. When bypassed, Proccess copies to the downstream chain; otherwise it feeds the
 * first band after attaching the last band downstream.
 */
using Levfier.Proccessors.Filters;
using Levfier.Proccessors.Parameters;
using Levfier.Proccessors.Chains;

namespace Levfier.Proccessors.EQs
{
	/// <summary>
	/// 30バンドのEQです。
	/// </summary>
	public class ThirtyBandEQ : ProccessorSetBase
	{
		private PeakIIR[] peaks;
		static readonly double DefaultQFuctor = 3.0;
		static readonly double[] Freqencies = new double[] {
			25.0, 
			31.0,
			39.0,
			50.0,
			62.0,
			79.0,
			100.0,
			125.0,
			158.0,
			200.0,
			251.0,
			317.0, 
			400.0, 
			503.0, 
			634.0, 
			800.0, 
			1000.0, 
			1200.0, 
			1500.0, 
			2000.0, 
			2500.0, 
			3200.0, 
			4000.0, 
			5000.0, 
			6000.0, 
			8000.0, 
			10000.0, 
			12000.0, 
			16000.0, 
			20000.0
		};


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

			peaks[Freqencies.Length - 1].SetLowerChain(lowerChain);
			peaks[0].Proccess(input);
		}

		protected override void InnerProccess(double[] inputBuffer, double[] outputBuffer)
		{

		}
		
		protected override void InitParameters()
		{
			//peak初期化
			peaks = new PeakIIR[Freqencies.Length];
			for (int i = 0; i < Freqencies.Length; i++)
			{
				peaks[i] = new PeakIIR();
				peaks[i].GetParameters()["Freq[Hz]"].MaxValue = 20000;
				peaks[i].GetParameters()["Freq[Hz]"].Value = Freqencies[i];
				peaks[i].GetParameters()["QFactor"].Value = DefaultQFuctor;

				if (Freqencies[i] < 1000.0)
				{
					peaks[i].GetParameters()["Gain[dB]"].Name = Freqencies[i].ToString("F0");
				}
				else
				{
					peaks[i].GetParameters()["Gain[dB]"].Name = (Freqencies[i] / 1000).ToString("F1") + "k";
				}

				// Labels come out like 25, 634, 1.2k, 1.5k and 20.0k. Dictionary.Add throws if two
				// bands format to the same text, so any new table entry needs a distinct label.
				this.parameters.Add(peaks[i].GetParameters()["Gain[dB]"].Name, peaks[i].GetParameters()["Gain[dB]"]);
			}

			for (int i = 0; i < Freqencies.Length - 1; i++)
			{
				ChainProccessors(peaks[i], peaks[i + 1]);
			}
		}
	}
}
