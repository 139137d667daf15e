using System;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// Specifies available modes of limit's values selection for displaying in chart
    /// </summary>
    [Serializable]
    public enum LimitMode
    {
        /// <summary>
        /// Automatic is zero, so limits default to automatic.
        /// </summary>
        [LDisplayName("LimitKind_Automatic")]
        Automatic = 0,
        [LDisplayName("LimitKind_Customize")]
        Customize = 1
    }
}
