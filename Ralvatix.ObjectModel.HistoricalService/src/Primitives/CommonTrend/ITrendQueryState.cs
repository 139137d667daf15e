namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend
{
    /// <summary>
    /// Состояние владельца перьев, от которого зависит способ чтения истории.
    /// </summary>
    public interface ITrendQueryState
    {
        /// <summary>
        /// True, если история читается асинхронно.
        /// </summary>
        bool IsAsync { get; }
    }
}
