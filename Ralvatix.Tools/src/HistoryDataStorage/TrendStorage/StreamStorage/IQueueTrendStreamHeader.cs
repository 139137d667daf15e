namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage
{
    /// <summary>
    /// With a queue header, the oldest value need not be at the start of the stream.
    /// </summary>
    public interface IQueueTrendStreamHeader : ITrendStreamHeader
    {
        /// <summary>
        /// Gets or sets a head offset, i.e. the offset where the oldest trend value resides.
        /// </summary>
        long HeadOffset { get; set; }
    }
}
