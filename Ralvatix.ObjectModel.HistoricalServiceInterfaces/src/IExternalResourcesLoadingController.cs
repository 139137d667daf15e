/*
 * Starts or cancels external data loading and exposes loading, loaded and error states.
 */
namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  public interface IExternalResourcesLoadingController
  {
    bool IsLoading {get;}
    bool IsLoaded {get;}
    bool IsErrorWhenLoading {get;}

    void LoadData();
    void CancelLoadingData();
  }
}
