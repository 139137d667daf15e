/*
 * Supplies property-grid conversions for slider settings. NameForScriptTypeConverter offers an
 * empty entry followed by the script names of the arguments on the item selected in the active
 * editor. The three enum converters map ScaleDirection, SliderAlign and SliderDirection to
 * localized strings from the Strings resources and back. When a value or text is not handled, they
 * hand it to EnumConverter. The alignment choices depend on the Direction of the SliderInfo being
 * edited, so only alignments that fit that direction are offered.
 */
using System;
using System.Resources;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

using Ralvatix.Tools;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Scripting;
using Ralvatix.GraphicEngine.Primitives.Resources;
namespace Ralvatix.GraphicEngine.Primitives.Algorithms
{
	/// <summary>
	/// Summary description for NameForScriptTypeConverter.
	/// </summary>
	public class NameForScriptTypeConverter : TypeConverter
    {
        #region Fields
        /// <summary>
        /// Holds the collection from the most recent GetStandardValues call; it is rebuilt on every
        /// call.
        /// </summary>
        private StandardValuesCollection _names;
        #endregion //Fields

        #region Constructors

        /// <summary>
		/// Default constructor.
		/// </summary>
		public NameForScriptTypeConverter()
        {
        }
        #endregion Constructors

        #region Method
        /// <summary>
        /// 是否指定了标准值
        ///</summary>
        /// <param name="context">ITypeDescriptorContext</param>
        /// <returns>true|false</returns>
        public override bool GetStandardValuesSupported(
            ITypeDescriptorContext context)
        {
            // Turns on the drop-down list. The list is not marked exclusive, so typed names are
            // still accepted.
            return true;
        }

        /// <summary>
        /// 标椎值集合
        /// </summary>
        /// <param name="context">ITypeDescriptorContext</param>
        /// <returns>StandardValuesCollection</returns>
        public override StandardValuesCollection GetStandardValues(
            ITypeDescriptorContext context)
        {
            // The argument list comes from whatever item the active editor reports as selected. If
            // that item is not an IArgumentHolder, only the empty entry is offered.
            IArgumentHolder client = Ralvatix.InterfaceProvider.Shell.Instance.EditorManager.ActiveEditor.Editor.GetSelectedItem(this) as IArgumentHolder;
            ArrayList values = new ArrayList();

            // Return an array of argument names.
            values.Add(String.Empty);
            // Names follow the order of the argument collection, after the leading empty entry.
            if (client != null)
            {
                foreach (Argument argument in client.ArgumentEngine.Arguments)
                {
                    values.Add(argument.NameForScript);
                }
            }
            _names =
               new StandardValuesCollection(values);
            return _names;
        }
        #endregion //Method

    }

    /// <summary>
	/// Summary description for ScaleDirectionTypeConverter.
	/// </summary>
	public class ScaleDirectionTypeConverter : EnumConverter
    {
        #region Constructors

        /// <summary>
		/// Default constructor.
		/// </summary>
		public ScaleDirectionTypeConverter()
            :base(typeof(ScaleDirection))
        {
        }
        #endregion Constructors

        #region Method

        /// <summary>
        /// 重载类型转换
        /// </summary>
        /// <param name="context">上下文信息</param>
        /// <param name="culture">语言环境信息</param>
        /// <param name="value">将特定对象类型转换为其他对象类型</param>
        /// <param name="destinationType">转换的目标类型</param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destinationType)
        {
            // The value is unboxed as ScaleDirection, so a value of any other type throws
            // InvalidCastException.
            ScaleDirection scaleDirection =
                (ScaleDirection)value;

            // Only conversion to string is localized. Other destination types, and members without
            // a case, fall through to EnumConverter.
            if (destinationType == typeof(System.String))
            {
                switch (scaleDirection)
                {
                    case ScaleDirection.DirectScale:
                        return Strings.ScaleDirection_DirectScale;
                    case ScaleDirection.InverseScale:
                        return Strings.ScaleDirection_InverseScale;
                }
            }

            return base.ConvertTo(
                context, culture, value, destinationType);
        }

