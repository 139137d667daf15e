/*
 * Converts, validates, compares and labels values according to a COM VarEnum type code. Each
 * method switches on the type code and uses System.Convert to bring values to the matching .NET
 * type. Unsigned, signed, decimal and currency, floating point, boolean, date and string codes
 * have cases, and other codes fall to a default branch. The methods share no state except the
 * fixed set of accepted boolean spellings, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Ralvatix.TDS.Tools
{	
	/// <summary>
	/// Converter
	/// </summary>
	public static class ConverterWT
    {
        /// <summary>
        /// Spellings accepted for VT_BOOL by IsCorrectConvertToType; the default comparer is
        /// case-sensitive, so only "True", "False", "true" and "false" pass, while "TRUE" or "1" do
        /// not.
        /// </summary>
        private static readonly HashSet<string> boolValues = new HashSet<string>()
        {
            bool.FalseString, 
            bool.TrueString,
            "false", 
            "true"
        };

        /// <summary>
        /// IConvertible values such as numbers and dates are formatted with the invariant culture,
        /// so 1.5 becomes "1.5" whatever the current culture; other objects use their own ToString,
        /// and a null value reaches value.ToString() and throws.
        /// </summary>
        public static string ToStringWithInvariantCulture(object value)
        {
            IConvertible convertible = value as IConvertible;
            string retVal = convertible != null ? convertible.ToString(System.Globalization.CultureInfo.InvariantCulture) : value.ToString();
            return retVal;
        }

        /// <summary>
        /// Проверяет правильность конвертирования значения val в тип type
        /// </summary>
        /// <param name="val">Значение, которое проверяется на корректность конвертирования</param>
        /// <param name="type">Тип, в который посковлся проверять конвертирование</param>
        /// <param name="convertedValue">Значения, привденное к типу type</param>
        /// <returns>true - если конвертирование прошло корректно, false - в противном случае</returns>
        public static bool IsCorrectConvertToType(object val, VarEnum type, out object convertedValue)
        {
            // Any conversion failure, such as a bad format, an overflow or an invalid cast, is
            // caught below and reported as false; for example "300" with VT_UI1 overflows a byte
            // and returns false.
            try
            {
                switch (type)
                {
                    case VarEnum.VT_UI1:
                        convertedValue = Convert.ToByte(val);
                        break;

                    case VarEnum.VT_UI2:
                        convertedValue = Convert.ToUInt16(val);
                        break;

                    case VarEnum.VT_UI4:
                    case VarEnum.VT_UINT:
                        convertedValue = Convert.ToUInt32(val);
                        break;

                    case VarEnum.VT_UI8:
                        convertedValue = Convert.ToUInt64(val);
                        break;
                        
                    case VarEnum.VT_I1:
                        convertedValue = Convert.ToSByte(val);
                        break;

                    case VarEnum.VT_I2:
                        convertedValue = Convert.ToInt16(val);
                        break;

                    case VarEnum.VT_I4:
                    case VarEnum.VT_INT:
                        convertedValue = Convert.ToInt32(val);
                        break;

                    case VarEnum.VT_I8:
                        convertedValue = Convert.ToInt64(val);
                        break;
                        
                    case VarEnum.VT_DECIMAL:
                    case VarEnum.VT_CY:
                        convertedValue = Convert.ToDecimal(val);
                        break;

                    case VarEnum.VT_R4:
                        float valSingle = Convert.ToSingle(val);
                        convertedValue = valSingle;
                        // NaN and infinity are rejected after the conversion succeeded, yet
                        // convertedValue still holds the converted number on this false return.
                        if (Single.IsNaN(valSingle) || 
                            Single.IsInfinity(valSingle))
                        {
                            return false;
                        }
						break;

                    case VarEnum.VT_R8:
                        double valDouble = Convert.ToDouble(val);
                        convertedValue = valDouble;
                        // Same rule as VT_R4, for doubles.
                        if (Double.IsNaN(valDouble) ||
                            Double.IsInfinity(valDouble))
                        {
                            return false;
                        }
						break;

                    case VarEnum.VT_BOOL:
						// VT_BOOL is checked by text only: the value's string form is looked up in
						// boolValues, and that string, not a bool, is returned in convertedValue;
						// a null val throws here and ends in the catch.
						string s = val.ToString();
						convertedValue = s;

                        if (!boolValues.Contains(s))
                            return false;
						break;

                    case VarEnum.VT_DATE:
                    case VarEnum.VT_FILETIME:
                        convertedValue = Convert.ToDateTime(val);
                        break;

                    case VarEnum.VT_BSTR:
                    case VarEnum.VT_LPSTR:
                    case VarEnum.VT_LPWSTR:						
						convertedValue = Convert.ToString(val);                        
						break;

                    default:
						// Unsupported type codes report false with a null result, while a failed
						// conversion reports false with an empty string, so the two cases differ
						// in convertedValue.
						convertedValue = null;
                        return false;
                }
            }
            catch (Exception)
            {
				convertedValue = string.Empty;
                return false;
            }

            // Reached only when the chosen branch converted without an exception and passed its
            // extra check.
            return true;
        }
        /// <summary>
        /// Получить название типа класса DataGridViewNextCell по типу тэга WT
        /// </summary>
        /// <param name="typeOfTag">Тип тэга WT</param>
        /// <returns>Наименование типа для класса DataGridViewNextCell</returns>
        public static string GetStringType(VarEnum typeOfTag)
        {
            // Returns a Russian display label for the type code; VT_CY shares the VT_R8 label, and
            // codes without a case, including VT_DECIMAL and VT_FILETIME which the other methods
            // handle, get the default label.
            switch (typeOfTag)
            {
                case VarEnum.VT_R8:
                    return "Восьмибайтовое с плавающей точкой";
                case VarEnum.VT_CY:
                    return "Восьмибайтовое с плавающей точкой";
                case VarEnum.VT_R4:
                    return "Четырехбайтовое с плавающей точкой";
                case VarEnum.VT_I2:
                    return "Двухбайтовое целое";
                case VarEnum.VT_INT:
                case VarEnum.VT_I4:
                    return "Четырехбайтовое целое";
                case VarEnum.VT_UI8:
                    return "Восьмибайтовое беззнаковое целое";
                case VarEnum.VT_I8:
                    return "Восьмибайтовое целое";
                case VarEnum.VT_I1:
                    return "Байт";
                case VarEnum.VT_UI2:
                    return "Двухбайтовое беззнаковое целое";
                case VarEnum.VT_UINT:
                case VarEnum.VT_UI4:
                    return "Четырехбайтовое беззнаковое целое";
                case VarEnum.VT_UI1:
                    return "Беззнаковый байт";
                case VarEnum.VT_BOOL:
                    return "Булевый";
                case VarEnum.VT_DATE:
                    return "Дата";
                case VarEnum.VT_BSTR:
                case VarEnum.VT_LPSTR:
                case VarEnum.VT_LPWSTR:
                    return "Строка";
                default:
                    return "Неизвестный";
            }


        }
        /// <summary>
        /// Получение значения типа bool из строки, представляющей целое число
        /// </summary>
        /// <param name="value">Строка, представляющая целое число</param>
        /// <returns>true - если строка не равна нулю, в противном случае - false</returns>
        public static bool ConvertToBooleanOnIntValue(string value)
        {
            // Only the exact string "0" gives false under ordinal comparison; any other text, such
            // as "00", " 0" or null, gives true.
            return (0 == StringComparer.Ordinal.Compare(value, "0")) ? false : true;
        }
        /// <summary>
        /// Проверка двух значений на равенство
        /// </summary>
        /// <param name="val1">Первое значение</param>
        /// <param name="val2">Второе значение</param>
        /// <param name="typeOfValues">Тип данных значений</param>
        /// <returns>true - если значения равны, false - в противном случае</returns>
        public static bool TwoValuesIsEqual(object val1, object val2, VarEnum typeOfValues)
        {
            // Both values are converted to the .NET type of the code before comparing, so for
            // VT_I4 the int 5 and the string "5" are equal; conversion errors are not caught here
            // and reach the caller.
            switch (typeOfValues)
            {
                case VarEnum.VT_UI1:
                    return Convert.ToByte(val1) == Convert.ToByte(val2);
                case VarEnum.VT_UI2:
                    return Convert.ToUInt16(val1) == Convert.ToUInt16(val2);
                case VarEnum.VT_UI4:
                case VarEnum.VT_UINT:
                    return Convert.ToUInt32(val1) == Convert.ToUInt32(val2);
                case VarEnum.VT_UI8:
                    return Convert.ToUInt64(val1) == Convert.ToUInt64(val2);
                case VarEnum.VT_I1:
                    return Convert.ToSByte(val1) == Convert.ToSByte(val2);
                case VarEnum.VT_I2:
                    return Convert.ToInt16(val1) == Convert.ToInt16(val2);
                case VarEnum.VT_I4:
                case VarEnum.VT_INT:
                    return Convert.ToInt32(val1) == Convert.ToInt32(val2);
                case VarEnum.VT_I8:
                    return Convert.ToInt64(val1) == Convert.ToInt64(val2);
                case VarEnum.VT_CY:
                case VarEnum.VT_DECIMAL:
                    return Convert.ToDecimal(val1) == Convert.ToDecimal(val2);
                case VarEnum.VT_R4:
                    // Floating-point codes compare with an absolute tolerance of 1e-10: for VT_R8,
                    // 0.1 + 0.2 and 0.3 differ by about 5.6e-17 and count as equal.
                    return Math.Abs(Convert.ToSingle(val1) - Convert.ToSingle(val2)) <= 1e-10;
                case VarEnum.VT_R8:
                    return Math.Abs(Convert.ToDouble(val1) - Convert.ToDouble(val2)) <= 1e-10;
                case VarEnum.VT_BOOL:
                    bool retVal;
                    // If converting either value to bool throws, both are compared again through
                    // their string forms, which Convert.ToBoolean parses; an exception from that
                    // second attempt propagates.
                    try
                    {
                        retVal = (Convert.ToBoolean(val1) == Convert.ToBoolean(val2));
                    }
                    catch
                    {
                        retVal = (Convert.ToBoolean(val1.ToString()) == Convert.ToBoolean(val2.ToString()));
                    }
                    return retVal;
                case VarEnum.VT_DATE:
                case VarEnum.VT_FILETIME:
                    return Convert.ToDateTime(val1) == Convert.ToDateTime(val2);
                case VarEnum.VT_BSTR:
                case VarEnum.VT_LPSTR:
                case VarEnum.VT_LPWSTR:
                    // String codes need actual strings: these casts throw InvalidCastException for
                    // other types, while two nulls compare equal.
                    string s1 = (string)val1;
                    string s2 = (string)val2;
                    return string.Equals(s1, s2, StringComparison.InvariantCulture);
                default:
                    // Codes without a case never compare equal, even for identical values.
                    return false;
            }
        }
	}
}
