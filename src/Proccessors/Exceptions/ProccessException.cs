using System;
using Levfier.Exceptions;

namespace Levfier.Proccessors.Exceptions
{
	/// <summary>
	/// 音声処理用の例外クラスです。
	/// </summary>
	public class ProccessException : CustomException
	{
		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="message">例外のメッセージです</param>
		/// <param name="innerException">内部例外</param>
		public ProccessException(string message, Exception innerException)
			: base(message, innerException)
		{ }
	}
}
