/*
 * Read-only view of a settings group. Groups are known both by Name, used by IHistoricalManager's
 * query methods, and by Id, used by ReplicateStorage.
 */
using System;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  /// <summary>
  /// A settings group of the trend system: how its history sources are polled, buffered, limited
  /// and loaded, and the storages that keep them.
  /// </summary>
  public interface IHistorySettingsGroup
  {
    Guid Id { get; }
    string Name { get; }
    bool IsTrendingOn { get; }
    TimeSpan FlushPeriod { get; }
    int BufferSizeInPoints { get; }
    /// <summary>
    /// Each Constrain flag sits next to the limit it governs: inquiry period, file size, and depth
    /// in points or days.
    /// </summary>
    bool ConstrainInquiryByPeriod { get; }
    TimeSpan InquiryPeriod { get; }
    bool ConstrainTrendFileSize { get; }
    bool DeletePointTimeStampAndQuality { get; }
    int TrendFileSize { get; }
    bool ConstrainTrendDepthByPoints { get; }
    int TrendDepthInPoints { get; }
    bool ConstrainTrendDepthByDays { get; }
    int TrendDepthInDays { get; }
    int LoadingTimerIntervalInMinutes { get; }
    /// <summary>
    /// Normal loads, reserve loads and loads after a failure each have their own timer interval.
    /// </summary>
    int ReserveLoadingTimerIntervalInMinutes { get; }
    int StartLoadingInDays { get; }
    bool TryUseAsyncForLoading { get; }
    int LoadingTimerIntervalInMinutesIfFailed { get; }
    DownloadMode StartDownloadMode { get; }
    int LoadingPackageSizeInPoints { get; }
    IHistorySettingsGroupStorage HistorySettingsGroupStorage { get; }
    /// <summary>
    /// The main storage and the reserve storage are separate, and UseReserveStorage is a separate
    /// flag.
    /// </summary>
    IHistorySettingsGroupStorage HistorySettingsGroupReserveStorage { get; }
    bool UseReserveStorage { get; }
    bool UseIntervalGenerate { get; }
    /// <summary>
    /// Interval generation is described by an int type, an int value and a unit enum.
    /// </summary>
    int TypeIntervalGenerate { get; }
    int ValueIntervalGenerate { get; }
    IntervalTimeUnits UnitIntervalGenerate { get; }
  }
}
