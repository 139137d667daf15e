/*
 * Time-interval units from millisecond to hour, numbered 0 to 3 in increasing size, each with a
 * display-name key.
 */
using System;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.DataSources.Design
{
  /// <summary>
  /// Единица измерения интервала времени
  /// </summary>
  [Serializable]
  public enum TimeUnit
  {
    [LDisplayName("Millisecond")]
    Millisecond = 0,
    [LDisplayName("Second")]
    Second = 1,
    [LDisplayName("Minute")]
    Minute = 2,
    [LDisplayName("Hour")]
    Hour = 3
  }
}
