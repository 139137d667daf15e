/*
 * Left, centre or right placement of text inside its block; serializable, with each member tied to
 * a localized display name key.
 */
using System;
using Ralvatix.GraphicEngine.Primitives.Resources;

namespace Ralvatix.GraphicEngine.Primitives
{
    /// <summary>
    /// —войства смещени¤ текста внутри блочной позиции
    /// </summary>
    [Serializable]
    public enum RtfTextAlignment
    {
        [LDisplayName("RtfTextAlignment_Left")]
        Left = 0,
        [LDisplayName("RtfTextAlignment_Center")]
        Center = 1,
        [LDisplayName("RtfTextAlignment_Right")]
        Right = 2
    }
}
