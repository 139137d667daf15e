/*
 * Two ways to split intervals for interpolated reads, numbered zero and one.
 */
namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  public enum IntervalSplitMode
  {
    OnePointMax = 0,
    TwoPoints = 1
  }
}
