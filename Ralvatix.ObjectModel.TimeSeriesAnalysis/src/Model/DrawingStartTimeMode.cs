using System;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// Specifies available modes of time selection for saving to history
    /// </summary>
    [Serializable]
    public enum DrawingStartTimeMode
    {
        /// <summary>
        /// Automatic is zero, so it is the default for unset fields.
        /// </summary>
        [LDisplayName("DrawingStartTime_Automatic")]
        Automatic = 0,
        [LDisplayName("DrawingStartTime_Customize")]
        Customize = 1
    }
}
