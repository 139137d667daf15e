using System;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// Specifies available modes of choice saving properties for a pen 
    /// </summary>
    [Serializable]
    public enum PenLoadMode
    {
        /// <summary>
        /// Constant is zero, so pens default to constant properties.
        /// </summary>
        [LDisplayName("PenLoadMode_Constant")]
        Constant = 0,
        [LDisplayName("PenLoadMode_Binding")]
        Binding = 1
    }
}
