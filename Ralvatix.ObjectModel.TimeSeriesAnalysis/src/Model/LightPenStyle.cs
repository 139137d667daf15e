using System;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// Describe widget behavior of ligh pen
    /// </summary>
    [Serializable]
    public enum LightPenStyle
    {
        /// <summary>
        /// Crosshair is zero and is therefore the default.
        /// </summary>
        [LDisplayName("LightPenStyle_Crosshair")]
        Crosshair = 0,
        [LDisplayName("LightPenStyle_Line")]
        Line = 1,
    }
}
