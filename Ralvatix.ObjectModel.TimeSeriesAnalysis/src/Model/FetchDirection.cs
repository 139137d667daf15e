using System;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// Direction to fetch data from History
    /// </summary>
    [Serializable]
    public enum FetchDirection
    {
        /// <summary>
        /// ToFuture is zero, so it is the default for unset fields.
        /// </summary>
        ToFuture = 0,
        ToPast = 1
    }
}
