using System;
using System.Globalization;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.GraphicEngine.Primitives.Resources;
using System.Windows.Forms.Design;

namespace Ralvatix.GraphicEngine.Primitives.Algorithms
{
    /// <summary>
    /// Выравнивание слайдера относительно позиции базового примитива
    /// </summary>
    public enum SliderAlign
    {
        Up = 0,
        Left = 1,
        Centre = 2,
        Right = 3,
        Down = 4
    }

    /// <summary>
    /// Описывает процедуру выбора выравнивания слайдера
    /// </summary>
#if TYPED_ENUM_CONVERTERS // twin of the EnumConverter in NameForScriptTypeConverter.cs, which is built
    public class SliderAlignTypeConverter : TypedFlagsTypeConverter
    {
        /// <summary>
        /// The grid lists every SliderAlign value, including ones that do not fit the current
        /// direction.
        /// </summary>
        protected override Array GetEnumList()
        {
            return Enum.GetValues(typeof(SliderAlign));
        }

        protected override string GetDisplayName(object member)
        {
            return Strings.Get(((SliderAlign)member).ToString());
        }

        /// <summary>
        /// Parsing compares with the localized names, so text typed in another language does not
        /// match.
        /// </summary>
        protected override object Parse(string name, CultureInfo cultureInfo)
        {
            if (name == Strings.Get(SliderAlign.Up.ToString()))
            {
                return SliderAlign.Up;
            }
            if (name == Strings.Get(SliderAlign.Left.ToString()))
            {
                return SliderAlign.Left;
            }
            if (name == Strings.Get(SliderAlign.Centre.ToString()))
            {
                return SliderAlign.Centre;
            }
            if (name == Strings.Get(SliderAlign.Right.ToString()))
            {
                return SliderAlign.Right;
            }
            if (name == Strings.Get(SliderAlign.Down.ToString()))
            {
                return SliderAlign.Down;
            }
            throw new Exception();
        }
    }
#endif
    /// <summary>
    /// Направление для слайдера
    /// </summary>
    public enum SliderDirection
    {
        Horizontal = 0,
        Vertical = 1
    }
    /// <summary>
    /// Описывает процедуру выбора направления слайдера
    /// </summary>
#if TYPED_ENUM_CONVERTERS // twin of the EnumConverter in NameForScriptTypeConverter.cs, which is built
    public class SliderDirectionTypeConverter : TypedFlagsTypeConverter
    {
        protected override Array GetEnumList()
        {
            return Enum.GetValues(typeof(SliderDirection));
        }

        protected override string GetDisplayName(object member)
        {
            return Strings.Get(((SliderDirection)member).ToString());
        }

        protected override object Parse(string name, CultureInfo cultureInfo)
        {
            if (name == Strings.Get(SliderDirection.Horizontal.ToString()))
            {
                return SliderDirection.Horizontal;
            }
            if (name == Strings.Get(SliderDirection.Vertical.ToString()))
            {
                return SliderDirection.Vertical;
            }
            throw new Exception();
        }
    }
#endif
}
