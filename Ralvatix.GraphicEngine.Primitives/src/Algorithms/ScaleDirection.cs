using System;
using System.Globalization;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.GraphicEngine.Primitives.Resources;

namespace Ralvatix.GraphicEngine.Primitives.Algorithms
{
    /// <summary>
    /// Whether a larger value moves the slider forward or back; values are saved as ints.
    /// </summary>
    public enum ScaleDirection
    {
        DirectScale   = 0,
        InverseScale  = 1
    }

    #region ScaleDirectionTypeConverter
#if TYPED_ENUM_CONVERTERS // twin of the EnumConverter in NameForScriptTypeConverter.cs, which is built
    public class ScaleDirectionTypeConverter: TypedEnumTypeConverter
    {
        protected override Array GetEnumList()
        {
            return Enum.GetValues(typeof(ScaleDirection));
        }

        protected override string GetDisplayName(object member)
        {
            return Strings.Get(((ScaleDirection) member).ToString());
        }

        /// <summary>
        /// Matches the localized display text exactly; any other text throws, and the grid treats
        /// it as a bad entry.
        /// </summary>
        protected override object Parse(string name, CultureInfo cultureInfo)
        {
            if (name == Strings.Get(ScaleDirection.DirectScale.ToString()))
            {
                return ScaleDirection.DirectScale;
            }
            if (name == Strings.Get(ScaleDirection.InverseScale.ToString()))
            {
                return ScaleDirection.InverseScale;
            }
            throw new Exception();
        }
    }
#endif
    #endregion
}
