/*
 * Keeps time-stamped tag values in a SQL Server database, with one set of archive tables per
 * calendar month beside shared Keeper, KeepersProperties, Tag, Attribute and TableList tables.
 * Callers set it up with Initialize and create or check the database with CreateDB or CheckDB.
 * They then register a keeper with RegisterDataKeeper, load its tags with PrepareForInsertTags
 * before InsertTag, and write samples with WritePoint. Writes create missing month tables on
 * demand and record each in TableList, whose start dates drive every read and cleanup that picks
 * tables by month. Old rows are removed one slice at a time by DeletePoint, after each WritePoint
 * or in a loop from CleanDB.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;
using System.Data.SqlClient;
using System.Data;
using System.Collections;
using System.Data.Common;
using Ralvatix.TDS.Tools.DataKeeper;
using System.Threading;
using Ralvatix.TDS.Tools.LogSupport;
using System.Text;
using System.Globalization;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.Exceptions;
using DataBase.Tools.WT.MSSQL.Design;
using SortOrder = System.Data.SqlClient.SortOrder;

namespace DataBase.Tools.WT.MSSQL
{
	/// <summary>
	/// Класс для работы с хранилищем MSSQL WT версии 12
	/// </summary>
	class MSSQLWTStorage12 : MSSQLDBHelper, IWTStorage, IWTStorageVersion
	{
		#region Общие const, readonly, static

		/// <summary>
		/// Идентификатор параметра, в котором записана версия хранилища
		/// </summary>
		private const string KeeperPropertieName = "StorageVersion";
		/// <summary>
		/// Версия хранилища
		/// </summary>
		internal const string KeeperVersion = "MSSQLWT12";
		/// <summary>
		/// Максимальная длина текста запроса на создание записи в таблице с результатами
		/// </summary>
		private const int MaxQueryLength = 32000;

		#endregion

		#region Поля 

		/// <summary>
		/// Загруженные имена таблиц 
		/// </summary>
		private List<DateTime> _tablesName;
		/// <summary>
		/// Идентификатор сохраняющегося менеджера
		/// </summary>
		private int _keeperID;
		/// <summary>
		/// Поддержка журнала событий.
		/// </summary>
		private ILogSupport _logSupport;
		/// <summary>
		/// Класс дополнительных функций
		/// </summary>
		private readonly MSSQLWTStorageTools _storageTool;
		/// <summary>
		/// Глубина хранения в днях
		/// </summary>
		private int _keepingDepth;
		/// <summary>
		/// Метка устанавливается в true, если удаление точек с устаревшими данными, идет в данный момент и необходимо прервать проверку на удаление точек.
		/// </summary>
		private bool _isDeletePoint;
		/// <summary>
		/// Таблицы, из которых необходимо удалить устаревшие данные
		/// </summary>
		private readonly List<string> _toDeleteTables;
		/// <summary>
		/// Количество строк таблицы для удаления
		/// </summary>
		private int _curentPointCount;
		/// <summary>
		/// Дата удаления
		/// </summary>
		private DateTime _keepingDepthData;
		/// <summary>
		/// Количество удаляемых записей таблицы за один раз
		/// </summary>
		private int _deletePointNumber;
		/// <summary>
		/// Последний месяц записи таблиц точек
		/// </summary>
		private int _lastMonthNumber;
		/// <summary>
		/// Текущие теги
		/// </summary>
		private Dictionary<string, KeeperTag> _keeperTags;

		#endregion

		#region Конструктор

		/// <summary>
		/// Конструктор
		/// </summary>
		public MSSQLWTStorage12()
		{
			// _isDeletePoint holds the last result of DeletePoint, where true means no queued
			// table is left to clean. WritePoint calls DeletePoint again only while it is false,
			// so starting false lets the first write run a cleanup slice.
			_isDeletePoint = false;
			// The UndefainedInt sentinel marks an unregistered keeper; InsertTag,
			// WriteKeeperProperties, ReadKeeperProperties and DeletePoint compare against it, and
			// RegisterDataKeeper replaces it with the database ID.
			_keeperID = DefaultValue.UndefainedInt;
			// _curentPointCount counts down the rows still to delete in the first queued table;
			// the sentinel tells DeletePoint to query the count again when it reaches a new table.
			_curentPointCount = DefaultValue.UndefainedInt;
			// _tablesName caches the StartDate column of TableList in ascending order, one
			// first-of-month value per month that has archive tables; CheckTables,
			// GetTableMinPostfix and CheckTableStructure read it and FillArhiveTableList refreshes
			// it in place.
			_tablesName = new List<DateTime>();
			_storageTool = new MSSQLWTStorageTools();
			// _keepingDepth stays at the sentinel until LoadSettings reads matching settings.
			// Until then _deletePointNumber and _keepingDepthData keep their defaults, zero and
			// DateTime.MinValue, because the constructor does not set them.
			_keepingDepth = DefaultValue.UndefainedInt;
			// _toDeleteTables acts as a queue of month postfixes, oldest first as taken from the
			// sorted cache, and DeletePoint always works on its first entry.
			_toDeleteTables = new List<string>();
			// _lastMonthNumber records the UTC month in which WritePoint last created next month's
			// tables, so the first-day rollover runs once per month even though WritePoint is
			// called many times that day.
			_lastMonthNumber = DefaultValue.UndefainedInt;
		}

		#endregion

		#region Реализация интерфейса IWTStorage

		/// <summary>
		/// Строка подключения к базе данных
		/// </summary>
		public string ConnectionString
		{
			get { return DBConnectionString; }
			set { DBConnectionString = value; }
		}

		/// <summary>
		/// Инициализация хранилища
		/// </summary>
		/// <param name="settings">Строка параметров</param>
		/// <param name="logSupport">Журнал регистрации событий</param>
		public void Initialize(string settings, ILogSupport logSupport)
		{
			// Only the settings string is required here; the connection string must already be set
			// through ConnectionString, and a null logSupport is accepted because both logging
			// helpers do nothing without it.
			Constraints.CheckNotNullOrEmpty(settings, "settings");

			// LoadSettings ignores settings whose StorageVersion differs from KeeperVersion,
			// leaving the keeping depth and delete slice size at their constructor values.
			LoadSettings(settings);

			_logSupport = logSupport;
		}

		/// <summary>
		/// Инициализация хранилища
		/// </summary>
		/// <param name="connectionString">Строка подключения к базе данных</param>
		/// <param name="settings">Строка параметров</param>
		/// <param name="logSupport">Журнал регистрации событий</param>
		public void Initialize(string connectionString, string settings, ILogSupport logSupport)
		{
			// Same as the two-argument overload, but it also replaces the connection string, so
			// both strings must be non-empty.
			Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");
			Constraints.CheckNotNullOrEmpty(settings, "settings");

			ConnectionString = connectionString;

			LoadSettings(settings);

			_logSupport = logSupport;
		}


		/// <summary>
		/// Метод инициализации из класса, реализущего интерфейс IWTStorageVersion 
		/// </summary>
		/// <param name="connectionString">строка подключения</param>
		public void Initialize(string connectionString)
		{
			// Used when the instance only probes or creates a database: it sets the connection
			// string and loads no settings, so the keeping depth stays at the sentinel and cleanup
			// has nothing configured.
			Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");
			ConnectionString = connectionString;
		}

		/// <summary>
		/// Создание БД
		/// </summary>
		public void CreateDB()
		{
			Constraints.CheckNotNullOrEmpty(DBConnectionString, "DBConnectionString");

			// Connects to the server with the catalog removed from the connection string, because
			// the target database may not exist yet; the catalog name is kept aside for
			// CreateAndUseDataBase.
			SqlConnectionStringBuilder connectionBuilder =
				new SqlConnectionStringBuilder(DBConnectionString);
			// A connection string without Initial Catalog names no database to create, so it is
			// rejected before any connection opens.
			if (string.IsNullOrEmpty(connectionBuilder.InitialCatalog))
				throw new ApplicationException("Data base name can't be null");
			string dataBaseName = connectionBuilder.InitialCatalog;
			connectionBuilder.InitialCatalog = string.Empty;

			using (SqlConnection sqlConnection = OpenConnection(connectionBuilder.ToString()))
			{
				// The database is created only when missing, but CreateTables runs in both cases.
				// It opens its own connections through the parameterless OpenConnection rather
				// than using this server-level one.
				if (!IsDataBaseExist(sqlConnection))
					CreateAndUseDataBase(sqlConnection, dataBaseName);
				CreateTables();
			}
		}

		/// <summary>
		/// Проверить БД
		/// </summary>
		/// <param name="canCreate">Можно ли создавать БД</param>
		/// <returns>True если БД доступна для работы</returns>
		public bool CheckDB(out bool canCreate)
		{
			// There are three outcomes. A missing database gives false with canCreate true. A
			// missing part of the five base tables gives false, with canCreate true only when none
			// of them exists. All five present gives the column type check result with canCreate
			// false.
			if (!IsDataBaseExist()) 
			{
				canCreate = true;
				return false;
			}

			bool isEmpty;
			// The out value of CheckTables is true when at least one base table exists, so
			// negating it allows creation only into a database with none of them, not over a
			// half-built one.
			if (!CheckTables(out isEmpty))
			{
				canCreate = !isEmpty;
				return false;
			}

			canCreate = false;
			return CheckTableStructure();
		}

		/// <summary>
		/// Регистрация в хранилище
		/// </summary>
		/// <param name="keeperID">Идентификатор хранилища</param>
		public void RegisterDataKeeper(Guid keeperID)
		{
			// Guid.Empty names the reserved keeper row that CreateTables inserts to hold the
			// StorageVersion property, which CheckStructure reads back, so no real keeper may
			// register under it.
			if (Guid.Empty.Equals(keeperID))
			{
				WriteMessageToLog("Guid.Empty - reserved for this storage. Storage version : 1.2");
				throw new ApplicationException("Guid.Empty - reserved for this storage");
			}

			using (SqlConnection sqlConnection = OpenConnection())
			{
				using (SqlCommand sqlCommand = new SqlCommand("SELECT IDKeeper FROM Keeper WHERE KeeperName = @KeeperID", sqlConnection))
				{
					sqlCommand.Parameters.Add(new SqlParameter("@KeeperID", keeperID));
					// The keeper is looked up first, so registering the same Guid again reuses its
					// IDKeeper instead of inserting a second row.
					object result = sqlCommand.ExecuteScalar();

					if (CheckValueNull(result))
					{
						// The INSERT and the identity SELECT run as one batch on the same command,
						// so ExecuteScalar returns the new identity; the @KeeperID parameter is
						// still attached from the lookup.
						sqlCommand.CommandText = "INSERT INTO Keeper(KeeperName) VALUES(@KeeperID) SELECT @@IDENTITY AS 'Identity'";
						result = (sqlCommand.ExecuteScalar());
					}

					// Convert.ToInt32 covers both paths, since @@IDENTITY comes back as a numeric
					// value while the lookup returns the int column.
					_keeperID = Convert.ToInt32(result);
				}
			}
		}

		/// <summary>
		/// Подготовиться к записи в хранилище Тэгов
		/// </summary>
		public void PrepareForInsertTags()
		{
			// Registration is required first. The name-keyed dictionary built here is the cache
			// InsertTag uses to choose between insert and update, so it reflects the tags as they
			// were at this call; two stored tags with the same name would make Dictionary.Add
			// throw.
			if (_keeperID <= 0)
				throw new ApplicationException();

			List<KeeperTag> keeperTags = GetKeeperTags(_keeperID);
			_keeperTags = new Dictionary<string, KeeperTag>();
			for (int i = 0; i < keeperTags.Count; i++)
				_keeperTags.Add(keeperTags[i].Name, keeperTags[i]);
		}

		/// <summary>
		/// Записать теги
		/// </summary>
		/// <param name="savedTag">Сохраняемый тег</param>
		/// <returns>True - операция выполнена успешно</returns>
		public bool InsertTag(KeeperTag savedTag)
		{
			// InsertTag needs both RegisterDataKeeper and PrepareForInsertTags to have run; each
			// guard throws without a message.
			if (_keeperID.Equals(DefaultValue.UndefainedInt))
			{
				WriteMessageToLog("Keeper not registered in storage");
				throw new ApplicationException();
			}
			if (_keeperTags == null)
				throw new ApplicationException();

			Constraints.CheckNotNull(savedTag, "savedTag");

			bool retValue = true;

			using (SqlConnection sqlConnection = OpenConnection())
			{
				using (SqlCommand sqlCommand = new SqlCommand(string.Empty, sqlConnection))
				{
					try
					{
						// A name missing from the cache means a new tag. The tag row goes in first
						// so its identity can be written into the attribute rows, only attributes
						// flagged IsSave get rows, and each new ID is written back onto the
						// caller's objects.
						if (!_keeperTags.ContainsKey(savedTag.Name))
						{
							sqlCommand.CommandText =
								string.Format("INSERT INTO Tag (Name, Code, IDKeeper) VALUES (@TagName,@Code,{0}) SELECT @@IDENTITY AS 'Identity'", _keeperID);
							sqlCommand.Parameters.Add(new SqlParameter("@Code", savedTag.Code));
							sqlCommand.Parameters.Add(new SqlParameter("@TagName", savedTag.Name));
							savedTag.ID = ReadInt32Value(sqlCommand);

							for (int i = 0; i < savedTag.AttributesCount; i++)
							{ 
								if (savedTag[i].IsSave)
								{
									sqlCommand.CommandText =
										string.Format("INSERT INTO Attribute (IDTag, Name, Trend, Type) VALUES ({0},@AttributeName,{1},{2}) SELECT @@IDENTITY AS 'Identity'",
									savedTag.ID, Convert.ToInt32(savedTag[i].IsTrend), Convert.ToInt32(savedTag[i].Type));
									// The tag insert's @Code and @TagName parameters are dropped
									// so the attribute insert carries only its name parameter;
									// Trend and Type are formatted into the text as 0 or 1 and as
									// the enum's integer.
									sqlCommand.Parameters.Clear();
									sqlCommand.Parameters.Add(new SqlParameter("@AttributeName", savedTag[i].Name));
									savedTag[i].ID = ReadInt32Value(sqlCommand);
								}
							}
						}
						else
						{
							// For a known tag, the stored ID is copied to the caller's tag and the
							// code is updated only when it differs. Each saved attribute is then
							// matched by name against the cached tag.
							KeeperTag saveTag = _keeperTags[savedTag.Name];
							savedTag.ID = _keeperTags[savedTag.Name].ID;

							if (!saveTag.Code.Equals(savedTag.Code))
							{
								sqlCommand.CommandText = string.Format("UPDATE Tag SET Code = @Code WHERE IDTag = {0}", saveTag.ID);
								sqlCommand.Parameters.Add(new SqlParameter("@Code", savedTag.Code));
								sqlCommand.ExecuteNonQuery();
							}
							for (int i = 0; i < savedTag.AttributesCount; i++)
							{
								if (savedTag[i].IsSave)
								{
									KeeperTagAttribute attibute;
									saveTag.GetAttributeByName(savedTag[i].Name, out attibute);
									if (attibute != null)
									{
										savedTag[i].ID = attibute.ID;
										// An existing attribute row is rewritten only when its
										// type or trend flag changed; its name is never updated
										// because the name is the matching key.
										if (attibute.Type != savedTag[i].Type || attibute.IsTrend != savedTag[i].IsTrend)
										{
											sqlCommand.CommandText = 
												string.Format("UPDATE Attribute SET Trend = {1}, Type = {2} WHERE IDattribute = {0}", 
												savedTag[i].ID, 
												Convert.ToInt32(savedTag[i].IsTrend),
												Convert.ToInt32(savedTag[i].Type));
											sqlCommand.ExecuteNonQuery();
										}
									}
									else
									{
										// An attribute that is new to a known tag is inserted
										// under the tag's stored ID, the same way as for a new
										// tag.
										sqlCommand.CommandText = 
											string.Format("INSERT INTO Attribute (IDTag, Name, Trend, Type) VALUES ({0},@AttributeName,{1},{2}) SELECT @@IDENTITY AS 'Identity'",
											savedTag.ID, Convert.ToInt32(savedTag[i].IsTrend), Convert.ToInt32(savedTag[i].Type));
										sqlCommand.Parameters.Clear();
										sqlCommand.Parameters.Add(new SqlParameter("@AttributeName", savedTag[i].Name));
										savedTag[i].ID = ReadInt32Value(sqlCommand);
									}
								}
							}
						}
					}
					catch (DbException ex)
					{
						// Database errors are logged and reported as false. Rows written before
						// the error stay, because no transaction wraps this method, and other
						// exception types propagate to the caller.
						WriteErrorToLog(ex);
						retValue = false;
					}
				}
			}
			return retValue;
		}

		/// <summary>
		/// Получить идентификатор хранилища
		/// </summary>
		/// <param name="keeperID">Идентификатор хранилища</param>
		/// <returns>Идентификатор сохраняющей подсистемы</returns>
		public int GetKeeper(Guid keeperID)
		{
			// Unlike RegisterDataKeeper, this only looks the keeper up: an unknown Guid raises
			// NotFoundException and _keeperID is left unchanged.
			if (Guid.Empty.Equals(keeperID))
				throw new ArgumentException("Keeper ID can't be empty");

			int retValue;
			using (SqlConnection sqlConnection = OpenConnection())
			{
				using (SqlCommand sqlCommand = new SqlCommand("SELECT IDKeeper FROM Keeper WHERE KeeperName = @KeeperName", sqlConnection))
				{
					sqlCommand.Parameters.Add(new SqlParameter("@KeeperName", keeperID));
					object result = sqlCommand.ExecuteScalar();
					if (CheckValueNull(result))
						throw new NotFoundException(string.Format("Keeper {0} not found", keeperID));
					retValue = Convert.ToInt32(result);
				}
			}

			return retValue;
		}

		/// <summary>
		/// Получить список зарегистренных сохраняющих менеджеров
		/// </summary>
		/// <returns>Список менеджеров (Ключ - Guid менеджера, значение - его идентификатор (ID))</returns>
		public Dictionary<Guid, int> GetKeeperList()
		{
			Dictionary<Guid, int> keeperList = new Dictionary<Guid, int>();
			using (SqlConnection sqlConnect = OpenConnection())
			{
				using (SqlDataAdapter adapter = new SqlDataAdapter("SELECT * FROM Keeper", sqlConnect))
				{
					using (DataSet dataSet = new DataSet())
					{
						// Every Keeper row is returned, including the reserved Guid.Empty row. The
						// casts expect KeeperName as a Guid column and IDKeeper as Int32, the
						// types CheckTableStructure requires.
						adapter.Fill(dataSet);
						for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
							keeperList.Add((Guid)dataSet.Tables[0].Rows[i]["KeeperName"], (int)dataSet.Tables[0].Rows[i]["IDKeeper"]);
					}
				}
			}
			return keeperList;
		}

		/// <summary>
		/// Получить тэги (дополнительных атрибутов) из хранилища
		/// </summary>
		/// <returns>Массив тэгов</returns>
		public IEnumerable<KeeperTag> GetTagsEnumerator()
		{
			// Being an iterator, this does nothing until the caller enumerates. The connection
			// stays open between yields until enumeration ends or the enumerator is disposed, and
			// the tags of every keeper are returned, not only the registered one.
			using (SqlConnection sqlConnection = OpenConnection())
			{
				using (SqlCommand sqlCommand = new SqlCommand("SELECT IDTag, Name, Code FROM Tag", sqlConnection))
				{
					List<KeeperTag> readTag = new List<KeeperTag>();

					using (SqlDataReader reader = sqlCommand.ExecuteReader())
					{
						if (reader != null)
							while (reader.Read())
							{
								KeeperTag tag = new KeeperTag();
								tag.ID = reader.GetInt32(0);
								tag.Name = reader.GetString(1);
								tag.Code = reader.GetString(2);

								readTag.Add(tag);
							}
					}

					// All tag rows are read and the reader closed before the attribute queries
					// start, because a SqlConnection by default allows one open reader at a time;
					// the same command object is then reused for each tag.
					for (int i = 0; i < readTag.Count; i++)
					{
						KeeperTag keeperTag = readTag[i];
						sqlCommand.CommandText =
							string.Format("SELECT IDAttribute, Name, Trend, Type  FROM Attribute WHERE IDTag = {0}", keeperTag.ID);

						using (SqlDataReader reader = sqlCommand.ExecuteReader())
						{
							if (reader != null)
								while (reader.Read())
								{
									KeeperTagAttribute attribute = new KeeperTagAttribute();
									attribute.ID = reader.GetInt32(0);
									attribute.Name = reader.GetString(1);
									attribute.IsTrend = reader.GetBoolean(2);
									// Attributes loaded from storage are marked IsSave, since
									// InsertTag gives rows only to attributes with that flag.
									attribute.IsSave = true;
									attribute.Type = (KeeperValueType) reader.GetInt32(3);

									bool isSave;
									keeperTag.AddAttribute(attribute, out isSave);
								}
						}

						yield return keeperTag;
					}
				}
			}
		}

		/// <summary>
		/// Получить теги сохраняющего менеджера
		/// </summary>
		/// <param name="keeperID">Идентификатор сохраняющего менеджера</param>
		/// <returns>Теги сохраняющего менеджера</returns>
		public IEnumerable<KeeperTag> GetTagsEnumerator(int keeperID)
		{
			// The range check runs only when enumeration starts, because this is an iterator
			// method; GetKeeperTags then loads the tags eagerly and they are handed out one by
			// one.
			if (keeperID <= 0)
				throw new ArgumentOutOfRangeException("keeperID", keeperID, "Keeper ID can't be small than zero");

			List<KeeperTag> tags = GetKeeperTags(keeperID);

			for (int i = 0; i < tags.Count; i++)
				yield return tags[i];
		}

		/// <summary>
		/// Запись группы точек в хранилище
		/// </summary>
		/// <param name="points">Запись группы точек</param>
		public void WritePoint(List<StorageSavedData> points)
		{
			Constraints.CheckNotNull(points, "points");

			// An empty list returns before any connection opens, so neither the monthly rollover
			// nor cleanup runs on that call.
			if (points.Count == 0)
				return;

			using (SqlConnection sqlConnection = OpenConnection())
			{
				// Each StorageSavedData is written in its own transaction by the private overload.
				// An exception stops the loop, leaving earlier items committed and later ones
				// unwritten, and skips the rollover and cleanup below.
				for (int i = 0; i < points.Count; i++)
					WritePoint(sqlConnection, points[i]);

				// On the first UTC day of a month, once per month, next month's tables are created
				// ahead of time and the deletion cutoff moves to now minus the keeping depth, or
				// to the minimum time for a depth of zero. If creation fails, _lastMonthNumber is
				// unchanged and a later call that day retries.
				if (DateTime.UtcNow.Day == 1) 
				{
					if (_lastMonthNumber != DateTime.UtcNow.Month)
						if (CreateArhiveTables(DateTime.UtcNow.AddMonths(1)))
						{
							if (_keepingDepth == 0)
								_keepingDepthData = MSSQLWTStorageTools.GetMinTime();
							else
								_keepingDepthData = DateTime.UtcNow.AddDays(-1*_keepingDepth);
							_lastMonthNumber = DateTime.UtcNow.Month;
							// If cleanup is still in progress, the old month postfixes join its
							// queue. If it had finished, clearing the flag lets DeletePoint
							// rebuild the queue itself in the slice just below.
							if (!_isDeletePoint)
								_toDeleteTables.AddRange(GetTableMinPostfix(_keepingDepthData));
							else
								_isDeletePoint = false;
						}
				}

				// At most one cleanup slice of _deletePointNumber rows runs per call, so writes
				// are not held up by a long delete; slices go on in later calls until DeletePoint
				// reports nothing left.
				if (!_isDeletePoint)
					_isDeletePoint = DeletePoint(sqlConnection);
			}
		}

		/// <summary>
		/// Проверить наличие таблиц для записи значения, если их нет, то создаём
		/// </summary>
		/// <param name="tagInfo">Описание точек для записи</param>
		public void PrepareForWrite(List<TagInfo> tagInfo)
		{
			using (SqlConnection sqlConnection = OpenConnection())
			using (SqlCommand sqlCommand = new SqlCommand(string.Empty, sqlConnection))
			{
				// Only the cached month list is refreshed, so CheckTables sees tables recorded
				// since the last load; month tables are created later by WritePoint when a point
				// falls in a month that has none.
				FillArhiveTableList(sqlCommand, _tablesName);
				// создаём только в случае необходимости, в момент записи снимка
			}
		}

		/// <summary>
		/// Прочитать точки начиная с заданного времени
		/// </summary>
		/// <param name="tagID">Идентификатор тега</param>
		/// <param name="beginTime">Начальное время</param>
		/// <returns>Массив данных</returns>
		public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime)
		{
			if (tagID <= 0)
				throw new ArgumentOutOfRangeException("tagID", tagID, "TagID can't be small than zero");

			// The month list is read fresh rather than taken from _tablesName. GetTablePostfix
			// keeps every table from beginTime's month onward, in ascending order because
			// TableList is read sorted by StartDate.
			List<DateTime> tables = new List<DateTime>();
			FillArhiveTableList(tables);
			List<string> tablePostfix = GetTablePostfix(beginTime, tables);

			using (SqlConnection sqlConnection = OpenConnection())
			using (SqlCommand sqlCommand = CreateMaxTimeoutCommand(sqlConnection))
			{
				// A tag with no trend attribute has no rows in the month tables, so one point with
				// its current non-trend attribute values is returned, whatever the time arguments.
				if (!IsTrendTag(tagID, sqlCommand))
				{
					StorageSavedPoint point = new StorageSavedPoint(1);
					point.Attributes.AddRange(GetNoTrendAttributes(tagID, sqlConnection));
					yield return point;
				}
				else
				{
					for (int i = 0; i < tablePostfix.Count; i++)
					{
						// The IDs of the matching points are collected and the reader closed
						// before ReadPoint issues its own commands on the same connection. Rows
						// are ordered by Timestamp within a table and tables are visited oldest
						// first, so the whole sequence is in time order.
						sqlCommand.CommandText =
							string.Format("SELECT IDPoint From Point_{0} WHERE IDTag = {1} AND '{2}' <= Timestamp ORDER BY Timestamp ASC",
								tablePostfix[i], tagID, _storageTool.ConvertDateTimeToString(beginTime));
						List<long> readPointID = new List<long>();

						using (SqlDataReader reader = sqlCommand.ExecuteReader())
						{
							if (reader != null)
								while (reader.Read())
									readPointID.Add(reader.GetInt64(0));
						}
						// Non-trend attributes are read once per table and appended to each point,
						// so every point carries its archived trend values plus the tag's current
						// non-trend values.
						List<StorageSavedAttribute> notTrendAttribuites = GetNoTrendAttributes(tagID, sqlConnection);
						for (int j = 0; j < readPointID.Count; j++)
						{
							StorageSavedPoint point = ReadPoint(tagID, readPointID[j], sqlConnection, tablePostfix[i]);
							if (point == null)
								yield return point;
							else
							{
								point.Attributes.AddRange(notTrendAttribuites);
								yield return point;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Прочитать точки в заданном времени
		/// </summary>
		/// <param name="tagID">Идентификатор тега</param>
		/// <param name="beginTime">Начальное время</param>
		/// <param name="endTime">Конечное время</param>
		/// <returns>Массив данных</returns>
		public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime, DateTime endTime)
		{
			if (tagID <= 0)
				throw new ArgumentOutOfRangeException("tagID", tagID, "TagID can't be small than zero");

			List<DateTime> tables = new List<DateTime>();
			FillArhiveTableList(tables);
			// Same flow as the open-ended overload, limited to the months from beginTime to
			// endTime, with both timestamp bounds inclusive in the query.
			List<string> tablePostfix = GetTablePostfix(beginTime, endTime, tables);

			using (SqlConnection sqlConnection = OpenConnection())
			using (SqlCommand sqlCommand = CreateMaxTimeoutCommand(sqlConnection))
			{
				if (!IsTrendTag(tagID, sqlCommand))
				{
					StorageSavedPoint point = new StorageSavedPoint(1);
					point.Attributes.AddRange(GetNoTrendAttributes(tagID, sqlConnection));
					yield return point;
				}
				else
				{
					for (int i = 0; i < tablePostfix.Count; i++)
					{
						sqlCommand.CommandText =
							string.Format("SELECT IDPoint From Point_{0} WHERE IDTag = {1} AND ('{2}' <= Timestamp AND Timestamp <= '{3}') ORDER BY Timestamp ASC",
								tablePostfix[i], tagID, _storageTool.ConvertDateTimeToString(beginTime), _storageTool.ConvertDateTimeToString(endTime));
						List<long> readPointID = new List<long>();

						using (SqlDataReader reader = sqlCommand.ExecuteReader())
						{
							if (reader != null)
								while (reader.Read())
									readPointID.Add(reader.GetInt64(0));
						}
						List<StorageSavedAttribute> notTrendAttribuites = GetNoTrendAttributes(tagID, sqlConnection);
						for (int j = 0; j < readPointID.Count; j++)
						{
							StorageSavedPoint point = ReadPoint(tagID, readPointID[j], sqlConnection, tablePostfix[i]);
							if (point == null)
								yield return point;
							else
							{
								point.Attributes.AddRange(notTrendAttribuites);
								yield return point;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Прочитать указанное количество точек начиная с заданного времени
		/// </summary>
		/// <param name="tagID">Идентификатор тега</param>
		/// <param name="beginTime">Начальное время</param>
		/// <param name="count">Количество точек</param>
		/// <returns>Массив данных</returns>
		public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime, int count)
		{
			// pointsCount counts every ID handed out across all tables, and both loops stop once
			// it equals count. A count of zero yields nothing for a trend tag, and a negative
			// count never matches, so all points from beginTime onward are returned.
			if (tagID <= 0)
				throw new ArgumentOutOfRangeException("tagID", tagID, "TagID can't be small than zero");

			List<DateTime> tables = new List<DateTime>();
			FillArhiveTableList(tables);
			List<string> tablePostfix = GetTablePostfix(beginTime, tables);

			using (SqlConnection sqlConnection = OpenConnection())
			using (SqlCommand sqlCommand = CreateMaxTimeoutCommand(sqlConnection))
			{
				if (!IsTrendTag(tagID, sqlCommand))
				{
					StorageSavedPoint point = new StorageSavedPoint(1);
					point.Attributes.AddRange(GetNoTrendAttributes(tagID, sqlConnection));
					yield return point;
				}
				else
				{
					int pointsCount = 0;

					for (int i = 0; i < tablePostfix.Count && pointsCount != count; i++)
					{
						sqlCommand.CommandText =
							string.Format("SELECT IDPoint From Point_{0} WHERE IDTag = {1} AND '{2}' <= Timestamp ORDER BY Timestamp ASC",
								tablePostfix[i], tagID, _storageTool.ConvertDateTimeToString(beginTime));
						List<long> readPointID = new List<long>();

						using (SqlDataReader reader = sqlCommand.ExecuteReader())
						{
							if (reader != null)
								while (reader.Read())
									readPointID.Add(reader.GetInt64(0));
						}
						List<StorageSavedAttribute> notTrendAttribuites = GetNoTrendAttributes(tagID, sqlConnection);
						for (int j = 0; j < readPointID.Count && pointsCount != count; j++)
						{
							pointsCount++;
							StorageSavedPoint point = ReadPoint(tagID, readPointID[j], sqlConnection, tablePostfix[i]);
							if (point == null)
								yield return point;
							else
							{
								point.Attributes.AddRange(notTrendAttribuites);
								yield return point;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Прочитать указанное количество точек начиная с первой точки в диапазоне
		/// </summary>
		/// <param name="tagID">Идентификатор тега</param>
		/// <param name="beginTime">Начальное время</param>
		/// <param name="endTime">Конечное время</param>
		/// <param name="count">Количество точек</param>
		/// <returns>Массив данных</returns>
		public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime, DateTime endTime, int count)
		{
			if (tagID <= 0)
				throw new ArgumentOutOfRangeException("tagID", tagID, "TagID can't be small than zero");

			List<DateTime> tables = new List<DateTime>();
			FillArhiveTableList(tables);
			// Combines the range filter with the count limit: at most count points from the range,
			// earliest first, counted across month tables.
			List<string> tablePostfix = GetTablePostfix(beginTime, endTime, tables);

			using (SqlConnection sqlConnection = OpenConnection())
			using (SqlCommand sqlCommand = CreateMaxTimeoutCommand(sqlConnection))
			{
				if (!IsTrendTag(tagID, sqlCommand))
				{
					StorageSavedPoint point = new StorageSavedPoint(1);
					point.Attributes.AddRange(GetNoTrendAttributes(tagID, sqlConnection));
					yield return point;
				}
				else
				{
					int pointsCount = 0;

					for (int i = 0; i < tablePostfix.Count && pointsCount != count; i++)
					{
						sqlCommand.CommandText =
							string.Format("SELECT IDPoint From Point_{0} WHERE IDTag = {1} AND ('{2}' <= Timestamp AND Timestamp <= '{3}') ORDER BY Timestamp ASC",
								tablePostfix[i], tagID, _storageTool.ConvertDateTimeToString(beginTime), _storageTool.ConvertDateTimeToString(endTime));
						List<long> readPointID = new List<long>();

						using (SqlDataReader reader = sqlCommand.ExecuteReader())
						{
							if (reader != null)
								while (reader.Read())
									readPointID.Add(reader.GetInt64(0));
						}
						List<StorageSavedAttribute> notTrendAttribuites = GetNoTrendAttributes(tagID, sqlConnection);
						for (int j = 0; j < readPointID.Count && pointsCount != count; j++)
						{
							pointsCount++;
							StorageSavedPoint point = ReadPoint(tagID, readPointID[j], sqlConnection, tablePostfix[i]);
							if (point == null)
								yield return point;
							else
							{
								point.Attributes.AddRange(notTrendAttribuites);
								yield return point;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Прочитать указанное количество точек начиная с первой точки в диапазоне
		/// </summary>
		/// <param name="tagID">Идентификатор тега</param>
		/// <param name="beginTime">Начальное время</param>
		/// <param name="endTime">Конечное время</param>
		/// <param name="count">Количество точек</param>
		/// <param name="order">Порядок сортировки</param>
		/// <returns>Массив данных</returns>
		public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime, DateTime endTime, int count, SortOrder order)
		{
			if (tagID <= 0)
				throw new ArgumentOutOfRangeException("tagID", tagID, "TagID can't be small than zero");

			List<DateTime> tables = new List<DateTime>();
			FillArhiveTableList(tables);
			// With Descending, the month tables are walked from last to first and each query sorts
			// DESC, so points come newest first across the whole range; any other SortOrder value,
			// Unspecified included, gives the ascending walk.
			List<string> tablePostfix = GetTablePostfix(beginTime, endTime, tables);

			using (SqlConnection sqlConnection = OpenConnection())
			using (SqlCommand sqlCommand = CreateMaxTimeoutCommand(sqlConnection))
			{
				if (!IsTrendTag(tagID, sqlCommand))
				{
					StorageSavedPoint point = new StorageSavedPoint(1);
					point.Attributes.AddRange(GetNoTrendAttributes(tagID, sqlConnection));
					yield return point;
				}
				else
				{
					int pointsCount = 0;
					
					int startIndex;
					int endIndex;
					int delta;
					string sortOrder;

					if (order == SortOrder.Descending)
					{
						startIndex = tablePostfix.Count - 1;
						endIndex = -1;
						delta = -1;
						sortOrder = " ORDER BY Timestamp DESC";
					}
					else
					{
						startIndex = 0;
						endIndex = tablePostfix.Count;
						delta = 1;
						sortOrder = " ORDER BY Timestamp ASC";
					}

					// The loop ends when i reaches endIndex, one step past the last table in the
					// walking direction, or when count points have been yielded; with three tables
					// in descending order, i runs 2, 1, 0 and stops at -1.
					for (int i = startIndex; i != endIndex && pointsCount != count; i += delta)
					{
						sqlCommand.CommandText =
							string.Format("SELECT IDPoint From Point_{0} WHERE IDTag = {2} AND ('{3}' <= Timestamp AND Timestamp <= '{4}'){1}",
								tablePostfix[i], sortOrder, tagID, _storageTool.ConvertDateTimeToString(beginTime), _storageTool.ConvertDateTimeToString(endTime));
						List<long> readPointID = new List<long>();

						using (SqlDataReader reader = sqlCommand.ExecuteReader())
						{
							if (reader != null)
								while (reader.Read())
									readPointID.Add(reader.GetInt64(0));
						}
						List<StorageSavedAttribute> notTrendAttribuites = GetNoTrendAttributes(tagID, sqlConnection);
						for (int j = 0; j < readPointID.Count && pointsCount != count; j++)
						{
							pointsCount++;
							StorageSavedPoint point = ReadPoint(tagID, readPointID[j], sqlConnection, tablePostfix[i]);
							if (point == null)
								yield return point;
							else
							{
								point.Attributes.AddRange(notTrendAttribuites);
								yield return point;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Прочитать указанное количество точек начиная с первой точки в диапазоне
		/// </summary>
		/// <param name="tagID">Идентификатор тега</param>
		/// <param name="beginTime">Начальное время</param>
		/// <param name="endTime">Конечное время</param>
		/// <param name="count">Количество точек</param>
		/// <param name="order">Порядок сортировки</param>
		/// <param name="captureBorder">Находить ли точку до первого интервала времени и после ключевого периода (окружность времени)</param>
		/// <returns>Массив данных</returns>
		public IEnumerable<StorageSavedPoint>  ReadPoints(int tagID, DateTime beginTime, DateTime endTime, int count, SortOrder order, bool captureBorder)
		{
			if (tagID <= 0)
				throw new ArgumentOutOfRangeException("tagID", tagID, "TagID can't be small than zero");

			List<DateTime> tables = new List<DateTime>();
			FillArhiveTableList(tables);
			List<string> tablePostfix = GetTablePostfix(beginTime, endTime, tables);

			using (SqlConnection sqlConnection = OpenConnection())
			using (SqlCommand sqlCommand = CreateMaxTimeoutCommand(sqlConnection))
			{
				if (!IsTrendTag(tagID, sqlCommand))
				{
					StorageSavedPoint point = new StorageSavedPoint(1);
					point.Attributes.AddRange(GetNoTrendAttributes(tagID, sqlConnection));
					yield return point;
				}
				else
				{
					int pointsCount = 0;
					// With captureBorder set, readLastPoint starts false, which allows one point
					// beyond count after the limit is reached. Without it, this overload yields
					// what the five-argument one does.
					bool readLastPoint = !captureBorder;

					int startIndex;
					int endIndex;
					int delta;
					string sortOrder;

					if (order == SortOrder.Descending)
					{
						startIndex = tablePostfix.Count - 1;
						endIndex = -1;
						delta = -1;
						sortOrder = " ORDER BY Timestamp DESC";
					}
					else
					{
						startIndex = 0;
						endIndex = tablePostfix.Count;
						delta = 1;
						sortOrder = " ORDER BY Timestamp ASC";
					}
					if (captureBorder)
					{
						DateTime time = beginTime > endTime ? endTime : beginTime;
						List<string> tablePosifx = GetTableMinPostfix(time, tables);

						for (int i = tablePosifx.Count - 1; i > 0; i--)
						{
							sqlCommand.CommandText =
								string.Format("SELECT MAX(IDPoint) From Point_{0} WHERE IDTag = {1} AND '{2}' > Timestamp",
								tablePosifx[i], tagID, _storageTool.ConvertDateTimeToString(time));
						}

					}


					for (int i = startIndex; i != endIndex && pointsCount != count; i += delta)
					{
						sqlCommand.CommandText =
							string.Format("SELECT IDPoint From Point_{0} WHERE IDTag = {2} AND ('{3}' <= Timestamp AND Timestamp <= '{4}'){1}", 
								tablePostfix[i], sortOrder, tagID, _storageTool.ConvertDateTimeToString(beginTime), _storageTool.ConvertDateTimeToString(endTime));
						List<long> readPointID = new List<long>();

						using (SqlDataReader reader = sqlCommand.ExecuteReader())
						{
							if (reader != null)
								while (reader.Read())
									readPointID.Add(reader.GetInt64(0));
						}
						List<StorageSavedAttribute> notTrendAttribuites = GetNoTrendAttributes(tagID, sqlConnection);
						int j;
						for (j = 0; j < readPointID.Count && pointsCount != count; j++)
						{
							pointsCount++;
							StorageSavedPoint point = ReadPoint(tagID, readPointID[j], sqlConnection, tablePostfix[i]);
							if (point == null)
								yield return point;
							else
							{
								point.Attributes.AddRange(notTrendAttribuites);
								yield return point;
							}
						}

						// Once the limit is reached, one extra point is taken: the next ID in the
						// current table if there is one. Otherwise pointsCount steps back so the
						// outer loop reads one more point from the next table. With count 3 and
						// five matches in the first table, 4 points result.
						if (pointsCount == count && !readLastPoint)
						{
							readLastPoint = true;
							if (j < readPointID.Count)
							{
								StorageSavedPoint point = ReadPoint(tagID, readPointID[j], sqlConnection, tablePostfix[i]);
								if (point == null)
									yield return point;
								else
								{
									point.Attributes.AddRange(notTrendAttribuites);
									yield return point;
								}
							}
							else
								pointsCount--;
						}
					}
					if (captureBorder)
						if (pointsCount != count || !readLastPoint)
						{
							DateTime time = beginTime > endTime ? beginTime : endTime;
							List<string> tablePosifx = GetTablePostfix(time, tables);

							for (int i = 0; i < tablePosifx.Count; i++)
							{
								sqlCommand.CommandText =
									string.Format("SELECT MIN(IDPoint) From Point_{0} WHERE IDTag = {1} AND '{2}' < Timestamp",
									tablePosifx[i], tagID, _storageTool.ConvertDateTimeToString(time));
							}
						}
				}
			}
		}

		/// <summary>
		/// Прочитать последнюю точкку
		/// </summary>
		/// <param name="tagID">Идентификатор тэга</param>
		/// <returns>Прочитанная точка</returns>
		public StorageSavedPoint ReadLastPoint(int tagID)
		{
			if (tagID <= 0)
				throw new ArgumentOutOfRangeException("tagID", tagID, "TagID can't be small than zero");
			List<DateTime> tables = new List<DateTime>();
			FillArhiveTableList(tables);

			using (SqlConnection sqlConnection = OpenConnection())
			{
				// The latest value of each attribute comes from the Attribute table, which
				// WritePoint updates from the last written point of each batch, so no month table
				// is queried. The point takes the latest TimestampWT among its attributes with the
				// matching Timestamp, and the first attribute's quality.
				StorageSavedPoint point = new StorageSavedPoint(1);
				point.TagID = tagID;

				// Attributes with a null stored Value are left out by GetAttributes; a tag with
				// none gives a point without attributes whose time and quality stay as the
				// constructor set them.
				point.Attributes.AddRange(GetAttributes(tagID, sqlConnection));
				for (int i = 0; i < point.Attributes.Count; i++)
					if (point.Attributes[i].TimestampWT > point.TimeStampWT)
					{
						point.TimeStamp = point.Attributes[i].Timestamp;
						point.TimeStampWT = point.Attributes[i].TimestampWT;
					}

				if (point.Attributes.Count > 0)
					point.Quality = point.Attributes[0].Quality;

				return point;
			}
		}

		/// <summary>
		/// Прочитать точки для тех сигналов указанных в аргументе (последняя точка сохранения)
		/// </summary>
		/// <param name="tagID">Список Id сигналов</param>
		/// <returns>Возвращает массив точек, соответствующий порядку идентификаторов переданных в аргументе</returns>
		public IEnumerable<StorageSavedPoint> ReadLastPoint(ICollection<int /* tagID */> tagID)
		{
			// One point is yielded per ID, in the collection's enumeration order, on a single
			// connection held open for the whole enumeration; an unknown ID yields a point with no
			// attributes rather than an error.
			Constraints.CheckNotNull(tagID, "tagID");

			List<DateTime> tables = new List<DateTime>();
			FillArhiveTableList(tables);

			IEnumerator<int> tagIDEnumerator = tagID.GetEnumerator();

			using (SqlConnection sqlConnection = OpenConnection())
				while (tagIDEnumerator.MoveNext())
				{
					StorageSavedPoint point = new StorageSavedPoint(1);
					point.TagID = tagIDEnumerator.Current;

					point.Attributes.AddRange(GetAttributes(tagIDEnumerator.Current, sqlConnection));
					for (int i = 0; i < point.Attributes.Count; i++)
						if (point.Attributes[i].TimestampWT > point.TimeStampWT)
						{
							point.TimeStamp = point.Attributes[i].Timestamp;
							point.TimeStampWT = point.Attributes[i].TimestampWT;
						}

					if (point.Attributes.Count > 0)
						point.Quality = point.Attributes[0].Quality;

					yield return point;
				}
		}

		/// <summary>
		/// Модифицировать точку
		/// </summary>
		/// <param name="point">Точка</param>
		/// <returns>True - операция выполнена корректно. false - операция не выполнена.</returns>
		public bool ModifyPoint(StorageSavedPoint point)
		{
			// A null point becomes an empty list, which ModifyPoints treats as nothing to do and
			// reports as true.
			List<StorageSavedPoint> tempList = new List<StorageSavedPoint>();
			if (point != null)
				tempList.Add(point);
			return ModifyPoints(tempList);
		}

		/// <summary>
		/// Массовое изменение значений
		/// </summary>
		/// <param name="points">Точки</param>
		/// <returns>True - операция выполнена корректно. false - операция не выполненка.</returns>
		public bool ModifyPoints(ICollection<StorageSavedPoint> points)
		{
			// Each point's month tables are found from its TimeStamp, so a point must keep the
			// timestamp it was read with; PointID and attribute IDs select the rows. Database
			// errors propagate, so the method returns true whenever it finishes.
			Constraints.CheckNotNull(points, "points");
			if (points.Count == 0)
				return true;

			using (SqlConnection sqlConnection = OpenConnection())
			using (SqlCommand sqlCommand = new SqlCommand(string.Empty, sqlConnection))
			{
				IEnumerator<StorageSavedPoint> enumerator = points.GetEnumerator();
				while (enumerator.MoveNext())
				{
					// For a trend point only the quality on its Point row changes; trend values
					// themselves are not overwritten, only their EditedValue column.
					if (enumerator.Current.IsTrend)
					{
						sqlCommand.Parameters.Clear();
						sqlCommand.CommandText = string.Format("UPDATE Point_{0} SET Quality = @Quality WHERE IDPoint = @IDPoint",
							GetTableTimeFormat(enumerator.Current.TimeStamp));
						sqlCommand.Parameters.Add(new SqlParameter("@IDPoint", enumerator.Current.PointID));
						sqlCommand.Parameters.Add(new SqlParameter("@Quality", enumerator.Current.Quality));
						sqlCommand.ExecuteNonQuery();
					}

					for (int i = 0; i < enumerator.Current.Attributes.Count; i++)
					{
						if (enumerator.Current.Attributes[i].Trend)
						{
							sqlCommand.Parameters.Clear();
							// A trend attribute keeps the edit beside its recorded value, in the
							// typed month table chosen by attribute type, so the Value column
							// stays as written.
							sqlCommand.CommandText = string.Format("UPDATE {0}_{1} SET EditedValue = @Value WHERE IDAttribute = @IDAttribute AND IDPoint = @IDPoint",
							WTStorageTools.GetValueTableName(KeeperVersion, enumerator.Current.Attributes[i].Type),
							GetTableTimeFormat(enumerator.Current.TimeStamp));
							sqlCommand.Parameters.Add(new SqlParameter("@IDAttribute", enumerator.Current.Attributes[i].ID));
							sqlCommand.Parameters.Add(new SqlParameter("@IDPoint", enumerator.Current.PointID));
							sqlCommand.Parameters.Add(new SqlParameter("@Value", enumerator.Current.Attributes[i].EditedValue));
							sqlCommand.ExecuteNonQuery();
						}
						else
						{
							// A non-trend attribute has a single stored value on its Attribute
							// row, so value, both timestamps and quality are all replaced there.
							sqlCommand.CommandText = "UPDATE Attribute SET Value = @Value" +
							" , Timestamp = @Timestamp" +
							" , TimestampWT = @TimestampWT" +
							" , Quality = @Quality WHERE IDattribute = @IDattribute";
							sqlCommand.Parameters.Clear();
							sqlCommand.Parameters.Add(new SqlParameter("@Value", enumerator.Current.Attributes[i].EditedValue));
							sqlCommand.Parameters.Add(new SqlParameter("@Timestamp", _storageTool.ConvertDateTimeToString(enumerator.Current.Attributes[i].Timestamp)));
							sqlCommand.Parameters.Add(new SqlParameter("@TimestampWT", _storageTool.ConvertDateTimeToString(enumerator.Current.Attributes[i].TimestampWT)));
							sqlCommand.Parameters.Add(new SqlParameter("@Quality", enumerator.Current.Attributes[i].Quality));
							sqlCommand.Parameters.Add(new SqlParameter("@IDattribute", enumerator.Current.Attributes[i].ID));
							sqlCommand.ExecuteNonQuery();
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Очистить БД от устаревших данных
		/// </summary>
		public void CleanDB()
		{
			// DeletePoint slices run back to back on one connection until it reports no queued
			// table left; with no keeping depth or no registered keeper, the first call returns
			// true at once.
			using (SqlConnection sqlConnection = OpenConnection())
			{
				_isDeletePoint = true;
				while (_isDeletePoint)
					_isDeletePoint = DeletePoint(sqlConnection);
			}
		}

		/// <summary>
		/// Сохранения параметров в хранилище
		/// </summary>
		/// <param name="options">Параметры</param>
		public void WriteKeeperProperties(Dictionary<string /* Name */, string /* Value */> options)
		{
			if (_keeperID == DefaultValue.UndefainedInt)
				throw new ApplicationException("Keeper not registered");

			Constraints.CheckNotNull(options, "options");

			using (SqlConnection sqlConnection = OpenConnection())
			using (SqlCommand sqlCommand = new SqlCommand(string.Empty, sqlConnection))
			{
				sqlCommand.CommandText = "UPDATE KeepersProperties SET PropertieValue = @Value WHERE IDKeeper = @IdKeeper AND PropertieName = @Name " +
					"IF @@ROWCOUNT = 0 INSERT INTO KeepersProperties(IDKeeper , PropertieName , PropertieValue) VALUES(@IdKeeper , @Name , @Value)";
				// The three parameters are created once and only their values change per option,
				// so each dictionary entry costs one round trip.
				sqlCommand.Parameters.Add(new SqlParameter("@IDKeeper", _keeperID));
				sqlCommand.Parameters.Add(new SqlParameter("@Name", string.Empty));
				sqlCommand.Parameters.Add(new SqlParameter("@Value", string.Empty));

				// An existing property row gets the new value; a row is inserted only when the
				// name is not stored yet.
				foreach (string name in options.Keys)
				{
					sqlCommand.Parameters["@Name"].Value = name;
					sqlCommand.Parameters["@Value"].Value = options[name];
					sqlCommand.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Чтение переменных
		/// </summary>
		/// <param name="propertiesName">Имена переменных</param>
		/// <returns>Список значений с указанными переменными (Если найдены не все переменные - генерируется исключение)</returns>
		public Dictionary<string /* Name */, string /* Value */> ReadKeeperProperties(ICollection<string> propertiesName)
		{
			if (_keeperID == DefaultValue.UndefainedInt)
				throw new ApplicationException("Keeper not registered");

			// Reads properties of the registered keeper; the overload below does the matching and
			// raises the error for missing names.
			return ReadKeeperProperties(_keeperID, propertiesName);
		}

		/// <summary>
		/// Чтение переменных
		/// </summary>
		/// <param name="keeperId">Идентификатор сохраняющего менеджера</param>
		/// <param name="propertiesName">Имена переменных</param>
		/// <returns>Читаемые переменные</returns>
		public Dictionary<string /* Name */, string /* Value */> ReadKeeperProperties(int keeperId, ICollection<string> propertiesName)
		{
			if (keeperId <= 0)
				throw new ArgumentOutOfRangeException("keeperId", keeperId, "Keeper ID can't be small than zero");

			Constraints.CheckNotNull(propertiesName, "propertiesName");

			Dictionary<string, string> retValue = new Dictionary<string, string>();
			List<string> propertiesToRead = new List<string>();
			// Names still in propertiesToRead after the scan are missing, and only the first of
			// them is reported. Each match is removed from the list, so a second stored row with
			// the same name is skipped rather than added twice.
			propertiesToRead.AddRange(propertiesName);

			using (SqlConnection sqlConnection = OpenConnection())
			using (SqlDataAdapter adapter = 
				new SqlDataAdapter("SELECT * FROM KeepersProperties WHERE IDKeeper = @KeeperID", sqlConnection))
			using (DataSet dataSet = new DataSet())
			{
				adapter.SelectCommand.Parameters.Add(new SqlParameter("@KeeperID", keeperId));
				adapter.Fill(dataSet);
				for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
				{
					string name = dataSet.Tables[0].Rows[i]["PropertieName"].ToString();
					if (propertiesToRead.Contains(name))
					{
						retValue.Add(name, dataSet.Tables[0].Rows[i]["PropertieValue"].ToString());
						propertiesToRead.Remove(name);
					}
				}
				if (propertiesToRead.Count > 0)
					throw new NotFoundException(string.Format("Parameter {0} not found", propertiesToRead[0]));
			}

			return retValue;
		}

		#endregion

		#region Реализация интерфейса IWTStorageVersion 

		/// <summary>
		/// Номер(название) вариации хранилища
		/// </summary>
		public string StorageNumber
		{
			get { return KeeperVersion; }
		}

		/// <summary>
		/// Имя версии
		/// </summary>
		public string StorageVersionName
		{
			get { return Strings.StorageVersion12; }
		}

		/// <summary>
		/// Проверка структуры базы данных
		/// </summary>
		/// <param name="connectionString">Строка подключения к базе данных</param>
		/// <returns>True - структура базы соответствует версии хранилища</returns>
		public bool CheckStructure(string connectionString)
		{
			// Sets this instance's connection string and requires CheckDB to pass; its out value,
			// named isEmpty here, is not consulted. The database matches this storage only if the
			// reserved Guid.Empty keeper exists and its StorageVersion property equals
			// KeeperVersion, both written by CreateTables.
			ConnectionString = connectionString;
			bool isEmpty;
			if (!CheckDB(out isEmpty))
				return false;

			using (SqlConnection sqlConnection = OpenConnection(connectionString))
			using (SqlCommand sqlCommand = new SqlCommand(string.Empty, sqlConnection))
			{
				sqlCommand.CommandText = "SELECT IDKeeper FROM Keeper WHERE KeeperName = @KeeperId";
				// The probe reads the reserved keeper directly by Guid.Empty, the one keeper that
				// RegisterDataKeeper refuses.
				sqlCommand.Parameters.Add(new SqlParameter("@KeeperId", Guid.Empty));
				object result = sqlCommand.ExecuteScalar();
				if (result == null || DBNull.Value.Equals(result))
					return false;

				sqlCommand.Parameters.Clear();
				sqlCommand.CommandText = "SELECT PropertieValue FROM KeepersProperties WHERE IDKeeper = @KeeperId AND PropertieName = @PropertieName";
				// The cast to int unboxes the IDKeeper column, which CheckTableStructure has
				// already confirmed to be Int32.
				sqlCommand.Parameters.Add(new SqlParameter("@KeeperId", (int)result));
				sqlCommand.Parameters.Add(new SqlParameter("@PropertieName", KeeperPropertieName));
				object storageVersion = sqlCommand.ExecuteScalar();

				if (storageVersion == null || DBNull.Value.Equals(storageVersion))
					return false;

				// The comparison is exact and case-sensitive, so only the KeeperVersion value
				// written by CreateTables matches.
				return storageVersion.ToString().Equals(KeeperVersion);
			}
		}

		/// <summary>
		/// Запросить хранилище
		/// </summary>
		/// <returns>Хранилище</returns>
		public IWTStorage GetStorage()
		{
			// Returns a new, unconfigured instance, which still needs Initialize and registration
			// before use.
			return new MSSQLWTStorage12();
		}

		/// <summary>
		/// Получить интерфейс настроек хранилища
		/// </summary>
		/// <returns>Интерфейс</returns>
		public Control GetSettingsControl()
		{
			return new WTStorage12SettingsControl();
		}

		#endregion

		#region Дополнительные процедуры
		 
		/// <summary>
		/// Создание таблиц в БД
		/// </summary>
		private void CreateTables()
		{
			using (SqlConnection sqlConnection = OpenConnection())
			using (SqlCommand sqlCommand = new SqlCommand(string.Empty, sqlConnection))
			{
				// Order matters: the five base tables exist before the foreign keys that link
				// them. The reserved Guid.Empty keeper and its StorageVersion property are
				// inserted last, and CheckStructure later looks for them. Current and next month
				// archive tables follow, so the first writes find them ready.
				sqlCommand.CommandText = SQLQueryText12.TableKeeper;
				sqlCommand.ExecuteNonQuery();

				sqlCommand.CommandText = SQLQueryText12.TableKeepersProperties;
				sqlCommand.ExecuteNonQuery();

				sqlCommand.CommandText = SQLQueryText12.TableTag;
				sqlCommand.ExecuteNonQuery();

				sqlCommand.CommandText = SQLQueryText12.TableAttribute;
				sqlCommand.ExecuteNonQuery();

				sqlCommand.CommandText = SQLQueryText12.TableTableList;
				sqlCommand.ExecuteNonQuery();

				sqlCommand.CommandText = "ALTER TABLE KeepersProperties ADD " +
					"CONSTRAINT FK_KeepersProperties_Keeper " +
					"FOREIGN KEY (IDKeeper) " +
					"REFERENCES Keeper (IDKeeper)";
				sqlCommand.ExecuteNonQuery();

				sqlCommand.CommandText = "ALTER TABLE Tag ADD " +
					"CONSTRAINT FK_Tag_Keeper" +
					" FOREIGN KEY (IDKeeper) " +
					"REFERENCES Keeper (IDKeeper)";
				sqlCommand.ExecuteNonQuery();

				sqlCommand.CommandText = "ALTER TABLE Attribute ADD " +
					"CONSTRAINT FK_Attribute_Tag " +
					"FOREIGN KEY (IDTag) " +
					"REFERENCES Tag (IDTag)";
				sqlCommand.ExecuteNonQuery();

				sqlCommand.CommandText = "CREATE INDEX IX_Attribute_Tag ON Attribute(IDTag)";
				sqlCommand.ExecuteNonQuery();

				sqlCommand.CommandText = "INSERT INTO Keeper(KeeperName) VALUES(@KeeperName) SELECT @@IDENTITY AS 'Identity'";
				sqlCommand.Parameters.Add(new SqlParameter("@KeeperName", Guid.Empty));
				// @@IDENTITY yields the new IDKeeper of the reserved row, which then owns the
				// StorageVersion property inserted next.
				int result = Convert.ToInt32(sqlCommand.ExecuteScalar());

				sqlCommand.CommandText = "INSERT INTO KeepersProperties(IDKeeper , PropertieName , PropertieValue) VALUES(@IDKeeper , @PropertieName , @PropertieValue)";
				sqlCommand.Parameters.Add(new SqlParameter("@IDKeeper", result));
				sqlCommand.Parameters.Add(new SqlParameter("@PropertieName", KeeperPropertieName));
				sqlCommand.Parameters.Add(new SqlParameter("@PropertieValue", KeeperVersion));
				sqlCommand.ExecuteNonQuery();

				CreateArhiveTables(DateTime.UtcNow);
				CreateArhiveTables(DateTime.UtcNow.AddMonths(1));
			}
		}
		/// <summary>
		/// Создать таблицы для архива
		/// </summary>
		/// <param name="pointTime">Метка времени</param>
		/// <returns>True - таблица создана успешно</returns>
		private bool CreateArhiveTables(DateTime pointTime)
		{
			// A timestamp rejected by CheckDateTimeValue is logged and reported as false, which
			// makes the private WritePoint skip that point and lets the monthly rollover try
			// again.
			if (!CheckDateTimeValue(pointTime))
			{
				WriteMessageToLog("Не верная метка времени " + pointTime);
				return false;
			}

			string tablePostFix = GetTableTimeFormat(pointTime);

			using (SqlConnection sqlConnection = OpenConnection())
			using (SqlCommand sqlCommand = new SqlCommand(string.Empty, sqlConnection))
			{
				// The cache is refreshed from TableList before the check, so a month that another
				// writer has already recorded returns true without creating anything here.
				FillArhiveTableList(sqlCommand, _tablesName);
				if (CheckTables(pointTime))
					return true;

				// Everything below runs in one transaction: the TableList row, five tables, four
				// cascading foreign keys and an index either all appear or none do.
				SqlTransaction sqlTransaction = sqlConnection.BeginTransaction();
				try
				{
					sqlCommand.Transaction = sqlTransaction;

					// TABLOCKX holds an exclusive lock on TableList until the transaction ends.
					// StartDate is the first of the month at midnight, the value GetStartTime
					// gives, so CheckTables can match it; EndDate is the last day at 23:59:59, day
					// 30 for a 30-day month.
					sqlCommand.CommandText = "INSERT INTO TableList WITH(TABLOCKX) (TableName, StartDate, EndDate) " +
						"VALUES(@TableName , @StartDate , @EndDate)";
					sqlCommand.Parameters.Add(new SqlParameter("@TableName", SqlDbType.NVarChar, 30));
					sqlCommand.Parameters["@TableName"].Value = GetTableTimeFormat(pointTime);
					sqlCommand.Parameters.Add(new SqlParameter("@StartDate", SqlDbType.DateTime));
					sqlCommand.Parameters["@StartDate"].Value = new DateTime(pointTime.Year, pointTime.Month, 1, 0, 0, 0);
					sqlCommand.Parameters.Add(new SqlParameter("@EndDate", SqlDbType.DateTime));
					sqlCommand.Parameters["@EndDate"].Value =
						new DateTime(pointTime.Year, pointTime.Month, 
							Thread.CurrentThread.CurrentCulture.Calendar.GetDaysInMonth(pointTime.Year, pointTime.Month), 23, 59, 59);
					sqlCommand.ExecuteNonQuery();

					// The postfix is the year followed by the unpadded month, from
					// GetTableTimeFormat; the Point table script also receives the year and month
					// separately.
					sqlCommand.CommandText = string.Format(SQLQueryText12.TablePoint, tablePostFix, pointTime.Year, pointTime.Month);
					sqlCommand.ExecuteNonQuery();

					sqlCommand.CommandText = string.Format(SQLQueryText12.TableDateTime, tablePostFix);
					sqlCommand.ExecuteNonQuery();

					sqlCommand.CommandText = string.Format(SQLQueryText12.TableFloat, tablePostFix);
					sqlCommand.ExecuteNonQuery();

					sqlCommand.CommandText = string.Format(SQLQueryText12.TableInt, tablePostFix);
					sqlCommand.ExecuteNonQuery();

					sqlCommand.CommandText = string.Format(SQLQueryText12.TableString, tablePostFix);
					sqlCommand.ExecuteNonQuery();

					// ON DELETE CASCADE ties each value row to its Point row, so DeletePoint
					// deletes only from the Point table to remove a point together with all its
					// values.
					sqlCommand.CommandText = string.Format("ALTER TABLE Int_{0} " +
					                                       "ADD CONSTRAINT FK_Int_{0}_Point_{0} " +
					                                       "FOREIGN KEY (IDPoint) " +
					                                       "REFERENCES Point_{0} (IDPoint) ON DELETE CASCADE",
						tablePostFix);
					sqlCommand.ExecuteNonQuery();

					sqlCommand.CommandText = string.Format("ALTER TABLE String_{0} " +
					                                       "ADD CONSTRAINT FK_String_{0}_Point_{0} " +
					                                       "FOREIGN KEY (IDPoint) " +
					                                       "REFERENCES Point_{0} (IDPoint) ON DELETE CASCADE",
						tablePostFix);
					sqlCommand.ExecuteNonQuery();

					sqlCommand.CommandText = string.Format("ALTER TABLE Float_{0} " +
					                                       "ADD CONSTRAINT FK_Float_{0}_Point_{0} " +
					                                       "FOREIGN KEY (IDPoint) " +
					                                       "REFERENCES Point_{0} (IDPoint) ON DELETE CASCADE",
						tablePostFix);
					sqlCommand.ExecuteNonQuery();

					sqlCommand.CommandText = string.Format("ALTER TABLE DateTime_{0} " +
					                                       "ADD CONSTRAINT FK_DateTime_{0}_Point_{0} " +
					                                       "FOREIGN KEY (IDPoint) " +
					                                       "REFERENCES Point_{0} (IDPoint) ON DELETE CASCADE",
						tablePostFix);
					sqlCommand.ExecuteNonQuery();


					sqlCommand.CommandText = string.Format("CREATE NONCLUSTERED INDEX IX_Point_{0} ON Point_{0}(IDTag)", tablePostFix);
					sqlCommand.ExecuteNonQuery();

					// Reloading inside the transaction lets this connection read its own new
					// TableList row before commit, so _tablesName already holds the month the next
					// time CheckTables is asked.
					FillArhiveTableList(sqlCommand, _tablesName);
					sqlTransaction.Commit();
				}
				catch
				{
					// Any failure rolls back; a failing rollback is only logged, so the exception
					// that is rethrown is the first one.
					try
					{
						sqlTransaction.Rollback();
					}
					catch (DbException except)
					{
						WriteErrorToLog(except);
					}
					throw;
				}
				finally
				{
					if (sqlTransaction != null)
						sqlTransaction.Dispose();
				}
			}

			return true;
		}

		/// <summary>
		/// Проверка на существование таблиц в БД
		/// </summary>
		/// <param name="pointTime">Метка времени</param>
		/// <returns>True - таблица существует</returns>
		private bool CheckTables(DateTime pointTime)
		{
			// Only the in-memory cache is consulted: the time is reduced to its month start and
			// compared with the cached StartDate values, so any moment in a month matches that
			// month's first day at midnight.
			return _tablesName.Contains(GetStartTime(pointTime));
		}

		/// <summary>
		/// Получить временной формат для таблиц: год и номер месяца без ведущего нуля
		/// </summary>
		/// <param name="pointTime">Метка времени в формате UtcTime</param>
		/// <returns>Строка постфикса таблиц</returns>
		private static string GetTableTimeFormat(DateTime pointTime)
		{
			// Year and month are joined without padding, so month 4 of year Y gives Y followed by
			// 4 and month 11 gives Y followed by 11; the month is taken after GetSQLServerTime
			// converts the time.
			DateTime dt = MSSQLWTStorageTools.GetSQLServerTime(pointTime);
			return string.Format("{0}{1}", dt.Year, dt.Month);
		}

		/// <summary>
		/// Заполнить список таблиц
		/// </summary>
		/// <param name="tables">Список таблиц</param>
		private void FillArhiveTableList(List<DateTime> tables)
		{
			using (SqlConnection sqlConnection = OpenConnection())
			using (SqlCommand sqlCommand = new SqlCommand(string.Empty, sqlConnection))
			{
				FillArhiveTableList(sqlCommand, tables);
			}
		}
		/// <summary>
		/// Заполнить список таблиц
		/// </summary>
		/// <param name="sqlCommand">Используемый объект команды</param>
		/// <param name="tables">Список таблиц</param>
		private void FillArhiveTableList(SqlCommand sqlCommand, List<DateTime> tables)
		{
			// The list is replaced in place, so anyone holding _tablesName sees the new contents.
			// Rows come in StartDate order, which makes every postfix list built from the list
			// ascending; a DbException while reading a row is logged and the previous contents
			// restored.
			Constraints.CheckNotNull(tables, "tables");

			List<DateTime> tempList = new List<DateTime>();
			tempList.AddRange(tables);
			tables.Clear();

			sqlCommand.CommandText = "SELECT StartDate FROM TableList ORDER BY StartDate ASC";
			using (SqlDataReader reader = sqlCommand.ExecuteReader())
			{
				if (reader != null)
					while (reader.Read())
						try
						{
							tables.Add(reader.GetDateTime(0));
						}
						catch (DbException ex)
						{
							WriteErrorToLog(ex);
							tables.Clear();
							tables.AddRange(tempList);
						}
			}
		}

		/// <summary>
		/// Запись ощибки в объект журнала
		/// </summary>
		/// <param name="e">Ошибка</param>
		private void WriteErrorToLog(Exception e)
		{
			// Errors are logged as warnings, and only after Initialize has supplied a log.
			if (_logSupport != null)
				SystemLog.Message(_logSupport, LogGravity.Warning, e);
		}

		/// <summary>
		/// Записать сообщение в объект журнала
		/// </summary>
		/// <param name="message">Сообщение</param>
		private void WriteMessageToLog(string message)
		{
			// The message is passed as a delegate, so the text is produced only when the log
			// invokes it.
			if (_logSupport != null)
				SystemLog.Message(_logSupport, LogGravity.Warning, delegate
				{
					return message;
				});
		}

		/// <summary>
		/// Запись значения
		/// </summary>
		/// <param name="sqlConnection">Соединение</param>
		/// <param name="savedData">Сохранённые данные</param>
		private void WritePoint(SqlConnection sqlConnection, StorageSavedData savedData)
		{
			// One transaction covers every row for this StorageSavedData, so after a failure none
			// of its points or attribute updates remain. CreateArhiveTables opens its own
			// connection and transaction, so tables it creates stay committed regardless.
			using (SqlTransaction sqlTransaction = sqlConnection.BeginTransaction())
			using (SqlCommand sqlCommand = new SqlCommand(string.Empty, sqlConnection, sqlTransaction))
			{
				try
				{
					if (savedData.Tag.KeeperTagInfo.IsTrend)
					{
						StringBuilder insertAttributePoint = new StringBuilder();
						int lastPointIndex = -1;

						for (int i = 0; i < savedData.Points.Count; i++)
						{
							PointInfo point = savedData.Points[i];

							// A point is written only when its month has tables, created on
							// demand, and its timestamp is not older than the deletion cutoff;
							// other points are skipped without error.
							if (CheckTables(point.TimeStamp) || CreateArhiveTables(point.TimeStamp))
							{
								if (_keepingDepthData <= point.TimeStamp)
								{
									// lastPointIndex follows the last written point in list order,
									// which supplies the current values copied into the Attribute
									// table below.
									lastPointIndex = i;

									sqlCommand.CommandText = string.Format("INSERT INTO Point_{0}(IDtag, Timestamp, TimestampWT, Quality)" +
									" VALUES ({1},'{2}','{3}','{4}') SELECT @@IDENTITY AS 'Identity'",
									GetTableTimeFormat(point.TimeStamp),
									savedData.Tag.IDTag,
									_storageTool.ConvertDateTimeToString(savedData.Points[i].TimeStamp),
									_storageTool.ConvertDateTimeToString(savedData.Points[i].TimeStampWT),
									savedData.Points[i].Quality);

									// The new IDPoint is needed before its values can be inserted,
									// so the Point row is inserted at once rather than batched.
									long pointID = ReadInt64Value(sqlCommand);

									for (int j = 0; j < point.TrendAttribute.Count; j++)
									{
										// String values go through a parameter and run at once;
										// other types are formatted into INSERT text by
										// FormatSqlValue and batched.
										if (point.TrendAttribute[j].Type == KeeperValueType.String)
										{
											sqlCommand.Parameters.Clear();
											sqlCommand.CommandText = string.Format("INSERT INTO String_{0}(IDAttribute, IDpoint , Value) VALUES({1} , {2} , @Value)",
										GetTableTimeFormat(point.TimeStamp),
										point.TrendAttribute[j].AttributeID, pointID);
											sqlCommand.Parameters.Add(new SqlParameter("@Value", point.TrendAttribute[j].Value));
											sqlCommand.ExecuteNonQuery();
										}
										else
										{
											string textCommand =
												string.Format("INSERT INTO {0}_{1}(IDAttribute, IDpoint , Value) VALUES({2} , {3} , '{4}')", 
											WTStorageTools.GetValueTableName(KeeperVersion, savedData.Points[i].TrendAttribute[j].Type),
											GetTableTimeFormat(point.TimeStamp),
											point.TrendAttribute[j].AttributeID,
											pointID,
											FormatSqlValue(point.TrendAttribute[j].Value));
											// Batches are capped at MaxQueryLength characters.
											// With 31,900 pending and a 150-character statement,
											// 32,050 exceeds 32,000, so the pending text runs
											// first and the new statement starts the next batch.
											// Every batch runs on the same transaction, after its
											// Point rows exist.
											if (insertAttributePoint.Length + textCommand.Length > MaxQueryLength)
											{
												sqlCommand.CommandText = insertAttributePoint.ToString();
												sqlCommand.ExecuteNonQuery();
												insertAttributePoint = new StringBuilder();
												insertAttributePoint.Append(textCommand);
											}
											else
												insertAttributePoint.AppendLine(textCommand);
										}
									}
								}
							}
						}
						// Whatever is left after the last point is sent as a final batch.
						if (insertAttributePoint.Length > 0)
						{
							sqlCommand.CommandText = insertAttributePoint.ToString();
							sqlCommand.ExecuteNonQuery();
						}

						// Each trend attribute's Attribute row receives the values, timestamps and
						// quality of the last written point, which ReadLastPoint and GetAttributes
						// later read.
						if (lastPointIndex != -1)
						{
							for (int i = 0; i < savedData.Points[lastPointIndex].TrendAttribute.Count; i++)
							{
								sqlCommand.Parameters.Clear();
								sqlCommand.CommandText = string.Format("UPDATE Attribute SET Value = @Value," +
								" Timestamp = '{0}'," +
								" TimestampWT = '{1}'," +
								" Quality = @Quality WHERE IDattribute = {2}",
								_storageTool.ConvertDateTimeToString(savedData.Points[lastPointIndex].TimeStamp),
								_storageTool.ConvertDateTimeToString(savedData.Points[lastPointIndex].TimeStampWT),
								savedData.Points[lastPointIndex].TrendAttribute[i].AttributeID);

								sqlCommand.Parameters.Add(new SqlParameter("@Value", savedData.Points[lastPointIndex].TrendAttribute[i].Value));
								sqlCommand.Parameters.Add(new SqlParameter("@Quality", savedData.Points[lastPointIndex].Quality));
								sqlCommand.ExecuteNonQuery();
							}
						}
					}

					// Non-trend attributes are stamped with the time and quality of the last point
					// in the list, whether it was written or not, so the list must hold at least
					// one point whenever it carries attributes.
					if (savedData.Attributes.Count > 0)
					{
						for (int i = 0; i < savedData.Attributes.Count; i++)
						{
							sqlCommand.Parameters.Clear();
							sqlCommand.CommandText = string.Format("UPDATE Attribute SET Value = @Value, Timestamp = '{0}', TimestampWT = '{1}', Quality = @Quality WHERE IDattribute = {2}",
								_storageTool.ConvertDateTimeToString(savedData.Points[savedData.Points.Count - 1].TimeStamp),
								_storageTool.ConvertDateTimeToString(savedData.Points[savedData.Points.Count - 1].TimeStampWT),
								savedData.Attributes[i].AttributeID); 
							sqlCommand.Parameters.Add(new SqlParameter("@Value", savedData.Attributes[i].Value));
							sqlCommand.Parameters.Add(new SqlParameter("@Quality", savedData.Points[savedData.Points.Count - 1].Quality));
							sqlCommand.ExecuteNonQuery();
						}
					}
					sqlTransaction.Commit();
				}
				catch
				{
					try
					{
						sqlTransaction.Rollback();
					}
					catch (DbException ex)
					{
						WriteErrorToLog(ex);
					}
					throw;
				}
			}
		}

		/// <summary>
		/// Форматировать значение для текста SQL независимо от культуры
		/// </summary>
		/// <param name="value">Значение</param>
		/// <returns>Строка значения</returns>
		private static string FormatSqlValue(object value)
		{
			// Invariant culture keeps the SQL literal independent of the machine's locale: 3.5
			// stays 3.5 rather than 3,5 under a comma-decimal culture, and a DateTime gets a fixed
			// pattern with milliseconds.
			if (value is DateTime)
				return ((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Удалить устаревшие данные
		/// </summary>
		/// <param name="sqlConnection">Соединение</param>
		/// <returns>True если удаление за данную итерацию закончено</returns>
		private bool DeletePoint(SqlConnection sqlConnection)
		{
			// Returns true, meaning done, when no depth is set or no keeper is registered. An
			// empty queue is refilled with each cached month that starts no later than the month
			// of now minus the depth, and those tables are then cleaned one slice per call.
			if (_keepingDepth <= 0 || _keeperID == DefaultValue.UndefainedInt)
				return true;
			if (_toDeleteTables.Count == 0)
			{
				_toDeleteTables.AddRange(GetTableMinPostfix(DateTime.UtcNow.AddDays(-1 * _keepingDepth)));
				if (_toDeleteTables.Count == 0)
					return true;
			}

			using (SqlCommand sqlCommand = new SqlCommand(string.Empty, sqlConnection))
			{
				// Only Point rows older than _keepingDepthData and owned by this keeper's tags are
				// deleted, so other keepers in the database keep their data and the month holding
				// the cutoff keeps its newer rows.
				sqlCommand.Parameters.Add(new SqlParameter("@Timestamp", _storageTool.ConvertDateTimeToString(_keepingDepthData)));
				sqlCommand.Parameters.Add(new SqlParameter("@IdKeeper", _keeperID));
				// SET ROWCOUNT caps the DELETE at _deletePointNumber rows per slice; in SQL Server
				// a value of zero lifts the cap, so a DeleteNumber of 0 removes all of a table's
				// old rows in one slice.
				sqlCommand.CommandText = string.Format("SET ROWCOUNT {0}; " +
				                                       "DELETE FROM Point_{1} WHERE Timestamp < @Timestamp " +
				                                       "AND IDtag IN (SELECT IDTag FROM Tag WHERE IDKeeper = @IdKeeper)",
					_deletePointNumber, _toDeleteTables[0]);
				try
				{
					sqlCommand.ExecuteNonQuery();
				}
				catch (DbException ex)
				{
					WriteErrorToLog(ex);
					// A failed delete is logged and reported as not finished, leaving the table at
					// the head of the queue for the next slice.
					return false;
				}

				// The remaining row count is read once per table, after the first slice, with that
				// slice added back, and then only counted down locally.
				if (_curentPointCount == DefaultValue.UndefainedInt)
				{
					sqlCommand.CommandText = string.Format("SELECT COUNT(*) FROM Point_{0} WHERE Timestamp < @Timestamp " +
					                                       "AND IDtag IN (SELECT IDTag FROM Tag WHERE IDKeeper = @IdKeeper)",
					                                       _toDeleteTables[0]);
					try
					{
						_curentPointCount = Convert.ToInt32(sqlCommand.ExecuteScalar()) + _deletePointNumber;
					}
					catch(DbException ex)
					{
						WriteErrorToLog(ex);
						return false;
					}
				}

				// With a slice of 1000: the first slice deletes 1000 and counts 2500 left, so the
				// count becomes 3500 and then 2500. Later slices leave 1500 and 500; the fourth
				// finds 500 minus 1000 at or below zero, dequeues the table and resets the count.
				if (_curentPointCount - _deletePointNumber <= 0)
				{
					_toDeleteTables.RemoveAt(0);
					_curentPointCount = DefaultValue.UndefainedInt;
				}
				else
					_curentPointCount -= _deletePointNumber;
			}
			return _toDeleteTables.Count == 0;
		}

		/// <summary>
		/// Проверка корректности созданных таблиц
		/// </summary>
		/// <param name="allTablesExists">True если существует хотя бы одна из необходимых таблиц</param>
		/// <returns>True если все таблицы корректны</returns>
		private bool CheckTables(out bool allTablesExists)
		{
			// The out value is true when any of the five base tables exists, while the result is
			// true only when all five exist; CheckDB uses the pair to tell a database with none of
			// them from a partial one.
			List<bool> checkResult = new List<bool>();
			using (SqlConnection sqlConnection = OpenConnection())
			{
				checkResult.Add(IsTableExist("Keeper", sqlConnection));
				checkResult.Add(IsTableExist("KeepersProperties", sqlConnection));
				checkResult.Add(IsTableExist("TableList", sqlConnection));
				checkResult.Add(IsTableExist("Tag", sqlConnection));
				checkResult.Add(IsTableExist("Attribute", sqlConnection));
			}
			allTablesExists = checkResult.Contains(true);
			return !checkResult.Contains(false);
		}

		/// <summary>
		/// Проверка структуры таблиц
		/// </summary>
		/// <returns>True если структура таблиц корректна</returns>
		private bool CheckTableStructure()
		{
			// Each block asks SQL Server for the schema of SELECT * without reading rows and
			// compares .NET column types, returning false at the first missing or differently
			// typed column. Setting the text after creating the adapter works because the adapter
			// keeps the command object itself.
			using (SqlConnection sqlConnection = OpenConnection())
			using (SqlCommand sqlCommand = new SqlCommand(string.Empty, sqlConnection))
			{
				using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
				using (DataSet dataSet = new DataSet())
				{
					sqlCommand.CommandText = "SELECT * FROM Keeper";
					sqlDataAdapter.FillSchema(dataSet, SchemaType.Source);
					if (!dataSet.Tables[0].Columns.Contains("IDKeeper") || dataSet.Tables[0].Columns["IDKeeper"].DataType != Type.GetType("System.Int32"))
						return false;
					if (!dataSet.Tables[0].Columns.Contains("KeeperName") || dataSet.Tables[0].Columns["KeeperName"].DataType != Type.GetType("System.Guid"))
						return false;
				}
				using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
				using (DataSet dataSet = new DataSet())
				{
					sqlCommand.CommandText = "SELECT * FROM KeepersProperties";
					sqlDataAdapter.FillSchema(dataSet, SchemaType.Source);
					if (!dataSet.Tables[0].Columns.Contains("IDKeeper") || dataSet.Tables[0].Columns["IDKeeper"].DataType != Type.GetType("System.Int32"))
						return false;
					if (!dataSet.Tables[0].Columns.Contains("PropertieName") || dataSet.Tables[0].Columns["PropertieName"].DataType != Type.GetType("System.String"))
						return false;
					if (!dataSet.Tables[0].Columns.Contains("PropertieValue") || dataSet.Tables[0].Columns["PropertieValue"].DataType != Type.GetType("System.String"))
						return false;
				}
				using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
				using (DataSet dataSet = new DataSet())
				{
					sqlCommand.CommandText = "SELECT * FROM Tag";
					sqlDataAdapter.FillSchema(dataSet, SchemaType.Source);
					if (!dataSet.Tables[0].Columns.Contains("IDTag") || dataSet.Tables[0].Columns["IDTag"].DataType != Type.GetType("System.Int32"))
						return false;
					if (!dataSet.Tables[0].Columns.Contains("IDKeeper") || dataSet.Tables[0].Columns["IDKeeper"].DataType != Type.GetType("System.Int32"))
						return false;
					if (!dataSet.Tables[0].Columns.Contains("Name") || dataSet.Tables[0].Columns["Name"].DataType != Type.GetType("System.String"))
						return false;
					if (!dataSet.Tables[0].Columns.Contains("Code") || dataSet.Tables[0].Columns["Code"].DataType != Type.GetType("System.String"))
						return false;
				}

				using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
				using (DataSet dataSet = new DataSet())
				{
					sqlCommand.CommandText = "SELECT * FROM Attribute";
					sqlDataAdapter.FillSchema(dataSet, SchemaType.Source);
					if (!dataSet.Tables[0].Columns.Contains("IDattribute") || dataSet.Tables[0].Columns["IDattribute"].DataType != Type.GetType("System.Int32"))
						return false;
					if (!dataSet.Tables[0].Columns.Contains("IDTag") || dataSet.Tables[0].Columns["IDTag"].DataType != Type.GetType("System.Int32"))
						return false;
					if (!dataSet.Tables[0].Columns.Contains("Name") || dataSet.Tables[0].Columns["Name"].DataType != Type.GetType("System.String"))
						return false;
					if (!dataSet.Tables[0].Columns.Contains("Trend") || dataSet.Tables[0].Columns["Trend"].DataType != Type.GetType("System.Boolean"))
						return false;
					if (!dataSet.Tables[0].Columns.Contains("Type") || dataSet.Tables[0].Columns["Type"].DataType != Type.GetType("System.Int32"))
						return false;
					// Attribute.Value must map to Object, because one column holds the last value
					// of an attribute of any type.
					if (!dataSet.Tables[0].Columns.Contains("Value") || dataSet.Tables[0].Columns["Value"].DataType != Type.GetType("System.Object"))
						return false;
					if (!dataSet.Tables[0].Columns.Contains("Timestamp") || dataSet.Tables[0].Columns["Timestamp"].DataType != Type.GetType("System.DateTime"))
						return false;
					if (!dataSet.Tables[0].Columns.Contains("TimestampWT") || dataSet.Tables[0].Columns["TimestampWT"].DataType != Type.GetType("System.DateTime"))
						return false;
					if (!dataSet.Tables[0].Columns.Contains("Quality") || dataSet.Tables[0].Columns["Quality"].DataType != Type.GetType("System.Double"))
						return false;
				}

				using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
				using (DataSet dataSet = new DataSet())
				{
					sqlCommand.CommandText = "SELECT * FROM TableList";
					sqlDataAdapter.FillSchema(dataSet, SchemaType.Source);
					if (!dataSet.Tables[0].Columns.Contains("TableName") || dataSet.Tables[0].Columns["TableName"].DataType != Type.GetType("System.String"))
						return false;
					if (!dataSet.Tables[0].Columns.Contains("StartDate") || dataSet.Tables[0].Columns["StartDate"].DataType != Type.GetType("System.DateTime"))
						return false;
					if (!dataSet.Tables[0].Columns.Contains("EndDate") || dataSet.Tables[0].Columns["EndDate"].DataType != Type.GetType("System.DateTime"))
						return false;

					// Once the base tables pass, the cached month list is refreshed and the five
					// archive tables of each recorded month are checked in turn.
					FillArhiveTableList(sqlCommand, _tablesName);
					for (int i = 0; i < _tablesName.Count; i++)
						if (!CheckArhiveTableStructure(sqlCommand, GetTableTimeFormat(_tablesName[i])))
							return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Проверка структуры архивных таблиц
		/// </summary>
		/// <param name="sqlCommand">Объект команды</param>
		/// <param name="tablePostfix">Постфикс таблицы</param>
		/// <returns>True если структура таблицы корректна</returns>
		private bool CheckArhiveTableStructure(SqlCommand sqlCommand, string tablePostfix)
		{
			// Each of the five tables must exist before its schema is read. Value and EditedValue
			// share one type per table: Int64 for Int, Double for Float, String and DateTime, and
			// IDPoint is Int64 everywhere to match Point.
			if (!IsTableExist(string.Format("Point_{0}", tablePostfix), sqlCommand))
				return false;
			using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
			using (DataSet dataSet = new DataSet())
			{
				sqlCommand.CommandText = string.Format("SELECT * FROM Point_{0}", tablePostfix);
				sqlDataAdapter.FillSchema(dataSet, SchemaType.Source);
				if (!dataSet.Tables[0].Columns.Contains("IDPoint") || dataSet.Tables[0].Columns["IDPoint"].DataType != Type.GetType("System.Int64"))
					return false;
				if (!dataSet.Tables[0].Columns.Contains("IDTag") || dataSet.Tables[0].Columns["IDTag"].DataType != Type.GetType("System.Int32"))
					return false;
				if (!dataSet.Tables[0].Columns.Contains("Timestamp") || dataSet.Tables[0].Columns["Timestamp"].DataType != Type.GetType("System.DateTime"))
					return false;
				if (!dataSet.Tables[0].Columns.Contains("TimestampWT") || dataSet.Tables[0].Columns["TimestampWT"].DataType != Type.GetType("System.DateTime"))
					return false;
				if (!dataSet.Tables[0].Columns.Contains("Quality") || dataSet.Tables[0].Columns["Quality"].DataType != Type.GetType("System.Double"))
					return false;
			}
			if (!IsTableExist(string.Format("Int_{0}", tablePostfix), sqlCommand))
				return false;
			using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
			using (DataSet dataSet = new DataSet())
			{
				sqlCommand.CommandText = string.Format("SELECT * FROM Int_{0}", tablePostfix);
				sqlDataAdapter.FillSchema(dataSet, SchemaType.Source);
				if (!dataSet.Tables[0].Columns.Contains("IDPoint") || dataSet.Tables[0].Columns["IDPoint"].DataType != Type.GetType("System.Int64"))
					return false;
				if (!dataSet.Tables[0].Columns.Contains("IDAttribute") || dataSet.Tables[0].Columns["IDAttribute"].DataType != Type.GetType("System.Int32"))
					return false;
				if (!dataSet.Tables[0].Columns.Contains("Value") || dataSet.Tables[0].Columns["Value"].DataType != Type.GetType("System.Int64"))
					return false;
				if (!dataSet.Tables[0].Columns.Contains("EditedValue") || dataSet.Tables[0].Columns["EditedValue"].DataType != Type.GetType("System.Int64"))
					return false;
			}
			if (!IsTableExist(string.Format("Float_{0}", tablePostfix), sqlCommand))
				return false;
			using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
			using (DataSet dataSet = new DataSet())
			{
				sqlCommand.CommandText = string.Format("SELECT * FROM Float_{0}", tablePostfix);
				sqlDataAdapter.FillSchema(dataSet, SchemaType.Source);
				if (!dataSet.Tables[0].Columns.Contains("IDPoint") || dataSet.Tables[0].Columns["IDPoint"].DataType != Type.GetType("System.Int64"))
					return false;
				if (!dataSet.Tables[0].Columns.Contains("IDAttribute") || dataSet.Tables[0].Columns["IDAttribute"].DataType != Type.GetType("System.Int32"))
					return false;
				if (!dataSet.Tables[0].Columns.Contains("Value") || dataSet.Tables[0].Columns["Value"].DataType != Type.GetType("System.Double"))
					return false;
				if (!dataSet.Tables[0].Columns.Contains("EditedValue") || dataSet.Tables[0].Columns["EditedValue"].DataType != Type.GetType("System.Double"))
					return false;
			}
			if (!IsTableExist(string.Format("String_{0}", tablePostfix), sqlCommand))
				return false;
			using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
			using (DataSet dataSet = new DataSet())
			{
				sqlCommand.CommandText = string.Format("SELECT * FROM String_{0}", tablePostfix);
				sqlDataAdapter.FillSchema(dataSet, SchemaType.Source);
				if (!dataSet.Tables[0].Columns.Contains("IDPoint") || dataSet.Tables[0].Columns["IDPoint"].DataType != Type.GetType("System.Int64"))
					return false;
				if (!dataSet.Tables[0].Columns.Contains("IDAttribute") || dataSet.Tables[0].Columns["IDAttribute"].DataType != Type.GetType("System.Int32"))
					return false;
				if (!dataSet.Tables[0].Columns.Contains("Value") || dataSet.Tables[0].Columns["Value"].DataType != Type.GetType("System.String"))
					return false;
				if (!dataSet.Tables[0].Columns.Contains("EditedValue") || dataSet.Tables[0].Columns["EditedValue"].DataType != Type.GetType("System.String"))
					return false;
			}
			if (!IsTableExist(string.Format("DateTime_{0}", tablePostfix), sqlCommand))
				return false;
			using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
			using (DataSet dataSet = new DataSet())
			{
				sqlCommand.CommandText = string.Format("SELECT * FROM DateTime_{0}", tablePostfix);
				sqlDataAdapter.FillSchema(dataSet, SchemaType.Source);
				if (!dataSet.Tables[0].Columns.Contains("IDPoint") || dataSet.Tables[0].Columns["IDPoint"].DataType != Type.GetType("System.Int64"))
					return false;
				if (!dataSet.Tables[0].Columns.Contains("IDAttribute") || dataSet.Tables[0].Columns["IDAttribute"].DataType != Type.GetType("System.Int32"))
					return false;
				if (!dataSet.Tables[0].Columns.Contains("Value") || dataSet.Tables[0].Columns["Value"].DataType != Type.GetType("System.DateTime"))
					return false;
				if (!dataSet.Tables[0].Columns.Contains("EditedValue") || dataSet.Tables[0].Columns["EditedValue"].DataType != Type.GetType("System.DateTime"))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Чтение настроек
		/// </summary>
		/// <param name="settings">Настройки</param>
		private void LoadSettings(string settings)
		{
			SettingsHelper settingsHelper = new SettingsHelper(settings);

			// Settings are applied only when their StorageVersion equals KeeperVersion.
			if (!settingsHelper.StorageVersion.Equals(KeeperVersion))
				return;

			// The Value option is the keeping depth in days and DeleteNumber is the rows per
			// cleanup slice. With a depth of 30, the cutoff is now minus 30 days; it is set here
			// and moved only by WritePoint's monthly rollover. A depth of 0 uses the minimum time,
			// so no point counts as old.
			_keepingDepth = Convert.ToInt32(settingsHelper.GetOptionsValue("Value"));
			if (_keepingDepth == 0)
				_keepingDepthData = MSSQLWTStorageTools.GetMinTime();
			else
				_keepingDepthData = DateTime.UtcNow.AddDays(-1*_keepingDepth);

			_deletePointNumber = Convert.ToInt32(settingsHelper.GetOptionsValue("DeleteNumber"));
		}

		/// <summary>
		/// Прочитать точку по её идентификатору
		/// </summary>
		/// <param name="tagID">Идентификатор сохраняемого тега</param>
		/// <param name="pointID">Идентификатор точки</param>
		/// <param name="sqlConnection">Соединение с БД</param>
		/// <param name="tablePosfix">Постфикс к таблице</param>
		/// <returns>Точка</returns>
		private StorageSavedPoint ReadPoint(int tagID, long pointID, SqlConnection sqlConnection, string tablePosfix)
		{
			// Returns null when the Point row is missing. Otherwise it reads the point's values
			// from each typed month table and marks every one as a trend attribute carrying both
			// its stored and edited value.
			StorageSavedPoint retValue = new StorageSavedPoint(pointID);
			bool result = false;

			using (SqlCommand sqlCommand = new SqlCommand(string.Format("SELECT Quality,Timestamp,TimestampWT FROM Point_{0} WHERE IDPoint = {1}",
				tablePosfix, retValue.PointID), sqlConnection))
			{
				using (SqlDataReader reader = sqlCommand.ExecuteReader())
				{
					if (reader != null && reader.Read())
					{
						result = true;
						retValue.TagID = tagID;
						retValue.Quality = Convert.ToDouble(reader.GetValue(0));
						retValue.TimeStamp = reader.GetDateTime(1);
						retValue.TimeStampWT = reader.GetDateTime(2);
					}
				}

				if (!result)
					return null;

				// The loop counter doubles as the type code: GetValueTableName maps each of 0 to 3
				// to its typed table, and the same cast is stored on each attribute.
				for (int i = 0; i < 4; i++)
				{
					sqlCommand.CommandText = string.Format("SELECT IDAttribute , Value, EditedValue FROM {0}_{1} WHERE IDPoint = {2}",
						WTStorageTools.GetValueTableName(KeeperVersion, (KeeperValueType)i), tablePosfix, pointID);
					using (SqlDataReader reader = sqlCommand.ExecuteReader())
					{
						if (reader != null)
						while (reader.Read())
						{
							// Reader columns follow the SELECT: 0 is IDAttribute, 1 Value and 2
							// EditedValue; GetValue returns DBNull for an edit that was never
							// made.
							StorageSavedAttribute attribute = new StorageSavedAttribute(reader.GetInt32(0), reader.GetValue(1));
							attribute.LoadedEditValue = reader.GetValue(2);
							attribute.Trend = true;
							attribute.Type = (KeeperValueType)i;

							retValue.Attributes.Add(attribute);
						}
					}
				}
			}

			return retValue;
		}

		/// <summary>
		/// Проверка, является ли тэг трендом
		/// </summary>
		/// <param name="tagID">Идентификатор тэга</param>
		/// <param name="sqlCommand">Объект команды</param>
		/// <returns>True - был найден хотя бы один трендовый атрибут тега</returns>
		private bool IsTrendTag(int tagID, SqlCommand sqlCommand)
		{
			// Reuses the caller's command and replaces its parameters. A tag counts as a trend tag
			// when any of its attributes has Trend = 1, so a tag without attributes counts as
			// non-trend.
			sqlCommand.CommandText = "SELECT Count(*) FROM Attribute WHERE IDTag = @IDTag AND Trend = 1";
			sqlCommand.Parameters.Clear();
			sqlCommand.Parameters.Add(new SqlParameter("@IDTag", tagID));

			return Convert.ToInt32(sqlCommand.ExecuteScalar()) > 0;
		}

		/// <summary>
		/// Получить нетрендовые атрибуты
		/// </summary>
		/// <param name="tagID">Идентификатор тега</param>
		/// <param name="sqlConnection">Соединение с БД</param>
		/// <returns>Атрибуты тега (не тренди) </returns>
		private List<StorageSavedAttribute> GetNoTrendAttributes(int tagID, SqlConnection sqlConnection)
		{
			// Only non-trend attributes that hold a value are returned, each with its own
			// timestamps and quality; the SQL drops rows with a null Value.
			List<StorageSavedAttribute> retVal = new List<StorageSavedAttribute>();
			using (SqlCommand sqlCommand =
				new SqlCommand(string.Format("SELECT IDAttribute, Value, Type, Timestamp, TimestampWT, Quality " +
				                             "FROM Attribute " +
				                             "WHERE IDTag = {0} AND Trend = 0 AND Value IS NOT NULL",
				                             tagID), sqlConnection))
			{
				using (SqlDataReader reader = sqlCommand.ExecuteReader())
				{
					if (reader != null)
						while (reader.Read())
						{
							StorageSavedAttribute attribute = new StorageSavedAttribute(reader.GetInt32(0), reader.GetValue(1));
							attribute.Trend = false;
							attribute.Type = (KeeperValueType) reader.GetInt32(2);
							attribute.Timestamp = reader.GetDateTime(3);
							attribute.TimestampWT = reader.GetDateTime(4);
							attribute.Quality = Convert.ToDouble(reader.GetValue(5));
							retVal.Add(attribute);
						}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Получить атрибуты
		/// </summary>
		/// <param name="tagID">Идентификатор тега</param>
		/// <param name="sqlConnection">Соединение с БД</param>
		/// <returns>Атрибуты тега</returns>
		private List<StorageSavedAttribute> GetAttributes(int tagID, SqlConnection sqlConnection)
		{
			// Unlike GetNoTrendAttributes, trend attributes are included, since WritePoint keeps
			// their latest value on the Attribute row. Null values are dropped through
			// CheckValueNull rather than in SQL, and every result is flagged as non-trend.
			List<StorageSavedAttribute> retVal = new List<StorageSavedAttribute>();
			using (SqlCommand sqlCommand =
				new SqlCommand(string.Format("SELECT IDAttribute, Value, Type, Timestamp, TimestampWT, Quality " +
				                             "FROM Attribute " +
				                             "WHERE IDTag = {0}",
				                             tagID), sqlConnection))
			{
				using (SqlDataReader reader = sqlCommand.ExecuteReader())
				{
					if (reader != null)
						while (reader.Read())
						{
							object value = reader.GetValue(1);
							if (!CheckValueNull(value))
							{
								StorageSavedAttribute attribute = new StorageSavedAttribute(reader.GetInt32(0), value);
								attribute.Trend = false;
								attribute.Type = (KeeperValueType) reader.GetInt32(2);
								attribute.Timestamp = reader.GetDateTime(3);
								attribute.TimestampWT = reader.GetDateTime(4);
								attribute.Quality = Convert.ToDouble(reader.GetValue(5));
								retVal.Add(attribute);
							}
						}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Получить постфикс таблиц, начиная с месяца заданного времени
		/// </summary>
		/// <param name="startDateTime">Начальное время (состоит из года и месяца)</param>
		/// <param name="tables">Список таблиц</param>
		/// <returns>Список постфиксов таблиц</returns>
		private List<string> GetTablePostfix(DateTime startDateTime, List<DateTime> tables)
		{
			// Keeps each month whose start is on or after startDateTime's month start; with months
			// M1 to M4 and a start in the middle of M2, the result is M2, M3 and M4 in that order.
			List<string> tablePostfix = new List<string>();
			DateTime time = GetStartTime(startDateTime);
			for (int i = 0; i < tables.Count; i++)
				if (time <= tables[i])
					tablePostfix.Add(GetTableTimeFormat(tables[i]));
			return tablePostfix;
		}

		/// <summary>
		/// Получить постфикс таблиц для заданного временного периода (таблицы в которых находится данный период)
		/// </summary>
		/// <param name="startDateTime">Начальная метка времени</param>
		/// <param name="endDateTime">Конечная метка времени</param>
		/// <param name="tables">Список таблиц</param>
		/// <returns>Список постфиксов таблиц</returns>
		private List<string> GetTablePostfix(DateTime startDateTime, DateTime endDateTime, List<DateTime> tables)
		{
			// The bounds are put in order first, so a reversed pair selects the same months. Both
			// ends are inclusive, so a range from mid-M2 to mid-M3 selects M2 and M3.
			List<string> tablePostfix = new List<string>();
			DateTime begin = endDateTime < startDateTime ? GetStartTime(endDateTime) : GetStartTime(startDateTime);
			DateTime end = endDateTime < startDateTime ? GetStartTime(startDateTime) : GetStartTime(endDateTime);
			for (int i = 0; i < tables.Count; i++)
				if (begin <= tables[i] && tables[i] <= end)
					tablePostfix.Add(GetTableTimeFormat(tables[i]));
			return tablePostfix;
		}

		/// <summary>
		/// Получить постфикс таблиц ниже заданного времени
		/// </summary>
		/// <param name="endDateTime">Конечное время</param>
		/// <returns>Список постфиксов таблиц</returns>
		private List<string> GetTableMinPostfix(DateTime endDateTime)
		{
			// Uses the cached list and keeps each month whose start is on or before the given
			// month start. The month holding the cutoff is therefore included, and DeletePoint's
			// timestamp filter spares its newer rows.
			List<string> tablePostfix = new List<string>();
			DateTime time = GetStartTime(endDateTime);
			for (int i = 0; i < _tablesName.Count; i++)
				if (time >= _tablesName[i])
					tablePostfix.Add(GetTableTimeFormat(_tablesName[i]));
			return tablePostfix;
		}

		/// <summary>
		/// Получить постфикс таблиц ниже заданного времени
		/// </summary>
		/// <param name="endDateTime">Конечное время</param>
		/// <param name="tables">Список таблиц</param>
		/// <returns>Список постфиксов таблиц</returns>
		private List<string> GetTableMinPostfix(DateTime endDateTime, List<DateTime> tables)
		{
			// Same selection as the cached overload, but over a list supplied by the caller.
			List<string> tablePostfix = new List<string>();
			DateTime time = GetStartTime(endDateTime);
			for (int i = 0; i < tables.Count; i++)
				if (time >= tables[i])
					tablePostfix.Add(GetTableTimeFormat(tables[i]));
			return tablePostfix;
		}

		/// <summary>
		/// Получить начало месяца для метки времени
		/// </summary>
		/// <param name="time">Время</param>
		/// <returns>Начало месяца</returns>
		private static DateTime GetStartTime(DateTime time)
		{
			// Drops the day and time of day, so any moment in a month becomes its first day at
			// 00:00:00; the result has DateTimeKind.Unspecified, and comparisons with the cached
			// StartDate values ignore Kind.
			return new DateTime(time.Year, time.Month, 1, 0, 0, 0);
		}

		/// <summary>
		/// Получить занчения тегов для сохраняющего менеджера
		/// </summary>
		/// <param name="keeperID">Идентификатор сохраняющего менеджера</param>
		/// <returns>Занчения тегов</returns>
		private  List<KeeperTag> GetKeeperTags(int keeperID)
		{
			// Eagerly loads one keeper's tags, then their attributes with the same command once
			// the tag reader is closed; attributes are marked IsSave as in GetTagsEnumerator.
			List<KeeperTag> retValue = new List<KeeperTag>();
			using (SqlConnection sqlConnection = OpenConnection())
			{
				using (SqlCommand sqlCommand = 
					new SqlCommand(string.Format("SELECT IDTag, Name, Code FROM Tag WHERE IDKeeper = {0}", keeperID), sqlConnection))
				{
					using (SqlDataReader reader = sqlCommand.ExecuteReader())
					{
						if (reader != null)
							while (reader.Read())
							{
								KeeperTag tag = new KeeperTag();
								tag.ID = reader.GetInt32(0);
								tag.Name = reader.GetString(1);
								tag.Code = reader.GetString(2);

								retValue.Add(tag);
							}
					}

					for (int i = 0; i < retValue.Count; i++)
					{
						KeeperTag keeperTag = retValue[i];
						sqlCommand.CommandText =
							string.Format("SELECT IDAttribute, Name, Trend, Type  FROM Attribute WHERE IDTag = {0}", keeperTag.ID);

						using (SqlDataReader reader = sqlCommand.ExecuteReader())
						{
							if (reader != null)
								while (reader.Read())
								{
									KeeperTagAttribute attribute = new KeeperTagAttribute();
									attribute.ID = reader.GetInt32(0);
									attribute.Name = reader.GetString(1);
									attribute.IsTrend = reader.GetBoolean(2);
									attribute.IsSave = true;
									attribute.Type = (KeeperValueType) reader.GetInt32(3);

									bool isSave;
									keeperTag.AddAttribute(attribute, out isSave);
								}
						}
					}
				}
			}
			return retValue;
		}

		#endregion
	}
}
