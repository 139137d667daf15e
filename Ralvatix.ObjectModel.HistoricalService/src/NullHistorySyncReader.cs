/*
 * A history reader that holds no data: each read returns an empty array, it never reports itself
 * disposed, and disposing it does nothing.
 */
using System;

namespace Ralvatix.ObjectModel.HistoricalService
{
	class NullHistorySyncReader : Ralvatix.ObjectModel.HistoricalServiceInterfaces.IHistorySyncReader
	{
		public bool IsDisposed
		{
			get { return false; }
		}
		public void ReadRaw(DateTime startTime, DateTime endTime, bool isReturnBounds, out Ralvatix.Tools.AttributeValue[] attributes)
		{
			attributes = new Ralvatix.Tools.AttributeValue[0];
		}
		public void Dispose()
		{
		}
	}
}
