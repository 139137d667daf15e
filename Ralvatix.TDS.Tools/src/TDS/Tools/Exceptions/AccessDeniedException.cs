/*
 * Exception for insufficient database user rights. Message always puts a fixed Russian explanation
 * before the base message.
 */
using System;
using System.Runtime.Serialization;

namespace Ralvatix.TDS.Tools.Exceptions
{
	[Serializable]
	public sealed class AccessDeniedException : Exception
	{
		public AccessDeniedException()
		{
		}

		public AccessDeniedException(string message) : base(message)
		{
		}

		public AccessDeniedException(string message, Exception innerException) : base(message, innerException)
		{
		}

		private AccessDeniedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Applies to every constructor, including deserialized instances.
		/// </summary>
		public override string Message
		{
			get { return "Не хватает прав пользователя для работы с БД. " + base.Message; }
		}
	}
}
