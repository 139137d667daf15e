/*
 * Contract through which TrendPenReader drives a pen reader: it creates an async or sync
 * implementation from the owner's ITrendQueryState.IsAsync, calls Open, then forwards ReadRaw,
 * IsOpen and Dispose.
 */
using System;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.TrendData.TrendPenReaders
{
	interface IPenReader : IDisposable
	{
		#region Methods

		bool IsOpen { get; }

		bool Open(IHistoricalManager manager, object owner, PenSourceInfo penSource);

		Ralvatix.Tools.AttributeValue[] ReadRaw(DateTime startTime, DateTime endTime, int count, bool includeBounds);

		#endregion
	}
}
