/*
 * Builds default column print settings for event protocols, one entry per value of a column enum,
 * and converts the printing alignment enum to the GDI+ StringAlignment that AlarmsPrintDocument
 * uses to draw cells.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.ObjectModel.AlarmService.AlarmLog;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmService.Printing
{
	/// <summary>
	/// Класс для получения унифицированных наизвний параметров форматов печати выборки событий. Также перечисление
	/// колонок, входящих в формат печати.
	/// </summary>
	public class EventsProtocolColumnsHelper
	{
		/// <summary>
		/// Each enum value gets a left-aligned column with floor(100 / count) percent. With six
		/// values each gets 16, a total of 96, so AlarmsPrintDocument rejects the set unless the
		/// percentages are adjusted.
		/// </summary>
		public static ColumnPrintSettings[] GetColumns()
		{
			ColumnPrintSettings[] allColumns = new ColumnPrintSettings[Enum.GetValues(typeof(ColumnType)).Length];
			int defaultPercentage = (int)Math.Floor((double)100 / Enum.GetValues(typeof(ColumnType)).Length);
			int i = 0;
			foreach(ColumnType columnType in Enum.GetValues(typeof(ColumnType)))
			{
				ColumnPrintSettings columnSettings = new ColumnPrintSettings();
				columnSettings.ColumnType						= columnType;
				columnSettings.Alignment						= StringPrintingAlignment.Left;
				columnSettings.Percentage						= defaultPercentage;
				allColumns[i] = columnSettings;
				i++;
			}
			return allColumns;
		}

        /// <summary>
        /// Column for alarm log
        /// </summary>
		/// <returns></returns>
		public static ColumnPrintSettings[] GetAlarmColumns()
		{
			// This array really holds AlarmColumnPrintSettings, the type AlarmsPrintDocument casts
			// to. Because of array covariance, storing a plain ColumnPrintSettings in it throws
			// ArrayTypeMismatchException.
			AlarmColumnPrintSettings[] allColumns = new AlarmColumnPrintSettings[Enum.GetValues(typeof(AlarmLogItemColumnType)).Length];
			int defaultPercentage = (int)Math.Floor((double)100 / Enum.GetValues(typeof(AlarmLogItemColumnType)).Length);
			int i = 0;
			foreach(AlarmLogItemColumnType columnType in Enum.GetValues(typeof(AlarmLogItemColumnType)))
			{
				AlarmColumnPrintSettings columnSettings = new AlarmColumnPrintSettings();
				columnSettings.ColumnType = columnType;
				columnSettings.Alignment = StringPrintingAlignment.Left;
				columnSettings.Percentage = defaultPercentage;
				allColumns[i] = columnSettings;
				i++;
			}
			return allColumns;
		}

		/// <summary>
		/// Left maps to Near and Right to Far. Any value outside the three handled cases throws
		/// NotImplementedException.
		/// </summary>
		public static StringAlignment ConvertToSystemStringAlignment(StringPrintingAlignment printingAlignment)
		{
			switch(printingAlignment)
			{
				case StringPrintingAlignment.Center:
					return StringAlignment.Center;
				case StringPrintingAlignment.Left:
					return StringAlignment.Near;
				case StringPrintingAlignment.Right:
					return StringAlignment.Far;
				default:
					throw new NotImplementedException(Resources.Strings.EnumIsNotExisting);
			}
		}
	}
}
