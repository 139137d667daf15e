/*
 * Serializable enum of six drawing styles for a pen's points, numbered 0 to 5, with each member
 * tagged by an LDisplayName key; Line is 0 and so is the value of an unset field.
 */
using System;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// Style the display of points in chart
    /// </summary>
    [Serializable]
    public enum PenStyle
    {
        [LDisplayName("PenStyle_Line")]
        Line = 0,
        [LDisplayName("PenStyle_Broken")]
        Broken = 1,
        [LDisplayName("PenStyle_Spline")]
        Spline = 2,
        [LDisplayName("PenStyle_Stepped")]
        Stepped = 3,
        [LDisplayName("PenStyle_Histogram")]
        Histogram = 4,
        [LDisplayName("PenStyle_Dotted")]
        Dotted = 5
    }
}
