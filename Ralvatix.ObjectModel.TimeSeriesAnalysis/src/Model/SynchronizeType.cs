using System;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// The type of synchronization in accordance with which a widget can be synchronized with another widgets
    /// </summary>
    [Serializable]
    public enum SynchronizeType
    {
        /// <summary>
        /// All is zero, so synchronization covers everything by default.
        /// </summary>
        [LDisplayName("SynchronizeType_All")]
        All = 0,
        [LDisplayName("SynchronizeType_ForTime")]
        ForTime = 1,
        [LDisplayName("SynchronizeType_ForBounds")]
        ForBounds = 2,
        [LDisplayName("SynchronizeType_Mistiming")]
        Mistiming = 3
    }
}
