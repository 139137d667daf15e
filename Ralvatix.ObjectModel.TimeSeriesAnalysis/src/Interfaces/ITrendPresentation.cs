using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces
{
    /// <summary>
    /// To be implemented by objects wich contain Trend elements.
    /// Methods defined by this interface are used to change the set of Trends in run-time
    /// </summary>
    public interface ITrendPresentation
    {
        /// <summary>
        /// Gets the Trend description
        /// </summary>
        Trend Trend { get; }
    }
}
