namespace Ralvatix.SCADA.WebControl.Lib.Events
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Drawing;

	/// <summary>
	/// Класс для создания таблиц событий.
	/// </summary>
	public static class EventDataTableHelper
	{
		/// <summary>
		/// Имя таблицы
		/// </summary>
		public const string EventsTableName = "EventsdTableName";

		/// <summary>
		/// Имя столбца цвета фона
		/// </summary>
		public const string BackcolorColumnName = "BackcolorColumnName";

		/// <summary>
		/// Имя столбца цвета шрифта
		/// </summary>
		public const string ForeColorColumnName = "ForeColorColumnName";

		/// <summary>
		/// Создание таблицы событий и заполнение столбцов.
		/// </summary>
		/// <param name="columns">Коллекция имен свойств объекта DefEventsProtocolElement.</param>
		/// <returns>Созданная таблица.</returns>
		public static DataTable CreateTable(IEnumerable<string> columns)
		{
			DataTable table = new DataTable(EventsTableName);
			// Colors are stored as ARGB integers so Color.FromArgb can read them back. The two
			// service columns always come before the caller's columns.
			DataColumn dataColumnBackColor = new DataColumn(BackcolorColumnName, typeof(int));
			DataColumn dataColumnForeColor = new DataColumn(ForeColorColumnName, typeof(int));
			
			// Добавление колонок служебного назначения.
			table.Columns.Add(dataColumnBackColor);
			table.Columns.Add(dataColumnForeColor);

			// Добавим требуемые колонки
			foreach (string column in columns)
			{
				// Every requested column is typed string, whatever the source property's type. A
				// duplicate name, including either service column name, makes Columns.Add throw
				// DuplicateNameException.
				DataColumn dataColumn = new DataColumn(column, typeof(string));
				table.Columns.Add(dataColumn);
			}

			// Подтверждение изменений в таблице. 
			// В результате свойство RowState для всех строк устанавливается в 
			// Unchanged, а для всех свойство OriginalValuesэ устанавливается 
			// равное CurrentValues.
			table.AcceptChanges();

			// The table is returned with no rows.
			return table;
		}

		/// <summary>
		/// Задает значения цвета фона из соответствующей таблице колонки.
		/// </summary>
		/// <param name="dataRowView">Строка представления данных в таблице.</param>
		/// <returns>Цвет фона событий.</returns>
		public static Color GetRowBackColor(object dataRowView)
		{
			// The argument must be a DataRowView over a table from CreateTable. A DBNull in the
			// column makes the int cast throw. Example: a stored -65536 (0xFFFF0000) gives opaque
			// red.
			return Color.FromArgb((int)(dataRowView as DataRowView).Row[BackcolorColumnName]);
		}

		/// <summary>
		/// Задает значения цвета шрифта из соответствующей таблице колонки.
		/// </summary>
		/// <param name="dataRowView">Строка представления данных в таблице.</param>
		/// <returns>Цвет шрифта событий.</returns>
		public static Color GetRowForeColor(object dataRowView)
		{
			// This has the same contract as GetRowBackColor, but reads the text color column.
			return Color.FromArgb((int)(dataRowView as DataRowView).Row[ForeColorColumnName]);
		}
	}
}
