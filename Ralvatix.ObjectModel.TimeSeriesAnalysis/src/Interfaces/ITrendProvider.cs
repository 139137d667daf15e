using System;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces
{
    /// <summary>
    /// Describes trends manage behaviour
    /// </summary>
    public  interface ITrendProvider
    {
        /// <summary>
        /// Creates a new trend in parent trend region
        /// </summary>
        /// <param name="parentTrendId">Parent trend (trend will create on its place)</param>
        /// <param name="splitterOrientationVertical">Created splitter orientation</param>
        /// <param name="splitterPosition">splitter position in percents</param>
        /// <returns>New trend</returns>
        Trend CreateTrend(Guid parentTrendId, bool splitterOrientationVertical, float splitterPosition);

        /// <summary>
        /// Removes the trend from parent trend region
        /// </summary>
        /// <param name="trend">Trend to remove</param>
        void RemoveTrend(Trend trend);

        /// <summary>
        /// Gets synchronized trend object
        /// </summary>
        /// <param name="id">Trend Id to synchronize with</param>
        /// <returns>Synchronized trend object</returns>
        Trend GetTrend(Guid id);
    }
}
