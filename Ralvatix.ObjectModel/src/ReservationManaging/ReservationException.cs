using System;
using System.Runtime.Serialization;

namespace Ralvatix.ObjectModel.ReservationManaging
{
	/// <summary>
	/// Исключительная ситуация резервирования: сервер не может стать ни мастером, ни резервом.
	/// </summary>
	[Serializable()]
	public class ReservationException : ObjectModelException
	{
		public ReservationException()
		{ }

		public ReservationException(string message)
			: base(message)
		{ }

		public ReservationException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		protected ReservationException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }
	}
}
