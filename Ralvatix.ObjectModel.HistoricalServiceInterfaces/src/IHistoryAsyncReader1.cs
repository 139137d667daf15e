/*
 * Begin/End asynchronous reads: each Begin call returns an IAsyncResult that the matching End call
 * turns into a list of values. The extended interface adds interpolated reads over a number of
 * intervals split by an IntervalSplitMode.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  public interface IHistoryAsyncReader1: IDisposable
  {
    IAsyncResult BeginReadRaw(DateTime startTime, DateTime endTime, 
      int count, bool includeBounds, AsyncCallback callback, object state);

    IList<AttributeValue> EndReadRaw(IAsyncResult result);
  }

  public interface IHistoryAsyncReader1Ex : IHistoryAsyncReader1, IDisposable
  {
    IAsyncResult BeginReadInterpolated(DateTime startTime, DateTime endTime,
      int count, bool includeBounds, int intervalsCount, IntervalSplitMode splitMode,
      AsyncCallback callback, object state);

    IList<AttributeValue> EndReadInterpolated(IAsyncResult result);
  }
}
