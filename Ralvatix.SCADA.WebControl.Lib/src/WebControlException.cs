/*
 * Defines an exception for failures in the web chain that carries a message, an optional inner
 * exception, and can be rebuilt from serialized data.
 */
namespace Ralvatix.SCADA.WebControl.Lib
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Ошибка веб-цепочки (сайт, сервер приложений, процесс сессии).
	/// </summary>
	[Serializable]
	public class WebControlException : Exception
	{
		public WebControlException(string message)
			: base(message)
		{
		}

		public WebControlException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Used when the exception is deserialized.
		/// </summary>
		protected WebControlException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
