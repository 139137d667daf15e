/*
 * Extends the synchronous reader with interpolated reads over a number of intervals, split by an
 * IntervalSplitMode.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  public interface IHistorySyncReaderEx: IHistorySyncReader, IDisposable
  {
    IList<AttributeValue> ReadInterpolated(DateTime startTime, DateTime endTime,
      int count, bool isReturnBounds, int intervalsCount, IntervalSplitMode splitMode);
  }
}
