/*
 * Declares a serializable exception that adds no state of its own and passes its message, inner
 * exception and serialization data to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Ralvatix.Tools.HistoryDataStorage
{
	[Serializable]
	public class HistoryDataTrendException : Exception
	{
		public HistoryDataTrendException()
		{
		}

		public HistoryDataTrendException(string message) : base(message)
		{
		}

		public HistoryDataTrendException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Restores the exception from serialized data through the base Exception constructor.
		/// </summary>
		protected HistoryDataTrendException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
