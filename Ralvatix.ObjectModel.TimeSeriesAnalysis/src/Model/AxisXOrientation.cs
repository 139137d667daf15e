/*
 * Flags enum for X-axis placement where TwoSides equals Top | Bottom (1 | 2 = 3); each member
 * carries an LDisplayName key.
 */
using System;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// Specifies a axis taping orientation
    /// </summary>
    [Serializable, Flags]
    public enum AxisXOrientation
    {
        [LDisplayName("AxisOrientation_None")]
        None=0,
        [LDisplayName("AxisOrientation_Top")]
        Top=1,
        [LDisplayName("AxisOrientation_Bottom")]
        Bottom=2,
        [LDisplayName("AxisOrientation_TwoSides")]
        TwoSides = 3
    }
}
