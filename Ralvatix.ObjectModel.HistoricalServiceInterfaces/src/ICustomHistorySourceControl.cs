/*
 * Reports whether a custom history reader serves a tag and attribute.
 */
namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  public interface ICustomHistorySourceControl
  {
    bool IsReturnCustomHistoryReaderFor(string tag, string attribute);
  }
}
