/*
 * Base exception type with the standard constructors, including the protected serialization
 * constructor that WideTrackDataSourceNotAvailable chains to.
 */
using System;

namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector
{
	[Serializable]
	public class WideTrackException : Exception
	{
		public WideTrackException() { }
		public WideTrackException(string message) : base(message) { }
		public WideTrackException(string message, Exception innerException) : base(message, innerException) { }
		protected WideTrackException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}
}
