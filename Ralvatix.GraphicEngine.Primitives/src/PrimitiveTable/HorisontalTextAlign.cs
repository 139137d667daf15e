/*
 * Presents the horizontal text alignment of a table cell in a property grid as localized text.
 * GetDisplayName looks up each member name in LR, and Parse turns text back by comparing it with
 * those same lookups, so the round trip holds only while the lookups give distinct strings.
 */
using System;
using Ralvatix.GraphicEngine.Primitives.Resources;
using System.Globalization;
using Ralvatix.Tools.PropertyGridCustomize.PropertyGridEx;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable
{
    /// <summary>
    /// Text position in a table cell across the width; 0 to 2 may be stored, so keep the numbers.
    /// </summary>
    public enum HorizontalTextAlign
    {
        [LDisplayName("HorisontalTextAlign_Left")]
        Left = 0,
        [LDisplayName("HorisontalTextAlign_Middle")]
        Middle = 1,
        [LDisplayName("HorisontalTextAlign_Right")]
        Right = 2
    }

    public class HorizontalTextAlignTypeConverter : TypedFlagsTypeConverter
    {

        protected override Array GetEnumList()
        {
            return Enum.GetValues(typeof(HorizontalTextAlign));
        }

        protected override string GetDisplayName(object member)
        {
            return LR.GetString(((HorizontalTextAlign)member).ToString());
        }

        /// <summary>
        /// Only exact localized names parse; any other text throws.
        /// </summary>
        protected override object Parse(string name, CultureInfo cultureInfo)
        {
            // The == comparison is case-sensitive and ignores cultureInfo; checks run Left,
            // Middle, Right, so if two lookups gave equal text the earlier value would win.
            if (name == LR.GetString(HorizontalTextAlign.Left.ToString()))
            {
                return HorizontalTextAlign.Left;
            }
            if (name == LR.GetString(HorizontalTextAlign.Middle.ToString()))
            {
                return HorizontalTextAlign.Middle;
            }
            if (name == LR.GetString(HorizontalTextAlign.Right.ToString()))
            {
                return HorizontalTextAlign.Right;
            }
            throw new Exception();
        }
    }
}
