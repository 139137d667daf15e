using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using Ralvatix.Tools.Utilities;
using Ralvatix.TDS.Tools.DataKeeper;

namespace DataBase.Tools.WT.MSSQL
{
	/// <summary>
	/// Структура объекта для проведения редактирования БД.
	/// </summary>
	class MSSQLWTStorageEditor12 : MSSQLDBHelper, IWTStorageEditor
	{
		#region IWTStorageEditor Members

		/// <summary>
		/// Строка подключения к БД. Настройка и получение соответствующего им параметра.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				return DBConnectionString;
			}
			set
			{
				DBConnectionString = value;
			}
		}

		/// <summary>
		/// Получить список вводов из архива.
		/// </summary>
		/// <returns>Коллекция всех вводов.</returns>
		public Dictionary<int, System.Guid> GetStorageKeeper()
		{
			Dictionary<int, System.Guid> keepers = new Dictionary<int, System.Guid>();
			// The read methods are the same as in version 11. The differences are the IDAttribute
			// column name and points split across monthly tables.
			ExecuteDBAction(delegate(SqlConnection sqlConnection, SqlCommand sqlCommand)
				{
					sqlCommand.CommandText = "SELECT * FROM Keeper";
					using (SqlDataReader reader = sqlCommand.ExecuteReader())
					{
						if (reader != null)
						{
							while (reader.Read())
							{
								keepers.Add(reader.GetInt32(0), reader.GetGuid(1));
							}
						}
					}
				}, false);

			return keepers;
		}

		/// <summary>
		/// Получить список параметров для задданого ввода
		/// </summary>
		/// <param name="keeperID">Вывод для которого запрашивается список параметров</param>
		/// <returns>Список всех параметров по списку вводов</returns>
		public List<KeeperTag> GetStorageTag(int keeperID)
		{
			Constraints.CheckParamPositive(keeperID);

			List<KeeperTag> tags = new List<KeeperTag>();
			ExecuteDBAction(delegate(SqlConnection sqlConnection, SqlCommand sqlCommand)
				{
					sqlCommand.CommandText = string.Format("SELECT * FROM Tag WHERE IDKeeper = {0}", keeperID);
					using (SqlDataReader reader = sqlCommand.ExecuteReader())
					{
						if (reader != null)
						{
							while (reader.Read())
							{
								KeeperTag tag = new KeeperTag();
								tag.ID = reader.GetInt32(0);
								tag.Name = reader.GetString(2);
								tag.Code = reader.GetString(3);
								tags.Add(tag);
							}
						}
					}

					//готовим список атрибутов для тегов
					for (int i = 0; i < tags.Count; i++)
					{
						sqlCommand.CommandText = string.Format("SELECT * FROM Attribute WHERE IDTag = {0}", tags[i].ID);
						using (SqlDataReader reader = sqlCommand.ExecuteReader())
						{
							if (reader != null)
							{
								while (reader.Read())
								{
									KeeperTagAttribute tagAttribute = new KeeperTagAttribute();
									tagAttribute.ID = reader.GetInt32(0);
									tagAttribute.Name = reader.GetString(2);
									tagAttribute.IsTrend = reader.GetBoolean(3);
									tagAttribute.Type = (KeeperValueType)reader.GetInt32(4);
									bool out0;
									tags[i].AddAttribute(tagAttribute, out out0);
								}
							}
						}
					}
				}, false);

			return tags;
		}

		/// <summary>
		/// Обновить информацию о теге для ввода после редактирования.
		/// </summary>
		/// <param name="tag">Обновляемый тег</param>
		public void UpdateTag(KeeperTag tag)
		{
			Constraints.CheckNotNull(tag, "tag");

			ExecuteDBAction(delegate(SqlConnection sqlConnection, SqlCommand sqlCommand)
				{
					sqlCommand.CommandText = string.Format("UPDATE Tag SET Name = @Name , Code = @Code WHERE IDTag = {0}",
						tag.ID);
					sqlCommand.Parameters.Add(new SqlParameter("@Name", tag.Name));
					sqlCommand.Parameters.Add(new SqlParameter("@Code", tag.Code));
					sqlCommand.ExecuteNonQuery();

					List<int> availableAttributes = new List<int>();
					// In this schema the key column is IDAttribute, while version 11 uses IDAttr.
					sqlCommand.CommandText = string.Format("SELECT IDAttribute FROM Attribute WHERE IDTag = {0}", tag.ID);
					using (SqlDataReader reader = sqlCommand.ExecuteReader())
					{
						if (reader != null)
						{
							while (reader.Read())
							{
								availableAttributes.Add(reader.GetInt32(0));
							}
						}
					}

					//проходим весь список атрибутов указанного тега.
					//те, что доступны в таблице - обновляем информацию.
					for (int i = 0; i < tag.AttributesCount; i++)
					{
						if (availableAttributes.Contains(tag[i].ID))
						{
							//обновление информации
							sqlCommand.CommandText =
								string.Format("UPDATE Attribute SET Trend = {1}, Type = {2} WHERE IDAttribute = {0}",
								tag[i].ID, Convert.ToInt32(tag[i].IsTrend), Convert.ToInt32(tag[i].Type));
							sqlCommand.ExecuteNonQuery();

							availableAttributes.Remove(tag[i].ID);
						}
					}

					//если в availableAttributes остались значения - то значит
					//что они больше не входят в список атрибутов тега,
					//а значит должны быть удалены из таблицы, т.к. более не действуют
					if (availableAttributes.Count > 0)
					{
						StringBuilder paramIDBuilder = new StringBuilder();
						paramIDBuilder.Append(availableAttributes[0]);
						for (int i = 1; i < availableAttributes.Count; i++)
						{
							paramIDBuilder.Append(string.Format(",{0}", availableAttributes[i]));
						}
						sqlCommand.CommandText =
							string.Format("DELETE FROM Attribute WHERE IDAttribute IN ({0})", paramIDBuilder);
						sqlCommand.ExecuteNonQuery();
					}
				}, true);
		}

		/// <summary>
		/// Удалить ТЕГ (вместе со значениями в таблицах точек)
		/// </summary>
		/// <param name="tagID">Id удаляемого тега</param>
		public void DeleteTag(int tagID)
		{
			// Unlike version 11, there is no positive check on tagID, and the helper is called
			// with false even though this deletes rows.
			List<DateTime> tables = new List<DateTime>();
			ExecuteDBAction(delegate(SqlConnection sqlConnection, SqlCommand sqlCommand)
				{
					// This gives the start dates of all archive tables, oldest first. Each date
					// names one Point_ table.
					FillArhiveTableList(sqlCommand, tables);
					for (int i = 0; i < tables.Count; i++)
					{
						sqlCommand.CommandText = string.Format("DELETE FROM Point_{0} WHERE IDTag = {1}",
							GetTableTimeFormat(tables[i]), tagID);
						sqlCommand.ExecuteNonQuery();
					}
					// The tag row is removed only after all its points have been deleted from
					// every monthly table.
					sqlCommand.CommandText = string.Format("DELETE FROM Tag WHERE IDTag = {0}", tagID);
					sqlCommand.ExecuteNonQuery();
				}, false);
		}

		/// <summary>
		/// Удалить данные переданного Тега.
		/// </summary>
		/// <param name="tagID">Id тега данные для которого удаляются</param>
		public void DeletePoints(int tagID)
		{
			List<DateTime> tables = new List<DateTime>();
			ExecuteDBAction(delegate(SqlConnection sqlConnection, SqlCommand sqlCommand)
				{
					// If TableList is empty, the loop does nothing and no points are deleted.
					FillArhiveTableList(sqlCommand, tables);
					for (int i = 0; i < tables.Count; i++)
					{
						sqlCommand.CommandText = string.Format("DELETE FROM Point_{0} WHERE IDTag = {1}",
							GetTableTimeFormat(tables[i]), tagID);
						sqlCommand.ExecuteNonQuery();
					}
				}, false);
		}

		/// <summary>
		/// Проверить наличие тега с определённым именем.
		/// </summary>
		/// <param name="keeperID">Источник данных. Ввод.</param>
		/// <param name="newName">Имя тега.</param>
		/// <returns>true - тег с переданным именем уже существует; 
		/// false - тега с переданным именем не сузествует.</returns>
		public bool TagNameExists(int keeperID, string newName)
		{
			Constraints.CheckParamPositive(keeperID);
			Constraints.CheckNotNullOrEmpty(newName, "newName");

			bool result = false;
			ExecuteDBAction(delegate(SqlConnection sqlConnection, SqlCommand sqlCommand)
				{
					sqlCommand.CommandText = string.Format("SELECT COUNT(*) FROM Tag WHERE Name = @Name AND IDKeeper = {0}",
						keeperID);
					sqlCommand.Parameters.Add(new SqlParameter("@Name", newName));
					result = ReadInt32Value(sqlCommand) != 0;
				}, false);
			return result;
		}

		#endregion IWTStorageEditor Members

		#region Методички

		/// <summary>
		/// Заполнить список имен таблиц с данными WT
		/// </summary>
		/// <param name="sqlCommand">Объект команды</param>
		/// <param name="tables">Список имен таблиц</param>
		private void FillArhiveTableList(SqlCommand sqlCommand, List<DateTime> tables)
		{
			Constraints.CheckNotNull(tables, "tables");

			// This keeps the caller's list so it can be restored if a date cannot be read.
			List<DateTime> tempList = new List<DateTime>();
			tempList.AddRange(tables);
			tables.Clear();
			sqlCommand.CommandText = "SELECT StartDate FROM TableList ORDER BY StartDate ASC";
			using (SqlDataReader reader = sqlCommand.ExecuteReader())
			{
				if (reader != null)
				{
					while (reader.Read())
					{
						// If one row fails to read, the list goes back to its old contents and
						// the error is passed on. No later rows are read.
						try
						{
							tables.Add(reader.GetDateTime(0));
						}
						catch (System.Data.Common.DbException)
						{
							tables.Clear();
							tables.AddRange(tempList);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Получить правильный формат имени таблицы по введённому времени
		/// </summary>
		/// <param name="pointTime">Время</param>
		/// <returns>Правильный формат имени таблицы</returns>
		private static string GetTableTimeFormat(DateTime pointTime)
		{
			// The time is first converted through MSSQLWTStorageTools.GetSQLServerTime, so the
			// table suffix comes from the converted value.
			DateTime tableTime = MSSQLWTStorageTools.GetSQLServerTime(pointTime);
			// Year and month are written without padding, so March 2015 gives "20153" and November
			// gives "201511".
			return string.Format("{0}{1}", tableTime.Year, tableTime.Month);
		}

		#endregion Методички
	}
}
