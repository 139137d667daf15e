/*
 * Properties a rotatable rich-text primitive must expose: its text and font, plus the text colour
 * and its left, centre or right alignment within the block. The interface is internal, so only
 * this assembly can implement or use it.
 */
using System.Drawing;
using Ralvatix.Tools.Colors;

namespace Ralvatix.GraphicEngine.Primitives
{
    /// <summary>
    /// Ќакладывает требование по реализации свойств рич текста
    /// </summary>
    internal interface IRtfTextProperty : IRotablePrimitiveProperty
    {
        #region TextProperty

        string Text
        {
            get;
            set;
        }

        Font Font
        {
            get;
            set;
        }
        #endregion

        #region RtfTextProperty
        Color TextColor
        {
            get;
            set;
        }

        RtfTextAlignment TextAlignment
        {
            get;
            set;
        }
        #endregion
    }
}
