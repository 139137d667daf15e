/*
 * Dock side for the pen legend, Top, Bottom, Left or Right, numbered from 1, so this enum's
 * default value 0 matches no named member.
 */
using System;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// Describe position pen legend in widget
    /// </summary>
    [Serializable]
    public enum PenLegendDockStyle
    {
        [LDisplayName("PenLegendDockStyle_Top")]
        Top = 1,
        [LDisplayName("PenLegendDockStyle_Bottom")]
        Bottom = 2,
        [LDisplayName("PenLegendDockStyle_Left")]
        Left = 3,
        [LDisplayName("PenLegendDockStyle_Right")]
        Right = 4
    }
}
