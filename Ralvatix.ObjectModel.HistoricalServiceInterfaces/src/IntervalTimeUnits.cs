/*
 * Serializable time units for intervals, from hour down to millisecond.
 */
using System;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  [Serializable]
  public enum IntervalTimeUnits
  {
    Hour,
    Minute,
    Second,
    Millisecond
  }
}
