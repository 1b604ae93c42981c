/*
 * Passes one shared double buffer through a list of processors in order. Upstream code fills the
 * array from GetBuffer and then calls FlowSounds, which runs each registered processor on it.
 * Adding, removing and flowing take the same lock, so the list cannot change in the middle of a
 * flow.
 */
using System;
using System.Collections.Generic;
using Levfier.Proccessors.Exceptions;
using Jacobi.Vst.Core;

namespace Levfier.Proccessors.Chains
{
	/// <summary>
	/// 音声処理関数をチェーンで繋ぎます。
	/// </summary>
	[Serializable]
	public class Chain : IChainable
	{
		private System.Object lockObject;

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public Chain()
		{
			proccessors = new List<IProccessable>();
			lockObject = new System.Object();
		}

		/// <summary>
		/// 音声処理を実行して下流側に流し込みます。
		/// </summary>
		public void FlowSounds()
		{
			lock (lockObject)
			{
				foreach (var proccessor in proccessors)
				{
					proccessor.Proccess(buffer);
				}
			}
		}

		/// <summary>
		/// 音声処理したデータを取得します。
		/// </summary>
		/// <returns>音声処理したデータ</returns>
		public double[] GetBuffer()
		{
			return this.buffer;
		}

		/// <summary>
		/// 音声処理を設定します。
		/// </summary>
		/// <param name="proccessor">設定する音声処理</param>
		public void SetProccessor(IProccessable proccessor)
		{
			lock (lockObject)
			{
				proccessors.Add(proccessor);
				proccessor.NotifyConnect(this);
			}
		}

		/// <summary>
		/// 音声処理を削除します。
		/// </summary>
		/// <param name="proccessor">取り除く音声処理</param>
		/// <returns>成功したらtrue</returns>
		public bool RemoveProccessor(IProccessable proccessor)
		{
			lock (lockObject)
			{
				// NotifyDisconnect is called even when the processor was never added; the return
				// value only reports whether it was found in the list.
				proccessor.NotifyDisconnect(this);
				return proccessors.Remove(proccessor);
			}
		}

		/// <summary>音声処理</summary>
		protected double[] buffer;

		/// <summary>音声処理リスト</summary>
		/// <remarks>処理が格納されたListです。フローを制御するには、このリストの順序を変更してください。</remarks>
		private IList<IProccessable> proccessors;
	}
}