        /// <summary>
        /// 重载类型的转换
        /// </summary>
        /// <param name="context">上下文信息</param>
        /// <param name="culture">语言环境信息</param>
        /// <param name="value">将特定对象类型转换为其他对象类型</param>
        /// <returns></returns>
        public override object ConvertFrom(ITypeDescriptorContext context,
            CultureInfo culture, object value)
        {
            // Localized text is matched with exact, case-sensitive equality. Any other input goes
            // to EnumConverter, which parses enum member names.
            if (value is string)
            {
                string s = (string)value;
                if (s == Strings.ScaleDirection_DirectScale)
                    return ScaleDirection.DirectScale;

                if (s == Strings.ScaleDirection_InverseScale)
                    return ScaleDirection.InverseScale;
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override bool GetStandardValuesSupported(
            ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(
                  ITypeDescriptorContext context)
        {
            // Return an array of scale directions.
            ArrayList values = new ArrayList();
            // The list always has exactly these two members, direct first.
            values.Add(ScaleDirection.DirectScale);
            values.Add(ScaleDirection.InverseScale);
            StandardValuesCollection names =
               new StandardValuesCollection(values);
            return names;
        }
        #endregion //Method

    }

    /// <summary>
	/// Summary description for SliderAlignTypeConverter.
	/// </summary>
	public class SliderAlignTypeConverter : EnumConverter
    {
        #region Constructors

        /// <summary>
		/// Default constructor.
		/// </summary>
		public SliderAlignTypeConverter()
            :base(typeof(SliderAlign))
        {
        }
        #endregion Constructors

        #region Method

        /// <summary>
        /// 重载类型转换
        /// </summary>
        /// <param name="context">上下文信息</param>
        /// <param name="culture">语言环境信息</param>
        /// <param name="value">将特定对象类型转换为其他对象类型</param>
        /// <param name="destinationType">转换的目标类型</param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destinationType)
        {
            // As with ScaleDirection, the value must be a boxed SliderAlign.
            SliderAlign sliderAlign =
                (SliderAlign)value;

            if (destinationType == typeof(System.String))
            {
                switch (sliderAlign)
                {
                    case SliderAlign.Centre:
                        return Strings.SliderAlign_Centre;
                    case SliderAlign.Up:
                        return Strings.SliderAlign_Up;
                    case SliderAlign.Down:
                        return Strings.SliderAlign_Down;

                    // Left and Right are the horizontal choices; Up and Down are the vertical
                    // ones.
                    case SliderAlign.Left:
                        return Strings.SliderAlign_Left;
                    case SliderAlign.Right:
                        return Strings.SliderAlign_Right;
                }
            }

            return base.ConvertTo(
                context, culture, value, destinationType);
        }

        /// <summary>
        /// 重载类型的转换
        /// </summary>
        /// <param name="context">上下文信息</param>
        /// <param name="culture">语言环境信息</param>
        /// <param name="value">将特定对象类型转换为其他对象类型</param>
        /// <returns></returns>
        public override object ConvertFrom(ITypeDescriptorContext context,
            CultureInfo culture, object value)
        {
            // Each of the five localized names maps back to its member. Unmatched text goes to the
            // base converter.
            if (value is string)
            {
                string s = (string)value;
                if (s == Strings.SliderAlign_Centre)
                    return SliderAlign.Centre;

                if (s == Strings.SliderAlign_Up)
                    return SliderAlign.Up;

                if (s == Strings.SliderAlign_Down)
                    return SliderAlign.Down;

                if (s == Strings.SliderAlign_Left)
                    return SliderAlign.Left;

                if (s == Strings.SliderAlign_Right)
                    return SliderAlign.Right;
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override bool GetStandardValuesSupported(
            ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(
                  ITypeDescriptorContext context)
        {
            // Return an array of alignments for the slider direction.
            ArrayList values = new ArrayList();
            // The grid may pass a wrapper instead of the SliderInfo itself, so it is unwrapped
            // first. Any other instance type fails the cast below.
            object objSliderInfo = context.Instance;
            if (context.Instance is IObjectWrapper)
                objSliderInfo = ((IObjectWrapper)context.Instance).Unwrap;
            SliderInfo info = (SliderInfo)objSliderInfo;
            // A horizontal slider offers Left, Centre and Right. Every other direction offers Up,
            // Centre and Down.
            if (info.Direction == SliderDirection.Horizontal)
            {
                values.Add(SliderAlign.Left);
                values.Add(SliderAlign.Centre);
                values.Add(SliderAlign.Right);
            }
            else
            {
                values.Add(SliderAlign.Up);
                values.Add(SliderAlign.Centre);
                values.Add(SliderAlign.Down);
            }
            StandardValuesCollection names =
               new StandardValuesCollection(values);
            return names;
        }

        #endregion //Method

    }
    /// <summary>
    /// Summary description for SliderDirectionTypeConverter.
    /// </summary>
    public class SliderDirectionTypeConverter : EnumConverter
    {
        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SliderDirectionTypeConverter()
            : base(typeof(SliderDirection))
        {
        }
        #endregion Constructors

        #region Method

        /// <summary>
        /// 重载类型转换
        /// </summary>
        /// <param name="context">上下文信息</param>
        /// <param name="culture">语言环境信息</param>
        /// <param name="value">将特定对象类型转换为其他对象类型</param>
        /// <param name="destinationType">转换的目标类型</param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destinationType)
        {
            // No GetStandardValues override exists here, so the drop-down list comes from
            // EnumConverter and shows every member.
            SliderDirection sliderDirection = (SliderDirection)value;

            if (destinationType == typeof(System.String))
            {
                switch (sliderDirection)
                {
                    case SliderDirection.Horizontal:
                        return Strings.SliderDirection_Horizontal;
                    case SliderDirection.Vertical:
                        return Strings.SliderDirection_Vertical;
                }
            }

            return base.ConvertTo(
                context, culture, value, destinationType);
        }

        /// <summary>
        /// 重载类型的转换
        /// </summary>
        /// <param name="context">上下文信息</param>
        /// <param name="culture">语言环境信息</param>
        /// <param name="value">将特定对象类型转换为其他对象类型</param>
        /// <returns></returns>
        public override object ConvertFrom(ITypeDescriptorContext context,
            CultureInfo culture, object value)
        {
            // Matches the two localized direction names exactly; any other input goes to
            // EnumConverter.
            if (value is string)
            {
                string s = (string)value;
                if (s == Strings.SliderDirection_Horizontal)
                    return SliderDirection.Horizontal;

                if (s == Strings.SliderDirection_Vertical)
                    return SliderDirection.Vertical;
            }

            return base.ConvertFrom(context, culture, value);
        }

        #endregion //Method

    }
}
