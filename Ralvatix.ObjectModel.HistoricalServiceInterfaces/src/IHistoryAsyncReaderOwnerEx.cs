/*
 * Asynchronous history reader that also carries a settable owner GUID.
 */
using System;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  public interface IHistoryAsyncReaderOwnerEx : IHistoryAsyncReader, IDisposable
  {
    Guid HistoryOwnerId { get; }
    void SetOwnerId(Guid historyOwnerId);
  }
}
