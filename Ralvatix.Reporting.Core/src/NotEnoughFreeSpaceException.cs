using System;
using System.Runtime.Serialization;

namespace Ralvatix.Reporting.Core
{
	/// <summary>
	/// The disk has less free space than the configured limit.
	/// </summary>
	[Serializable]
	public class NotEnoughFreeSpaceException : ReportingException
	{
		public NotEnoughFreeSpaceException()
		{
		}

		public NotEnoughFreeSpaceException(string message)
			: base(message)
		{
		}

		protected NotEnoughFreeSpaceException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
