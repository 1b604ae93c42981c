using Jacobi.Vst.Core;
using Jacobi.Vst.Framework;
using Levfier.Proccessors;

namespace Levfier
{
	class PluginAudioProcessor : IVstPluginAudioProcessor
	{
		private FxPluginRoot _plugin;

		public PluginAudioProcessor(FxPluginRoot plugin)
		{
			this._plugin = plugin;
		}

		public int InputCount
		{
			get { return ChannelCount; }
		}

		public int OutputCount
		{
			get { return ChannelCount; }
		}

		/// <summary>
		/// The processors listen to VSTParameterManager for the host's sample rate and block size.
		/// </summary>
		public float SampleRate
		{
			get { return (float)VSTParameterManager.GetInstance().SampleRate; }
			set { VSTParameterManager.GetInstance().SampleRate = value; }
		}

		public int BlockSize
		{
			get { return VSTParameterManager.GetInstance().SampleCount; }
			set { VSTParameterManager.GetInstance().SampleCount = value; }
		}

		public void Process(VstAudioBuffer[] inChannels, VstAudioBuffer[] outChannels)
		{
			Amplifier amp = this._plugin.Amp;
			if (null == amp)
			{
				// The first block makes the amplifier on the host's buffers.
				amp = new Amplifier();
				amp.InitInputStream(inChannels);
				amp.InitOutputStream(outChannels);
				this._plugin.Amp = amp;
			}

			amp.CopyFromInput(inChannels);
			amp.Proccess();
			amp.CopyToOutput(outChannels);
		}

		/// <summary>
		/// Stereo in and out: the editor shows Input0, Input1, Output0 and Output1.
		/// </summary>
		static readonly int ChannelCount = 2;
	}
}
