/*
 * Sealed DbException subtype for failed database queries, with the usual constructors and a
 * private serialization constructor.
 */
using System;
using System.Data.Common;

namespace DataBase.Tools.Exceptions
{
	[Serializable]
	public sealed class DBQueryException : DbException
	{
		public DBQueryException()
		{}

		public DBQueryException(string message)
				: base(message)
		{}

		public DBQueryException(string message, Exception innerException)
				: base(message, innerException)
		{}

		/// <summary>
		/// Used by the runtime to rebuild a deserialized instance.
		/// </summary>
		private DBQueryException(System.Runtime.Serialization.SerializationInfo info,
		System.Runtime.Serialization.StreamingContext context)
				:
						base(info, context)
		{}
	}
}
