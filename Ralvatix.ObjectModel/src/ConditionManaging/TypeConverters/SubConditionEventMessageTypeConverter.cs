using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Ralvatix.ObjectModel.ConditionManaging.TypeConverters
{
    /// <summary>
    /// Represent type converter for alarm message.
    /// </summary>
    internal sealed class SubConditionEventMessageTypeConverter : TypeConverter
    {
        /// <summary>
        /// Overrides CanConvertFrom method.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="sourceType">A Type that represents the type you want to convert from.</param>
        /// <returns>True if conversion is possible, otherwise false.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only strings are accepted, matching the text box the editor returns.
            return (sourceType == typeof(string));
        }

        /// <summary>
        /// Overrides CanConvertTo method.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="destinationType">A Type that represents the type you want to convert to.</param>
        /// <returns>True if conversion is possible, otherwise false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Only string is named as a target type; ConvertTo itself is not overridden here.
            return (destinationType == typeof(string));
        }

        /// <summary>
        /// Overrides ConvertFrom method. Performs conversion from string value into SubConditionEventMessage type.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">The System.Globalization.CultureInfo to use as the current culture.</param>
        /// <param name="value">The Object to convert.</param>
        /// <returns>Converted object.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string inputString = value as string;
            // Null or empty input falls through to the base converter.
            if (!string.IsNullOrEmpty(inputString))
            {
                // Input whose first character is numeric is read as a dictionary id with optional
                // parameters, anything else as literal message text.
                if (char.IsNumber(inputString[0]))
                {
                    int dictionaryId;

                    // Splitting on commas gives, for example, "12,{Value},{Pos}" as the id "12"
                    // plus two parameters.
                    Regex regex = new Regex(",");
                    string[] messageIdParams = regex.Split(inputString);
                    List<string> optionalParams = new List<string>();

                    if (messageIdParams.Length == 1)
                    {
                        // An input like "12abc" starts with a digit but fails to parse, so it is
                        // kept as literal text.
                        if (int.TryParse(messageIdParams[0], out dictionaryId))
                        {
                            return new SubConditionEventMessage(dictionaryId, null);
                        }
                        else
                        {
                            SubConditionEventMessage eventMessage = new SubConditionEventMessage(inputString, null);
                            return eventMessage;
                        }
                    }
                    else if (messageIdParams.Length > 1 && int.TryParse(messageIdParams[0], out dictionaryId))
                    {
                        // Negative ids are not accepted, and such input falls through to the base
                        // converter.
                        if (dictionaryId > -1)
                        {
                            for (int index = 1; index < messageIdParams.Length; index++)
                            {
                                string messageIdParam = messageIdParams[index];
                                // Spaces and braces are trimmed from each parameter, so " {Value}"
                                // becomes "Value".
                                string optionalParam = messageIdParam.Trim(' ', '{', '}');
                                optionalParams.Add(optionalParam);
                            }
                            return new SubConditionEventMessage(dictionaryId, optionalParams);
                        }
                    }
                    else
                    {
                        return new SubConditionEventMessage(inputString, null);
                    }
                }
                else
                {
                    // this is text
                    List<string> optionalParams = new List<string>();
                    string text = inputString;
                    // Each pass takes the first braced name and drops the text up to its closing
                    // brace; "Level {Value} at {Pos}" yields Value and Pos.
                    while (text.Length != 0)
                    {
                        int indexLeft = text.IndexOf('{');
                        int indexRight = text.IndexOf('}', indexLeft + 1);
                        // The scan stops when no opening brace is followed by a closing brace.
                        if (indexLeft >= 0 && indexRight > 0)
                        {
                            string param = text.Substring(indexLeft + 1, indexRight - indexLeft - 1);
                            optionalParams.Add(param);
                            text = text.Remove(0, indexRight + 1);
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (optionalParams.Count > 0)
                    {
                        return new SubConditionEventMessage(inputString, optionalParams);
                    }
                    else
                    {
                        return new SubConditionEventMessage(inputString, null);
                    }
                }
            }
            // Input that matched none of the cases above is passed to the base converter.
            return base.ConvertFrom(context, culture, value);
        }
    }
}
