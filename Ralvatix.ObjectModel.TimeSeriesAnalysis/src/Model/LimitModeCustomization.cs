using System;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// Define relationship with the constant or the attribute's value of the Pen's limit value 
    /// </summary>
    [Serializable]
    public enum LimitModeCustomization
    {
        /// <summary>
        /// A limit value comes from a constant or from an attribute value. Constant is the default.
        /// </summary>
        [LDisplayName("LimitKind_Constant")]
        Constant = 0,
        [LDisplayName("LimitKind_Attribute")]
        Attribute = 1,
    }
}
