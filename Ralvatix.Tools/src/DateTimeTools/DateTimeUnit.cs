/*
 * Time-shift units from year down to millisecond, numbered 0 to 7 from largest to smallest, each
 * labelled by a display-name key.
 */
using System;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.DateTimeTools
{
  /// <summary>
  /// Единица измерения для свойств сдвига времени
  /// </summary>
  [Serializable]
  public enum DateTimeUnit
  {
    /// <summary>
    /// Value 0, so a default DateTimeUnit is Year.
    /// </summary>
    [LDisplayName("Year")]
    Year = 0,
    [LDisplayName("Month")]
    Month = 1,
    [LDisplayName("Week")]
    Week = 2,
    [LDisplayName("Day")]
    Day = 3,
    [LDisplayName("Hour")]
    Hour = 4,
    [LDisplayName("Minute")]
    Minute = 5,
    [LDisplayName("Second")]
    Second = 6,
    [LDisplayName("Millisecond")]
    Millisecond = 7
  }

}
