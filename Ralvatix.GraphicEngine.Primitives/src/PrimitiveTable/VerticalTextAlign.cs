/*
 * Lets a property grid show and edit the vertical text alignment of a table cell through localized
 * names. GetEnumList supplies Top, Middle, Bottom in order of their numbers, GetDisplayName turns
 * each into text by passing its member name to LR, and Parse reverses that by testing the text
 * against the same lookups in turn.
 */
using System;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.Tools.PropertyGridCustomize;
using System.Globalization;
using Ralvatix.Tools.PropertyGridCustomize.PropertyGridEx;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable
{
    /// <summary>
    /// Text position in a table cell along the height; the explicit 0 to 2 values keep stored data
    /// stable.
    /// </summary>
    public enum VerticalTextAlign
    {
        [LDisplayName("VerticalTextAlign_Top")]
        Top = 0,
        [LDisplayName("VerticalTextAlign_Middle")]
        Middle = 1,
        [LDisplayName("VerticalTextAlign_Bottom")]
        Bottom = 2
    }

    public class VerticalTextAlignTypeConverter : TypedFlagsTypeConverter
    {

        protected override Array GetEnumList()
        {
            return Enum.GetValues(typeof(VerticalTextAlign));
        }

        protected override string GetDisplayName(object member)
        {
            // The key is the member name itself, so Bottom is shown as whatever LR returns for
            // "Bottom".
            return LR.GetString(((VerticalTextAlign)member).ToString());
        }

        /// <summary>
        /// Only exact localized names parse; any other text throws.
        /// </summary>
        protected override object Parse(string name, CultureInfo cultureInfo)
        {
            // Text differing only in letter case fails here, since == compares ordinally;
            // cultureInfo plays no part.
            if (name == LR.GetString(VerticalTextAlign.Top.ToString()))
            {
                return VerticalTextAlign.Top;
            }
            if (name == LR.GetString(VerticalTextAlign.Middle.ToString()))
            {
                return VerticalTextAlign.Middle;
            }
            if (name == LR.GetString(VerticalTextAlign.Bottom.ToString()))
            {
                return VerticalTextAlign.Bottom;
            }
            throw new Exception();
        }
    }
}
