/*
 * Enumerates brush kinds, each labelled by a localized display-name key, and gradient directions.
 */
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Colors
{
    /// <summary>
    /// Kind of brush.
    /// </summary>
    public enum BrushXTypes : int
    {
        /// <summary>
        /// Value 0, so an unset BrushXTypes field reads as None.
        /// </summary>
        [LDisplayName("BrushXTypes_None")]
        None = 0,
        [LDisplayName("BrushXTypes_Solid")]
        Solid = 1,
        [LDisplayName("BrushXTypes_Hatch")]
        Hatch = 2,
        [LDisplayName("BrushXTypes_Gradient")]
        Gradient = 3,
    }

    /// <summary>
    /// Direction of gradient.
    /// </summary>
    public enum GradientDir : int
    {
        /// <summary>
        /// Zero, so the default GradientDir is Normal.
        /// </summary>
        Normal = 0,
        Inverse = 1,
    }
}
