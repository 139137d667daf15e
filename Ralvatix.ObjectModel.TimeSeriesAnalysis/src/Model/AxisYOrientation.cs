/*
 * Flags enum for Y-axis placement where TwoSides equals Left | Right (1 | 2 = 3); each member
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
    public enum AxisYOrientation
    {
        [LDisplayName("AxisOrientation_None")]
        None=0,
        [LDisplayName("AxisOrientation_Left")]
        Left=1,
        [LDisplayName("AxisOrientation_Right")]
        Right=2,
        [LDisplayName("AxisOrientation_TwoSides")]
        TwoSides = 3
    }
}
