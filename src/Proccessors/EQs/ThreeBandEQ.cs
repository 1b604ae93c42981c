using System;
using Levfier.Proccessors.Chains;
using Levfier.Proccessors.Filters;
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.EQs
{
	/// <summary>
	/// ３バンドのEQです。
	/// </summary>
	public class ThreeBandEQ : ProccessorSetBase
	{
		private LowShelfIIR low;
		private HighShelfIIR high;
		private PeakIIR middle;
		private ProccessParameter middleFreqParam;

		public ThreeBandEQ()
			: base()
		{
		}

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

			// High is last in the low, middle, high chain, so it is attached to the current
			// downstream chain before low starts the pass.
			high.SetLowerChain(lowerChain);
			low.Proccess(input);
		}

		protected override void InnerProccess(double[] inputBuffer, double[] outputBuffer)
		{

		}
		
		protected override void InitParameters()
		{
			low = new LowShelfIIR();
			high = new HighShelfIIR();
			middle = new PeakIIR();
			// Fixes the processing order as low, then middle, then high.
			ChainProccessors(low, middle);
			ChainProccessors(middle, high);

			low.GetParameters()["Freq[Hz]"].Value = 500;
			middle.GetParameters()["Freq[Hz]"].Value = 1e3;
			high.GetParameters()["Freq[Hz]"].Value = 2e3;

			// A Q of 1/sqrt(2), about 0.707, for all three filters.
			low.GetParameters()["QFactor"].Value = 1.0 / Math.Sqrt(2);
			middle.GetParameters()["QFactor"].Value = 1.0 / Math.Sqrt(2);
			high.GetParameters()["QFactor"].Value = 1.0 / Math.Sqrt(2);

			low.GetParameters()["Gain[dB]"].Name = "Low[dB]";
			middle.GetParameters()["Gain[dB]"].Name = "Mid[dB]";
			middle.GetParameters()["QFactor"].Name = "Mid Contour";
			high.GetParameters()["Gain[dB]"].Name = "High[dB]";
			// A parameter not owned by any filter; changing it moves the middle peak and the low
			// and high corner frequencies.
			middleFreqParam = new ProccessParameter();
			middleFreqParam.Name = "Mid Freq[Hz]";
			// The default of 1000 maps to 500 and 2000, the same as the initial low and high
			// values.
			middleFreqParam.Value = 1e3;
			middleFreqParam.MaxValue = 2e3;
			middleFreqParam.MinValue = 0;
			middleFreqParam.Step = 1;
			middleFreqParam.ValueChanged += new CurrentValueChanged(MiddleFreqParam_ValueChanged);

			this.parameters.Add(low.GetParameters()["Gain[dB]"].Name, low.GetParameters()["Gain[dB]"]);
			this.parameters.Add(middle.GetParameters()["Gain[dB]"].Name, middle.GetParameters()["Gain[dB]"]);
			this.parameters.Add(high.GetParameters()["Gain[dB]"].Name, high.GetParameters()["Gain[dB]"]);
			this.parameters.Add(middleFreqParam.Name, middleFreqParam);
			this.parameters.Add(middle.GetParameters()["QFactor"].Name, middle.GetParameters()["QFactor"]);
		}

		private void MiddleFreqParam_ValueChanged(object sender)
		{
			var param = sender as ProccessParameter;
			// The middle peak sits at the value, low tracks half and high twice it; at the maximum
			// of 2000 these are 1000 and 4000, and at 0 all three stop at their 10 Hz minimum.
			middle.GetParameters()["Freq[Hz]"].Value = param.Value;
			low.GetParameters()["Freq[Hz]"].Value = param.Value / 2.0;
			high.GetParameters()["Freq[Hz]"].Value = param.Value * 2.0;
		}
	}
}
