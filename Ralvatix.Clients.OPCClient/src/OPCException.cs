using System;
using System.Runtime.Serialization;

namespace Ralvatix.Clients.OPCClient
{
	/// <summary>
	/// The exception that is thrown when a OPC server failure occurs.
	/// </summary>
	[Serializable]
	public sealed class OPCException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the OPCException class.
		/// </summary>
		public OPCException() : base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the OPCException class.
		/// </summary>
		public OPCException(string message) : base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the OPCException class.
		/// </summary>
		public OPCException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Needed for [Serializable] so the exception can be rebuilt after serialization; private
		/// because the class is sealed.
		/// </summary>
		private OPCException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
