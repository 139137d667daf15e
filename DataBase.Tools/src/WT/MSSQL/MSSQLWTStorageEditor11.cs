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
	class MSSQLWTStorageEditor11 : MSSQLDBHelper, IWTStorageEditor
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
			// The final argument is false here and true in the methods that change data, so it
			// sets some per-call mode of the helper; every read method passes false.
			ExecuteDBAction(delegate(SqlConnection sqlConnection, SqlCommand sqlCommand)
				{
					sqlCommand.CommandText = "SELECT * FROM Keeper";
					using (SqlDataReader reader = sqlCommand.ExecuteReader())
					{
						if (reader != null)
						{
							while (reader.Read())
							{
								// Column 0 is the key and column 1 the Guid, so this depends on
								// the Keeper column order; a repeated key would make Add throw.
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
					// The id goes straight into the SQL text, which is possible because it is an
					// int that the check above has already made positive.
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
									// The out flag from AddAttribute is not used, so any attribute
									// the tag refuses is skipped without an error.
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
					// Name and Code go in as parameters while the id is formatted into the text.
					// The parameters stay on the command, so the later statements here also carry
					// them.
					sqlCommand.CommandText = string.Format("UPDATE Tag SET Name = @Name , Code = @Code WHERE IDTag = {0}",
						tag.ID);
					sqlCommand.Parameters.Add(new SqlParameter("@Name", tag.Name));
					sqlCommand.Parameters.Add(new SqlParameter("@Code", tag.Code));
					sqlCommand.ExecuteNonQuery();

					// This holds the ids stored for the tag. Each id the tag still has is removed
					// from the list, and whatever is left at the end gets deleted.
					List<int> availableAttributes = new List<int>();
					sqlCommand.CommandText = string.Format("SELECT IDAttr FROM Attribute WHERE IDTag = {0}", tag.ID);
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
						// An attribute in the tag that is not in the table is neither inserted nor
						// updated here.
						if (availableAttributes.Contains(tag[i].ID))
						{
							//обновление информации
							sqlCommand.CommandText =
								string.Format("UPDATE Attribute SET Trend = {1}, Type = {2} WHERE IDAttr = {0}",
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
						// This builds a comma list such as "5,9,12" for the IN clause. The list is
						// never empty here because of the check above.
						StringBuilder paramIDbuilder = new StringBuilder();
						paramIDbuilder.Append(availableAttributes[0]);
						for (int i = 1; i < availableAttributes.Count; i++)
						{
							paramIDbuilder.Append(string.Format(",{0}", availableAttributes[i]));
						}
						sqlCommand.CommandText =
							string.Format("DELETE FROM Attribute WHERE IDAttr IN ({0})", paramIDbuilder);
						sqlCommand.ExecuteNonQuery();
					}
				}, true);
		}

		/// <summary>
		/// Удалить ТЕГ (вместе со значениями в таблице точек)
		/// </summary>
		/// <param name="tagID">Id удаляемого тега</param>
		public void DeleteTag(int tagID)
		{
			Constraints.CheckParamPositive(tagID);

			ExecuteDBAction(delegate(SqlConnection sqlConnection, SqlCommand sqlCommand)
				{
					// Points go before the tag row, so no point rows are left referring to a tag
					// that has been removed.
					sqlCommand.CommandText = string.Format("DELETE FROM Point WHERE IDTag = {0}", tagID);
					sqlCommand.ExecuteNonQuery();
					sqlCommand.CommandText = string.Format("DELETE FROM Tag WHERE IDTag = {0}", tagID);
					sqlCommand.ExecuteNonQuery();
				}, true);
		}

		/// <summary>
		/// Удалить данные переданного Тега.
		/// </summary>
		/// <param name="tagID">Id тега данные для которого удаляются</param>
		public void DeletePoints(int tagID)
		{
			Constraints.CheckParamPositive(tagID);
			ExecuteDBAction(delegate(SqlConnection sqlConnection, SqlCommand sqlCommand)
				{
					sqlCommand.CommandText = string.Format("DELETE FROM Point WHERE IDTag = {0}", tagID);
					sqlCommand.ExecuteNonQuery();
				}, true);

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
	}
}
