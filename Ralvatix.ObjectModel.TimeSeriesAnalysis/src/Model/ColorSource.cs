using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// Describe back and text event colors
    /// </summary>
    public enum ColorSource
    {
        /// <summary>
        /// Selects the event color to use: text or background. The values are explicit, so existing
        /// stored values keep their meaning.
        /// </summary>
        [LDisplayName("ColorSource_TextEventColor")]
        TextEventColor = 0,
        [LDisplayName("ColorSource_BackEventColor")]
        BackEventColor = 1
    }
}
