/*
 * Two trend storage kinds: compound at zero and file at one.
 */
namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design
{
  public enum TrendStorageTypes
  {
    CompoundStorage = 0,
    FileStorage = 1
  }
}
