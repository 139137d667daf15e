using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace Ralvatix.SCADA.WebControl.Lib.Parameters
{
    /// <summary>
    /// Преобразования параметров вида для страниц сайта.
    /// </summary>
    public static class ParametersUtilities
    {
        /// <summary>
        /// Имя параметра для разметки и XML: идентификатор без разделителей с префиксом '_'.
        /// </summary>
        public static string GuidToName(Guid id)
        {
            return "_" + id.ToString("N");
        }

        /// <summary>
        /// Значение параметра в виде строк: строки таблицы множественного значения (второй столбец -
        /// значение, первый - подпись), элементы списка или одно значение.
        /// </summary>
        public static string[] ConvertToArrayString(object value, Type type, CultureInfo culture)
        {
            var result = new List<string>();
            DataTable table = value as DataTable;
            if (table != null)
            {
                foreach (DataRow row in table.Rows)
                {
                    result.Add(Convert.ToString(row[table.Columns.Count > 1 ? 1 : 0], culture));
                }
            }
            else if (value is IEnumerable && !(value is string))
            {
                foreach (object item in (IEnumerable)value)
                {
                    result.Add(Convert.ToString(item, culture));
                }
            }
            else
            {
                result.Add(Convert.ToString(value, culture));
            }
            return result.ToArray();
        }
    }
}
