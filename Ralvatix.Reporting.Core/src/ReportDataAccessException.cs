using System;
using System.Runtime.Serialization;

namespace Ralvatix.Reporting.Core
{
	/// <summary>
	/// A report data source could not read its data (its object or data group is gone, or the
	/// source failed).
	/// </summary>
	[Serializable]
	public class ReportDataAccessException : ReportingException
	{
		public ReportDataAccessException(string message)
			: base(message)
		{
		}

		public ReportDataAccessException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected ReportDataAccessException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
