/*
 * Completion callbacks for asynchronous reads and cancels, each receiving a cookie.
 */
using Ralvatix.Tools;


namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  public interface IHistoryAsyncReaderCallback
  {
    void OnReadComplete(object cookie, int error, AttributeValue[] values);
    void OnCancelComplete(object cookie);
  }
}
