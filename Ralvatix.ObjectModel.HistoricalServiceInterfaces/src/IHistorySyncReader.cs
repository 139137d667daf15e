/*
 * Disposable synchronous reader returning raw values for a time window through an out array; one
 * overload also takes a point count.
 */
using System;
using Ralvatix.Tools;


namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  public interface IHistorySyncReader: IDisposable
  {
    bool IsDisposed {get;}

    void ReadRaw(DateTime startTime, DateTime endTime, 
      bool isReturnBounds, out AttributeValue[] attributes);

    void ReadRaw(DateTime startTime, DateTime endTime, 
      int count, bool isReturnBounds, out AttributeValue[] attributes);
  }
}
