namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits
{
    /// <summary>
    /// Тип предела пера. Значения служат индексами в <see cref="LimitDataSet{TLimitData}"/>:
    /// порядок задает порядок перечисления, Count - число пределов.
    /// </summary>
    public enum LimitType
    {
        HighScaleLimit,
        HighAlarmLimit,
        HighWarningLimit,
        LowWarningLimit,
        LowAlarmLimit,
        LowScaleLimit,
        HAAverage,
        Count
    }
}
