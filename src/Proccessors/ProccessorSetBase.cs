/*
 * Base for processors that are themselves a string of inner processors. Subclasses build the inner
 * processors in InitParameters and link neighbours with ChainProccessors, which puts a BufferChain
 * sized to the current sample count between them. InnerProccess throws NotSupportedException
 * unless overridden, so subclasses handle audio in Proccess.
 */
using System;
using Levfier.Proccessors.Chains;

namespace Levfier.Proccessors
{
	/// <summary>
	/// Proccessorを数珠つなぎにしてまとめて一つの機能にすることができる基底クラスです。
	/// </summary>
	public abstract class ProccessorSetBase : Proccessor
	{
		protected ProccessorSetBase()
			: base()
		{
		}

		#region オーバーライドされたメソッド/プロパティ/イベント等

		protected abstract override void InitParameters();

		#endregion

		/// <summary>
		/// 二つのProccessorをくっつける。
		/// </summary>
		/// <param name="upper">上流にくるProccessor</param>
		/// <param name="lower">下流にくるProccessor</param>
		protected void ChainProccessors(Proccessor upper, Proccessor lower)
		{
			var chain = new BufferChain(VSTParameterManager.GetInstance().SampleCount);
			upper.SetLowerChain(chain);
			chain.SetProccessor(lower);
		}

		#region 更新前Proccessorのコードの名残

		/// <summary>
		/// 音声処理を実行する。
		/// 派生クラスでオーバーライドしない場合は例外が発生する。
		/// </summary>
		/// <param name="inputBuffer">先頭のバッファを送る</param>
		/// <param name="outputBuffer">出力する</param>
		protected override void InnerProccess(double[] inputBuffer, double[] outputBuffer)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
