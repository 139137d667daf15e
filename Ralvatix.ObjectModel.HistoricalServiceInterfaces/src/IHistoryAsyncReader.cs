/*
 * Asynchronous raw reads tagged by a cookie; ReadRaw takes a result callback and yields a cancel
 * id for Cancel.
 */
using System;
using Ralvatix.Tools;


namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  public interface IHistoryAsyncReader: IDisposable
  {
    bool IsDisposed {get;}

    bool ReadRaw(object cookie, DateTime startTime, DateTime endTime, int count, 
      bool isReturnBounds, IHistoryAsyncReaderCallback callback, out int cancelId);

    void Cancel(int cancelId);
  }
}
