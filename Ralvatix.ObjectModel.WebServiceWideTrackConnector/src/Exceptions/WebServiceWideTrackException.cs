using System;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.Exceptions
{
	/// <summary>
	/// Исключение, которе возникает при работе с Webсервисом
	/// </summary>
	[Serializable]
	public class WebServiceWideTrackException : Exception
	{
		/// <summary>
		/// Конструктор по умолчанию
		/// </summary>
		public WebServiceWideTrackException()
		{
		}

		/// <summary>
		/// Конструктор с сообщением исключения
		/// </summary>
		/// <param name="message">Сообщение</param>
		public WebServiceWideTrackException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Конструктор с сообщением исключения и его причиной
		/// </summary>
		/// <param name="message">Сообщение</param>
		/// <param name="innerException">Причина</param>
		public WebServiceWideTrackException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Конструктор для механизма сериализации исключений
		/// </summary>
		/// <param name="info">Информация для сериализации</param>
		/// <param name="context">Контекст сериализации</param>
		protected WebServiceWideTrackException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
