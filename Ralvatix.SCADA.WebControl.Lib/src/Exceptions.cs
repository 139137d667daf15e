namespace Ralvatix.SCADA.WebControl.Lib
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Пользователь не прошел проверку прав; сайт завершает его сеанс.
	/// </summary>
	[Serializable]
	public class SecurityException : WebControlException
	{
		public SecurityException(string message)
			: base(message)
		{
		}

		public SecurityException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected SecurityException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// Сеанс пользователя на сервере истек; сайт завершает его сеанс с этим сообщением.
	/// </summary>
	[Serializable]
	public class WebControlSessionExpiredException : WebControlException
	{
		public WebControlSessionExpiredException(string message)
			: base(message)
		{
		}

		public WebControlSessionExpiredException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected WebControlSessionExpiredException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// Действие над видом запрещено пользователю; сайт показывает сообщение.
	/// </summary>
	[Serializable]
	public class AccessDeniedException : WebControlException
	{
		public AccessDeniedException(string message)
			: base(message)
		{
		}

		public AccessDeniedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected AccessDeniedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
