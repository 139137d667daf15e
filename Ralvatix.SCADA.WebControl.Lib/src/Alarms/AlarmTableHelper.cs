namespace Ralvatix.SCADA.WebControl.Lib.Alarms
{
	using System;
	using System.Collections.Generic;
	using System.Data;

	using Ralvatix.SCADA.WebControl.Lib.Resources;

	/// <summary>
	/// Класс для создания и обработки таблиц аварий и квитируемых аварий.
	/// </summary>
	public class AlarmTableHelper
	{
		/// <summary>
		/// Имя колонки приложения.
		/// </summary>
		public const string ProjectItemNameColumnName = "ProjectItemName";

		/// <summary>
		/// Имя колонки индекса аварии.
		/// </summary>
		public const string AlarmIndexColumnName = "AlarmIndex";

		/// <summary>
		/// Имя колонки признака: выделен/не выделен.
		/// </summary>
		public const string MarkColumnName = "Selected";

		/// <summary>
		/// Имя колонки ключа таблицы.
		/// </summary>
		public const string KeyColumnName = "Key";

		/// <summary>
		/// Имя колонки типа аварии.
		/// </summary>
		public const string AlarmTypeColumnName = "AlarmType";

		/// <summary>
		/// Представляет имя таблицы активных аварий.
		/// </summary>
		public const string AlarmTableName = "AlarmTable";

		/// <summary>
		/// Представляет имя таблица квитируемых аварий.
		/// </summary>
		public const string SelectedTableName = "SelectedAlarms";

		/// <summary>
		/// Создает таблицу активных аварий и заполняет колонки.
		/// </summary>
		/// <returns>Таблица активных аварий.</returns>
		public static DataTable CreateAlarmTable()
		{
			// Key auto-increments with the default seed 0 and step 1. Key is both unique and the
			// primary key, so it identifies a row apart from the ProjectItemName and AlarmIndex
			// pair.
			DataTable table = new DataTable(AlarmTableName);

			// ключевое поле колонки
			DataColumn columnKey = new DataColumn(KeyColumnName, typeof(int));
			
			// ключевое поле
			columnKey.AutoIncrement = true;

			// колонка приложения
			DataColumn columnProjectItemName = new DataColumn(ProjectItemNameColumnName, typeof(string));

			// поле индекса аварии
			DataColumn columnAlarmIndex = new DataColumn(AlarmIndexColumnName, typeof(int));
			
			// колонка выделенности аварий
			DataColumn columnAlarmMarked = new DataColumn(MarkColumnName, typeof(bool));
			
			// значение по умолчанию : не выделена
			columnAlarmMarked.DefaultValue = false;

			// подпись поля
			columnAlarmMarked.Caption = Strings.MarkColumnCaption;

			// колонка типа аварии
			DataColumn columnAlarmType = new DataColumn(AlarmTypeColumnName, typeof(string));

			// подпись поля
			columnAlarmType.Caption = Strings.AlarmTypeColumnCaption;

			columnKey.Unique = true; 

			// Добавление колонок
			table.Columns.Add(columnKey);
			table.Columns.Add(columnProjectItemName);
			table.Columns.Add(columnAlarmIndex);
			// Selected defaults to false, so new rows start unmarked.
			table.Columns.Add(columnAlarmMarked);
			table.Columns.Add(columnAlarmType);

			// первичный ключ колонки
			table.PrimaryKey = new DataColumn[] { table.Columns[KeyColumnName] };

			return table;
		}

		/// <summary>
		/// Создает таблицку квитируемых аварий и заполняет колонки.
		/// </summary>
		/// <returns>Таблица квитируемых аварий.</returns>
		public static DataTable CreateSelectedTable()
		{
			// Создадим таблицу квитирования аварий
			DataTable tableSelect = new DataTable(SelectedTableName);
			// The selected table holds only the identifying pair and has no key. Uniqueness
			// depends on the callers: AddMarkedColumn skips duplicates, but
			// CreateSelectedAllAlarms does not.
			DataColumn columnProjectItemName = new DataColumn(ProjectItemNameColumnName, typeof(string));
			DataColumn columnAlarmIndex = new DataColumn(AlarmIndexColumnName, typeof(int));

			tableSelect.Columns.Add(columnProjectItemName);
			tableSelect.Columns.Add(columnAlarmIndex);

			// Подтверждение изменений в таблице. 
			// В результате свойство RowState для всех строк устанавливается в 
			// Unchanged, а для всех свойство OriginalValuesэ устанавливается 
			// равное CurrentValues.
			tableSelect.AcceptChanges();

			return tableSelect;
		}

		/// <summary>
		/// Сливает таблицы квитируемых аварий с таблицей активных аварий (на физическом уровне). 
		/// <para>Устанавливает признак "выделен" в соответствущих строках таблицы активных аварий</para>
		/// <para>Удаляет строки таблицы квитируемых аварий, которых нет в таблице активных аварий.</para>
		/// </summary>
		/// <param name="selectedTable">Таблица квитируемых аварий.</param>
		/// <param name="alarmTable">Таблица активных аварий.</param>
		public static void MergeTables(DataTable selectedTable, DataTable alarmTable)
		{
			// Both tables must have ProjectItemName and AlarmIndex. alarmTable also needs the
			// Selected column. If it is missing, the row indexer throws ArgumentException on the
			// first match.
			CheckTableScheme(selectedTable);
			CheckTableScheme(alarmTable);

			// список строк на удаление
			List<DataRow> listToDelete = new List<DataRow>();

			//проход по строчкам
			foreach (DataRow rowOfSelectedTable in selectedTable.Rows)
			{
				//если текущая строчка не найдена в сравниваемой  таблице - отсечь ее
				DataRow rowOfActiveTable = FindRow(alarmTable, rowOfSelectedTable);
				// Selected rows whose alarm is no longer active are dropped. Matched active rows
				// are marked. Marks on active rows not in the selected table are left unchanged.
				if (rowOfActiveTable == null)
				{
					//эту строку удаляем
					listToDelete.Add(rowOfSelectedTable);
				}
				else
				{
					//строка найдена - пусть она будет выделена
					SetMarkRow(rowOfActiveTable, true);
				}
			}

			// Removal waits until after the loop because changing DataRowCollection while
			// enumerating it throws InvalidOperationException.
			foreach (DataRow row in listToDelete)
			{
				selectedTable.Rows.Remove(row);
			}
		}

		// Проверяет схему таблицы.
		private static void CheckTableScheme(DataTable table)
		{
			CheckColumnExisting(table, ProjectItemNameColumnName);
			CheckColumnExisting(table, AlarmIndexColumnName);
		}

		// Устанавливает признак выделенности в строке.
		private static void SetMarkRow(DataRow row, bool mark)
		{
			row[MarkColumnName] = mark;
		}

		/// <summary>
		/// Поиск строки в таблице, ориентируясь на имя приложения и индекс аварии.
		/// </summary>
		/// <param name="table">Искомая таблица.</param>
		/// <param name="row">Искомая строка.</param>
		/// <returns>Строка, удовлетворяющая критериям поиска.</returns>
		private static DataRow FindRow(DataTable table, DataRow row)
		{
			foreach (DataRow rowI in table.Rows)
			{
				// The boxed values are compared with Equals, so the types must match (string with
				// string, int with int). Each lookup is a linear scan, which makes MergeTables
				// cost rows times rows.
				if (row[ProjectItemNameColumnName].Equals(rowI[ProjectItemNameColumnName])
					&& row[AlarmIndexColumnName].Equals(rowI[AlarmIndexColumnName]))
				{
					return rowI;
				}
			}

			// Returns null when no row has the same pair.
			return null;
		}

		/// <summary>
		/// Обновляет признак выделенности по строке с заданным индексом для таблиц активных аварий и квитируемых аварий.
		/// </summary>
		/// <param name="alarmTable">Таблица активных аварий.</param>
		/// <param name="selectedAlarmTable">Таблица квитируемых аварий.</param>
		/// <param name="rowIndex">Индекс изменяемой строка таблицы активных аварий.</param>
		/// <param name="mark">Новый признак выделенности.</param>
		public static void UpdateMark(DataTable alarmTable, DataTable selectedAlarmTable, int rowIndex, bool mark)
		{
			// -1, the usual "no selection" index, and indexes past the end are ignored silently,
			// before any schema check.
			if (rowIndex > alarmTable.Rows.Count - 1 || rowIndex == -1)
			{
				return;
			}

			CheckTableScheme(alarmTable);
			// Requiring Key limits this call to tables shaped like the one CreateAlarmTable
			// builds.
			CheckColumnExisting(alarmTable, KeyColumnName);
			CheckTableScheme(selectedAlarmTable);

			// rowIndex is a position in alarmTable.Rows. It is not a Key value, nor a position in
			// a sorted or filtered view.
			DataRow changedRow = alarmTable.Rows[rowIndex];
			
			// The active row is marked first, and then the selected table is brought in step with
			// it.
			SetMarkRow(changedRow, mark);
			// Если должны отметить - добавим в таблицу выделенных аварий
			if (mark)
			{
				AddMarkedColumn(selectedAlarmTable, changedRow);
			}
			else
			{
				// Если должны "опустить" - уберем из таблицы выделенных аварий.
				RemoveMarkedColumn(selectedAlarmTable, changedRow);
			}
		}

		/// <summary>
		/// Проверяет существование колонки в таблице.
		/// </summary>
		/// <param name="table">Таблица.</param>
		/// <param name="columnName">Имя проверяемая колонки.</param>
		/// <exception cref="ArgumentException">Таблица должна содержать заданную колонку.</exception>
		private static void CheckColumnExisting(DataTable table, string columnName)
		{
			if (!table.Columns.Contains(columnName))
			{
				// The message is the localized text followed by the missing column name.
				throw new ArgumentException(string.Format("{0} {1}", Strings.TableMustHaveColumn, columnName));
			}
		}

		// Удаляет строку из таблицы выделенных аварий.
		private static void RemoveMarkedColumn(DataTable selectedAlarmTable, DataRow selectedRow)
		{
			// This is reached only when unmarking. A pair missing from the selected table is
			// left alone.
			DataRow rowToRemove = FindRow(selectedAlarmTable, selectedRow);
			if (rowToRemove != null)
			{
				selectedAlarmTable.Rows.Remove(rowToRemove);
			}
			// AcceptChanges after each edit leaves every row Unchanged, so the table never carries
			// pending changes.
			selectedAlarmTable.AcceptChanges();
		}

		// Добавляет строку в таблицу выделенных аварий.
		private static void AddMarkedColumn(DataTable selectedAlarmTable, DataRow selectedRow)
		{
			DataRow rowAlreadyInSelectedTable = FindRow(selectedAlarmTable, selectedRow);
			// A pair that is already present is not added again, so marking the same alarm twice
			// keeps one row.
			if (rowAlreadyInSelectedTable != null)
			{
				return;
			}

			DataRow addRow = selectedAlarmTable.NewRow();
			addRow[ProjectItemNameColumnName] = selectedRow[ProjectItemNameColumnName];
			addRow[AlarmIndexColumnName] = selectedRow[AlarmIndexColumnName];
			selectedAlarmTable.Rows.Add(addRow);
			selectedAlarmTable.AcceptChanges();
		}

		// Заполняет таблицу выделенных аварий.
		public static void CreateSelectedAllAlarms(DataTable alarmTable, DataTable selectedAlarmTable)
		{
			// The selected table is rebuilt from every active alarm, whatever their Selected
			// values. The Selected column of alarmTable is not touched, and duplicate pairs are
			// copied as they are.
			selectedAlarmTable.Clear();
			foreach (DataRow rowActiveAlarm in alarmTable.Rows)
			{
				DataRow row = selectedAlarmTable.NewRow();
				row[ProjectItemNameColumnName] = rowActiveAlarm[ProjectItemNameColumnName];
				row[AlarmIndexColumnName] = rowActiveAlarm[AlarmIndexColumnName];
				selectedAlarmTable.Rows.Add(row);
			}

			// A single AcceptChanges after the loop commits all the added rows at once.
			selectedAlarmTable.AcceptChanges();
		}
	}
}
