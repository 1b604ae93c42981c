/*
 * Chain at either end of the audio stream that converts between the host's float VstAudioBuffer
 * and the double buffers the processors use. An input end only holds data copied in with CopyFrom.
 * An output end registers itself as its own processor, so FlowSounds calls its Proccess, which
 * clamps samples to [-1, 1], stores them and reports the peak magnitude. The buffer is replaced
 * whenever the shared parameter manager reports a new sample count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jacobi.Vst.Core;
using Levfier.Proccessors.Exceptions;
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.Chains
{
	[Serializable]
	public class BoundChain : Chain, IProccessable
	{
		static readonly double MaxValue = 1.0;
		static readonly double MinValue = -1.0;

		/// <summary>
		/// 処理したデータの最大振幅を通知します。
		/// </summary>
		public event ValueChanged OutputVolumeChanged;

		/// <summary>
		/// 後端か先端のバッファを作成します。
		/// </summary>
		/// <param name="input">ストリームの先端にある場合はtrue</param>
		public BoundChain(int sampleCount, bool input)
		{
			this.buffer = new double[sampleCount];
			if (!input)
			{
				// At the output end the chain lists itself as its processor, so FlowSounds hands
				// Proccess this chain's own buffer and the clamping runs in place.
				SetProccessor(this);
			}

			VSTParameterManager.GetInstance().SampleCountChanged += new ValueChanged(ChangeSampleCount);
		}

		/// <summary>
		/// VstAudioBuffer型のデータをdouble型のバッファにコピーします。
		/// </summary>
		public void CopyFrom(VstAudioBuffer sourceBuffer)
		{
			// Only as many samples as both buffers hold are copied. If the host block is longer,
			// its tail is dropped; if it is shorter, the rest of the buffer keeps its old data.
			int count = System.Math.Min(this.buffer.Length, sourceBuffer.SampleCount);
			for (int i = 0; i < count; i++)
			{
				this.buffer[i] = sourceBuffer[i];
			}
		}

		/// <summary>
		/// double型のバッファのデータをVstAudioBuffer型のバッファにコピーします。
		/// </summary>
		/// <param name="targetBuffer"></param>
		public void CopyTo(VstAudioBuffer targetBuffer)
		{
			int count = System.Math.Min(this.buffer.Length, targetBuffer.SampleCount);
			for (int i = 0; i < count; i++)
			{
				targetBuffer[i] = (float)(this.buffer[i]);
			}
		}

		/// <summary>
		/// 音声処理を実行して下流側に流し込みます。
		/// </summary>
		public void Proccess(double[] input)
		{
			double maxValue = 0;
			for (int i = 0; i < input.Length; i++)
			{
				double value = input[i];
				double magnitude = System.Math.Abs(value);
				// The magnitude is taken before clamping, so the reported peak can exceed 1.0. For
				// example, -1.7 is stored as -1.0 but reported as 1.7.
				if (value > MaxValue)
				{
					value = MaxValue;
				}
				else if (value < MinValue)
				{
					value = MinValue;
				}

				if (maxValue < magnitude)
				{
					maxValue = magnitude;
				}

				this.buffer[i] = value;
			}

			if (this.OutputVolumeChanged != null)
			{
				this.OutputVolumeChanged(maxValue);
			}
		}

		#region IProccessable メンバ

		public System.Collections.Generic.IDictionary<string, ProccessParameter> GetParameters()
		{
			return new Dictionary<string, ProccessParameter>();
		}

		#endregion

		#region IChainable メンバ
		/// <summary>
		/// 通常は使用しません。使用すると、NotSupportedException例外が発生します。
		/// </summary>
		/// <param name="stream"></param>
		public void SetLowerChain(IChainable stream)
		{
			throw new NotSupportedException();
		}

		public void RemoveLowerChain()
		{
			throw new NotSupportedException();
		}

		#endregion

		private void ChangeSampleCount(double value)
		{
			// The array is replaced rather than resized, so held samples are lost and any array
			// obtained earlier from GetBuffer is no longer this chain's buffer.
			this.buffer = new double[(int)value];
		}

		public void NotifyConnect(IChainable chain)
		{
		}

		public void NotifyDisconnect(IChainable chain)
		{
		}
	}
}
