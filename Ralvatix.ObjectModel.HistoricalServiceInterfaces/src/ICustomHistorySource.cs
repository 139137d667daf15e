/*
 * Supplies synchronous history readers per tag and attribute; the second interface adds
 * asynchronous readers and a support flag.
 */
namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  public interface ICustomHistorySource 
  {
    IHistorySyncReader QueryHistorySyncReader(string tag, string attribute);
  }

  public interface ICustomHistorySource2: ICustomHistorySource 
  {
    bool IsAsyncSupported {get;}
    IHistoryAsyncReader QueryHistoryAsyncReader(string tag, string attribute);    
  }

}
