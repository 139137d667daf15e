using System;
using Ralvatix.GraphicEngine.Primitives.Resources;

namespace Ralvatix.GraphicEngine.Primitives
{
    [Serializable]
    public enum RtfTextIntervalType
    {
        /// <summary>
        /// Zero is Minimum, so an unset value means the tightest spacing.
        /// </summary>
        [LDisplayName("RtfTextIntervalType_Minimum")]
        Minimum = 0, //	At least enough space to fit the largest character on the line.
        /// <summary>
        /// Single-spaced.
        /// </summary>
        [LDisplayName("RtfTextIntervalType_Single")]
        Single, 
        /// <summary>
        /// —межный интервал
        /// </summary>
        [LDisplayName("RtfTextIntervalType_Sesquialteral")]
        Sesquialteral,
        /// <summary>
        /// ƒвойной интервал
        /// </summary>
        [LDisplayName("RtfTextIntervalType_Double")]
        Double,
        /// <summary>
        /// The only option that is not a fixed step; the spacing comes from a separately given
        /// multiplier.
        /// </summary>
        [LDisplayName("RtfTextIntervalType_Factor")]
        Factor
    }
}
