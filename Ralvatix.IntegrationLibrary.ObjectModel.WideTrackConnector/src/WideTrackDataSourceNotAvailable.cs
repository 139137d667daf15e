/*
 * Subtype of WideTrackException that WideTrackHistorySyncReader catches by type: it records the
 * failure time, answers the next fifteen seconds of reads with empty results, then rethrows.
 */
using System;

namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector
{
	[Serializable]
	public class WideTrackDataSourceNotAvailable: WideTrackException
	{
		public WideTrackDataSourceNotAvailable() { }
		public WideTrackDataSourceNotAvailable(string message) : base(message) { }
		public WideTrackDataSourceNotAvailable(string message, Exception innerException) : base(message,innerException) { }
		protected WideTrackDataSourceNotAvailable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}
}
