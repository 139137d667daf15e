/*
 * Parameter editor that edits a single numeric or string value in a text box checked by a range
 * validator. On its first pre-render it configures the validator from the runtime type of the
 * parameter's current value and fills the box. BuildParameter later parses the box text back into
 * that same type. Range bounds come from a WebInputField's Min and Max when both are set;
 * otherwise from an IMaxMin parameter whose bound has exactly the value's type; otherwise from the
 * type's own limits.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ralvatix.SCADA.WebControl.Site.App_GlobalResources;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.Parameters;

namespace Ralvatix.SCADA.WebControl.Site.Controls
{
    [ViewStateModeById]
    public partial class TextBoxValidated : ParameterEditor
    {
        protected override void OnPreRender(EventArgs e)
        {
            // Runs once per instance; after that the box text is not reset from the parameter.
            if (!_isInitialized)
            {
                _isInitialized = true;
                SetTextBoxValue();
            }
            base.OnPreRender(e);
        }

        private void SetTextBoxValue()
        {
            ConfigureValidator(_parameter);
            ValueTextBox.Text = _parameter.Value.ToString();
        }

        public object Value
        {
            get
            {
                // The runtime type of the current value picks the parser. Parsing follows the
                // current culture and throws FormatException or OverflowException on bad text. Any
                // type not listed returns the raw text unchanged.
                Type t = _parameter.Value.GetType();
                string textValue = ValueTextBox.Text;
                if (t == typeof(Byte))
                {
                    return Byte.Parse(textValue);
                }
                else if (t == typeof(Int16))
                {
                    return Int16.Parse(textValue);
                }
                else if (t == typeof(Int32))
                {
                    return Int32.Parse(textValue);
                }
                else if (t == typeof(Int64))
                {
                    // Int64 goes through Decimal, so text with a fraction is accepted, in line
                    // with the Double validator type. Convert.ToInt64 rounds to even, so "12.5"
                    // gives 12 and "13.5" gives 14.
                    return Convert.ToInt64(Decimal.Parse(textValue));
                }
                else if (t == typeof(Single))
                {
                    return Single.Parse(textValue);
                }
                else if (t == typeof(Double))
                {
                    return Double.Parse(textValue);
                }
                else if (t == typeof(Decimal))
                {
                    return Decimal.Parse(textValue);
                }
                return textValue;
            }
        }

        private void ConfigureValidator(IWebParameter parameter)
        {
            SetValidator(parameter);
        }

        private void SetValidator(IWebParameter parameter)
        {
            Type t = parameter.Value.GetType();
            // Strings are not range-checked: the validator is switched off and only its type is
            // set.
            if (t == typeof(string))
            {
                Validator.Enabled = false;
                Validator.Type = GetValidatorType(t);
            }
            else
            {
                string minValue, maxValue, errorMessage;
                var webInputField = (parameter as WebInputField);
                if (webInputField != null)
                {
                    // Explicit bounds are used only when both Min and Max are present; otherwise
                    // GetDefaultMinMaxValue supplies both bounds and the message.
                    if (webInputField.Min == null || webInputField.Max == null)
                        errorMessage = GetDefaultMinMaxValue(t, out minValue, out maxValue);
                    else
                    {
                        // These bounds use plain ToString, so the validator and the message show
                        // the same text.
                        minValue = webInputField.Min.ToString();
                        maxValue = webInputField.Max.ToString();
                        errorMessage = CreateErrorMessage(t, webInputField.Min.ToString(), webInputField.Max.ToString());
                    }

                }
                else
                    errorMessage = GetDefaultMinMaxValue(t, out minValue, out maxValue);
                Validator.Type = GetValidatorType(t);
                Validator.MinimumValue = minValue;
                Validator.MaximumValue = maxValue;
                Validator.ErrorMessage = errorMessage;
            }
        }

        /// <summary>
        /// The validator's bounds use the "F" format while the message uses "E", so float limits
        /// appear in exponent form to the reader. Integral and decimal bounds ignore the format and
        /// read the same in both.
        /// </summary>
        private string GetDefaultMinMaxValue(Type type, out string minValue, out string maxValue)
        {
            minValue = GetMinValueByTypeToString(type, "F");
            maxValue = GetMaxValueByTypeToString(type, "F");
            return CreateErrorMessage(type, GetMinValueByTypeToString(type, "E"), GetMaxValueByTypeToString(type, "E"));

        }

        private string GetMinValueByTypeToString(Type type, string format)
        {
            // Reads _parameter rather than an argument, so these helpers assume the parameter
            // being configured is _parameter, as it is when called from SetTextBoxValue.
            var minMaxParam = _parameter as IMaxMin;
            if (type == typeof(Byte))
            {
                if (minMaxParam != null)
                {
                    var b = minMaxParam.Min;
                    // A bound is used only when its boxed type equals the value's type exactly: an
                    // Int32 value with a Min boxed as Int64 falls back to Int32.MinValue.
                    if (b is Byte)
                        return ((Byte)b).ToString();
                }
                return byte.MinValue.ToString();
            }
            if (type == typeof(Int16))
            {
                if (minMaxParam != null)
                {
                    object o = minMaxParam.Min;
                    if (o is Int16)
                        return ((Int16)o).ToString();
                }
                return short.MinValue.ToString();
            }
            if (type == typeof(Int32))
            {
                if (minMaxParam != null)
                {
                    object val = minMaxParam.Min;
                    if (val is Int32)
                        return ((Int32) val).ToString();
                }
                return Int32.MinValue.ToString();
            }
            if (type == typeof(Int64))
            {
                if (minMaxParam != null)
                {
                    object val = minMaxParam.Min;
                    if (val is Int64)
                        return ((Int64)val).ToString();
                }
                return Int64.MinValue.ToString();
            }
            if (type == typeof(Single))
            {
                if (minMaxParam != null)
                {
                    object val = minMaxParam.Min;
                    if (val is Single)
                        return ((Single)val).ToString(format);
                }
                return Single.MinValue.ToString(format);
            }
            if (type == typeof(Double))
            {
                if (minMaxParam != null)
                {
                    object val = minMaxParam.Min;
                    if (val is Double)
                        return ((Double) val).ToString(format);
                }
                return Single.MinValue.ToString(format);
            }
            if (type == typeof(Decimal))
            {
                if (minMaxParam != null)
                {
                    object val = minMaxParam.Min;
                    if (val is decimal)
                        return ((decimal) val).ToString();
                }
                return decimal.MinValue.ToString();
            }
            return string.Empty;
        }

        private string GetMaxValueByTypeToString(Type type, string format)
        {
            var minMaxParam = _parameter as IMaxMin;
            // Mirrors GetMinValueByTypeToString with Max and each type's MaxValue, under the same
            // exact-type rule.
            if (type == typeof(Byte))
            {
                if (minMaxParam != null)
                {
                    var b = minMaxParam.Max;
                    if (b is Byte)
                        return ((Byte)b).ToString();
                }
                return byte.MaxValue.ToString();
            }
            if (type == typeof(Int16))
            {
                if (minMaxParam != null)
                {
                    object o = minMaxParam.Max;
                    if (o is short)
                        return ((short)o).ToString();
                }
                return short.MaxValue.ToString();
            }
            if (type == typeof(Int32))
            {
                if (minMaxParam != null)
                {
                    object val = minMaxParam.Max;
                    if (val is Int32)
                        return ((Int32)val).ToString();
                }
                return Int32.MaxValue.ToString();
            }
            if (type == typeof(Int64))
            {
                if (minMaxParam != null)
                {
                    object val = minMaxParam.Max;
                    if (val is Int64)
                        return ((Int64)val).ToString();
                }
                return Int64.MaxValue.ToString();
            }
            if (type == typeof(Single))
            {
                if (minMaxParam != null)
                {
                    object val = minMaxParam.Max;
                    if (val is Single)
                        return ((Single)val).ToString(format);
                }
                return Single.MaxValue.ToString(format);
            }
            if (type == typeof(Double))
            {
                if (minMaxParam != null)
                {
                    object val = minMaxParam.Max;
                    if (val is Double)
                        return ((Double)val).ToString(format);
                }
                return Single.MaxValue.ToString(format);
            }
            if (type == typeof(Decimal))
            {
                if (minMaxParam != null)
                {
                    object val = minMaxParam.Max;
                    if (val is decimal)
                        return ((decimal)val).ToString();
                }
                return decimal.MaxValue.ToString();
            }
            return string.Empty;
        }

        private static ValidationDataType GetValidatorType(Type type)
        {
            ConstraintUtilities.NotNull(type, "type");

            // Byte, Int16 and Int32 validate as Integer. Int64 validates as Double, so fractional
            // text passes the validator and is then rounded by Value. Decimal uses Currency, and
            // any type outside this list throws NotSupportedException.
            if (type == typeof(byte) || type == typeof(Int16) || type == typeof(Int32))
                return ValidationDataType.Integer;
            if (type == typeof(Int64) || type == typeof(Single) || type == typeof(Double))
                return ValidationDataType.Double;
            if (type == typeof(Decimal))
                return ValidationDataType.Currency;
            if (type == typeof(string))
                return ValidationDataType.String;
            throw new NotSupportedException();
        }

        private static string CreateErrorMessage(Type type, string minValue, string maxValue)
        {
            // Strings get a fixed message; for other types, minValue and maxValue are passed as
            // format arguments 0 and 1 of the range message.
            if (type == typeof(string))
                return Strings.StringNotValid;

            return string.Format(Strings.ValidatorRangeError, minValue, maxValue);
        }

        protected override IWebParameter BuildParameter()
        {
            // An exception thrown while parsing in Value leaves BuildParameter before the
            // assignment, so the parameter keeps its old value.
            _parameter.Value = Value;
            return _parameter;
        }

        protected override void CheckParameter()
        {
            // The value must be non-null, since both Value and SetValidator call GetType on it,
            // and it must be of a type ConstraintUtilities accepts.
            ConstraintUtilities.NotNull(_parameter.Value, "_parameter.Value");
            ConstraintUtilities.CheckOfSupportedTypes(_parameter.Value);
            ValueTextBox.Attributes["ParameterID"] = ParametersUtilities.GuidToName(_parameter.Id);
        }
    }
}
