/*
 * Parses a string into a SubConditionDescription for property editing. Text starting with a
 * numeric character is read as a dictionary id, optionally followed by comma-separated property
 * names. Other text is kept whole, and the names inside braces are collected as its properties.
 * Null or empty input goes to the base converter, which throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Globalization;

namespace Ralvatix.ObjectModel.ConditionManaging.TypeConverters
{
    internal sealed class SubConditionDescriptionTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (sourceType == typeof(String));
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return (destinationType == typeof(String));
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string strValue = value as string;
            if (!String.IsNullOrEmpty(strValue))
            {
                // Char.IsNumber also accepts numeric characters other than ASCII digits. When such
                // text does not parse as Int32 it is kept as text; for example, "12abc" gives a
                // text description with no properties.
                if (Char.IsNumber(strValue[0]))
                {
                    Int32 valueId;
                    Regex regex = new Regex(",");
                    string[] resources = regex.Split(strValue);
                    List<string> lstProps = new List<string>();
                    if (resources.Length == 1)
                    {
                        // A lone number becomes an id without properties; for example, "12" gives
                        // id 12.
                        if (Int32.TryParse(resources[0], out valueId))
                        {
                            return new SubConditionDescription(valueId, null);
                        }
                        else return new SubConditionDescription(strValue, null);
                    }
                    else if (resources.Length > 1)
                    {
                        // For example "7, {a}, b" gives id 7 and properties ["a", "b"]. If the
                        // first part is not a non-negative integer, the text is kept as it is.
                        if (Int32.TryParse(resources[0], out valueId) && (valueId > -1))
                        {
                            for (int i = 1; i < resources.Length; i++)
                            {
                                string res = resources[i];
                                // Spaces and braces are trimmed only from the ends, so " {a b} "
                                // gives "a b".
                                string prop = res.Trim(new char[] { ' ', '{', '}' });
                                lstProps.Add(prop);
                            }
                            return new SubConditionDescription(valueId, lstProps);
                        }
                        return new SubConditionDescription(strValue, null);
                    }
                }
                else
                {
                    List<string> lstProps = new List<string>();
                    string residualValue = strValue;
                    // Example: "Level {a} above {b}" collects "a" and then "b", while the
                    // description keeps the full text. "{}" yields an empty property name, and
                    // text without a complete pair yields no properties.
                    while (residualValue.Length > 0)
                    {
                        int startPos = residualValue.IndexOf('{');
                        int finishPos = (startPos >= 0) ? residualValue.IndexOf('}', startPos) : -1;
                        // The '}' is searched only after the '{'. If either is missing, the scan
                        // ends. For example "{a} x" collects ["a"].
                        if ((startPos >= 0) && (finishPos > startPos))
                        {
                            string prop = residualValue.Substring(startPos + 1, finishPos - startPos - 1);
                            lstProps.Add(prop);
                            residualValue = residualValue.Remove(0, finishPos + 1);
                        }
                        else break;
                    }
                    if (lstProps.Count > 0)
                    {
                        return new SubConditionDescription(strValue, lstProps);
                    }
                    else return new SubConditionDescription(strValue, null);
                }
            }
            
            return base.ConvertFrom(context, culture, value);
        }
    }
}
