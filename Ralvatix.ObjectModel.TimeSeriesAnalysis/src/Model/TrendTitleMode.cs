using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// Describe paremters for draw title Y ax
    /// </summary>
    public enum TrendTitleMode
    {
        /// <summary>
        /// None is zero, so no title is drawn by default.
        /// </summary>
        [LDisplayName("TrendTitleMode_None")]
        None = 0,
        [LDisplayName("TrendTitleMode_Constant")]
        Constant = 1,
        [LDisplayName("TrendTitleMode_Attribute")]
        Attribute = 2,
    }
}
