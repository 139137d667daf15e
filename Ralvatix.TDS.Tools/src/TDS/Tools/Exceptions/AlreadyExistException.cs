/*
 * Exception signalling that an item already exists, optionally with a message.
 */
using System;

namespace Ralvatix.TDS.Tools.Exceptions
{
	[Serializable]
	public class AlreadyExistException: Exception
	{
		public AlreadyExistException()
		{
		}

		public AlreadyExistException(string sMsg)
			: base(sMsg)
		{
		}
	}
}
