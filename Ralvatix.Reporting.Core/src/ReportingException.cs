/*
 * Signals failures of the reporting subsystem; each constructor only passes its message, inner
 * exception or serialized state on to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Ralvatix.Reporting.Core
{
	/// <summary>
	/// Ошибка подсистемы отчетов.
	/// </summary>
	[Serializable]
	public class ReportingException : Exception
	{
		public ReportingException()
		{
		}

		public ReportingException(string message)
			: base(message)
		{
		}

		public ReportingException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Runtime serialization calls this when it rebuilds the exception.
		/// </summary>
		protected ReportingException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
