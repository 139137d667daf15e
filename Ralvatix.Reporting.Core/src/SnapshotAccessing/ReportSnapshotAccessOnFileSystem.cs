namespace Ralvatix.Reporting.Core.SnapshotAccessing
{
	using System;
	using System.Collections.Generic;
	using System.IO;
    using System.Runtime.Serialization;
    using System.Xml;

    using Ralvatix.Tools;
    using Ralvatix.Tools.UndoServices;
    using Ralvatix.Tools.Utilities;

    using Ralvatix.Reporting.Core.Model;
	using Ralvatix.Reporting.Core.Resources;

    using dictionaryDateListOfDates = System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.DateTime>>;


    /// <summary >
    /// Класс осуществляющий доступ к снабшотам данных набора данных 
    /// </summary>
    [Serializable]
	public sealed class ReportSnapshotAccessOnFileSystem : IReportSnapshotAccess, IDirtyState, ICloneable, IDeserializationCallback
	{
		#region Поля

		/// <summary>
		/// Уникальный идентификатор типа реализации интерфейса IReportSnapshotAccess.
		/// </summary>
		public static readonly Guid TypeId = new Guid("27200F9A-A32E-4e9c-8ECE-26CB4792E92C");

		/// <summary>
		/// Путь к папке сохранения
		/// </summary>
		private string m_saveFolder = "Reports";

		/// <summary>
		/// Кеш дат снапшотов данных для каждого набора данных
		/// </summary>
		[NonSerialized]
		private dictionaryDateListOfDates m_cache = new dictionaryDateListOfDates();

		/// <summary>
		/// Признак грязности
		/// </summary>
		[NonSerialized]
        private bool m_isDirty = true;

		/// <summary>
		/// Синхронизатор
		/// </summary>
		[NonSerialized]
        private object m_sync = new object();

		/// <summary>
		/// Not serialized and cleared by Clone, so the owner must set it again before the
		/// SaveFolder setter or QueryBaseFolder is used.
		/// </summary>
		[NonSerialized]
		private IServiceProvider m_externalServices;

		#endregion

		#region Методы

		/// <summary>
		/// Идентификатор типа реализации интерфейса IReportSnapshotAccess.
		/// </summary>
		public Guid Id
		{
			get { return TypeId; }
		}

		public string SaveFolder
		{
			get { return m_saveFolder; }
			set
			{
				// The transaction records the old folder so the change can be undone. It can be
				// null, and then the change is applied with nothing to commit.
				using (Transaction transaction = PropertyCommand<string>.CreateTransaction(TypeUtilities.GetService<UndoPolicy>(ExternalServices), Ralvatix.Reporting.Core.Resources.Strings.SaveFoldersChanged, this, "SaveFolder", m_saveFolder))
				{
					m_saveFolder = value;
					// A null or empty value falls back to the relative folder "Reports", so
					// m_saveFolder is never empty.
					if (string.IsNullOrEmpty(m_saveFolder))
					{
						m_saveFolder = @"Reports";
					}
                    IsDirty = true;
					lock (m_sync)
					{
						m_cache.Clear();
					}
					if (transaction != null)
						transaction.Commit();
				}
			}
		}
		
		public string QueryBaseFolder()
		{
			// Relative save folders resolve against the directory of the path provider's file,
			// after its macros are expanded.
			return Path.GetDirectoryName(PathMacroses.ProcessPathMacroses(TypeUtilities.GetService<IPathProvider>(m_externalServices).FullFileName));
		}

		#endregion

		#region ICloneable members

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public object Clone()
		{
			// MemberwiseClone would share the cache list, the lock object and the services. They
			// are replaced here so the clone and the original never lock or cache together.
			ReportSnapshotAccessOnFileSystem accessNew = (ReportSnapshotAccessOnFileSystem)MemberwiseClone();
            accessNew.m_cache = new dictionaryDateListOfDates();
            accessNew.m_externalServices = null;
            accessNew.m_isDirty = true;
            accessNew.m_sync = new object();
			return accessNew;
		}
		#endregion

		#region IDirtyState members

		/// <summary>
		/// Gets or sets a value indicating if the object is marked as being changed.
		/// </summary>
		public bool IsDirty
		{
			get { return m_isDirty; }
			set { m_isDirty = value; }
		}
		#endregion

		/// <summary>
		/// External services provider.
		/// </summary>
		public IServiceProvider ExternalServices
		{
			get { return m_externalServices; }
			set { m_externalServices = value; }
		}
		
		#region IReportSnapshotAccess Members

		/// <summary>
		/// Сохраняет снапшот данных набора данных
		/// </summary>
		/// <param name="reportId">идентификатор отчета</param>
		/// <param name="report">Отчет</param>
		/// <param name="snapshot">Снапшот данных</param>
		public void SaveDataSnapshot(string reportId, Report report, ReportDataSnapshot snapshot)
		{
			// Names and cache entries use UTC. The file name keeps only whole seconds, so two
			// saves in the same second write the same file.
			DateTime dateTime = DateTime.UtcNow;
			string fileName = GetFileName(reportId, dateTime);

			ReportManager reportManager = (ReportManager)report.GetService(typeof(ReportManager));
			if (reportManager != null)
			{
				// The free-space check gets the report's own folder, not the drive root.
				string drive = Path.GetDirectoryName(fileName);
				if (!ReportingUtilities.CheckFreeSpace(drive, reportManager.FileSystemSaveSnapshotFreeSpacePersent))
				{
					throw new Reporting.Core.NotEnoughFreeSpaceException(string.Format(Strings.FreeSpaceLimit, drive));
				}
			}

			lock (m_sync)
			{
				// Loads the cached dates from disk first, so AddToCache adds to the full list
				// instead of creating a list that holds only the new date.
				GetSnapshotDates(reportId);

				// если такой снапшот уже есть, то он будет переписан
                if (File.Exists(fileName))
				{
                    // A snapshot saved in the same second replaces the earlier file.
                    File.Delete(fileName);
				}

                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                using (XmlTextWriter writer = new XmlTextWriter(fileName, System.Text.Encoding.Unicode))
                {
                    snapshot.Save(writer);
                }

				// вставляем новый снапшот в кеш
                AddToCache(reportId, dateTime, report.ExpirationPeriod);
			}
		}

		/// <summary>
		/// Возвращает даты снапшотов отчета, попадающие в интервал между fromDate и toDate
		/// </summary>
		/// <param name="reportId">идентификатор отчета</param>
		/// <param name="fromDate">начало интервала</param>
		/// <param name="toDate">конец интервала</param>
		/// <returns>даты снапшотов</returns>
		public DateTime[] GetDataSnapshotHistory(string reportId, DateTime fromDate, DateTime toDate)
		{
			lock (m_sync)
			{
				// The list is the cached list itself, sorted newest first.
				List<DateTime> historyList = GetSnapshotDates(reportId);

				if (historyList.Count == 0)
					return historyList.ToArray();

				// если не были заданы ограничения
				if (fromDate == DateTime.MinValue && toDate == DateTime.MaxValue)
				{
					return historyList.ToArray();
				}
				
				List<DateTime> history = new List<DateTime>(historyList.Count);
				// берем только снапшоты попадающие в интервал по времени
				foreach (DateTime date in historyList)
				{
					if (date >= fromDate && date <= toDate)
					{
						history.Add(date);
					}
				}

				return history.ToArray();
			}
		}

		/// <summary>
		/// Возвращает снапшот набора данных отчета
		/// </summary>
		/// <param name="reportId">идентификатор отчета</param>
		/// <param name="snapshotDate">дата снапшота, если не задана то выдается последний снапшот</param>
		/// <returns>снапшот отчета</returns>
		public ReportDataSnapshot GetDataSnapshot(string reportId, DateTime snapshotDate)
		{
			lock (m_sync)
			{
				List<System.DateTime> historyList = GetSnapshotDates(reportId);

				int iter;
				// The list is in descending order. If the date is not found, iter points at the
				// next older snapshot. Example: for [10:05, 10:03, 10:01], asking for 10:04 gives
				// index 1 (10:03). DateTime.MaxValue gives index 0, the newest. A date older than
				// all of them gives Count, which returns null.
				ReportSnapshotAccessOnFileSystem.BinarySearch(historyList, snapshotDate, out iter);

				if (iter >= historyList.Count || iter < 0)
					return null;

				return ReadSnaphot(GetFileName(reportId, historyList[iter]), historyList[iter]);
			}
		}

		public ReportDataSnapshot GetDataSnapshot(string reportId, int historyIndex)
		{
			lock (m_sync)
			{
				List<System.DateTime> historyList = GetSnapshotDates(reportId);

				// Index 0 is the newest snapshot.
				if (historyList.Count <= historyIndex)
					return null;

				return ReadSnaphot(GetFileName(reportId, historyList[historyIndex]), historyList[historyIndex]);
			}
		}

		/// <summary>
		/// Удаляет снапшоты отчета, попадающие в интервал между fromDate и toDate
		/// </summary>
		/// <param name="reportId">идентификатор отчета</param>
		/// <param name="fromDate">начало интервала</param>
		/// <param name="toDate">конец интервала</param>
		public void ClearDataSnapshotHistory(string reportId, DateTime fromDate, DateTime toDate)
		{
			lock (m_sync)
			{
				List<DateTime> historyListForDelete;

				List<DateTime> historyList = GetSnapshotDates(reportId);

				// если не были заданы ограничения
				if (fromDate == DateTime.MinValue && toDate == DateTime.MaxValue)
				{
					// Copied before Clear because historyList is the cached list and would
					// otherwise empty the delete list too.
					historyListForDelete = new List<DateTime>(historyList);
					historyList.Clear();
				}
				else
				{
					historyListForDelete = new List<DateTime>(historyList.Count);
					// берем только снапшоты попадающие в интервал по времени
					foreach (DateTime date in historyList)
					{
						if (date >= fromDate && date <= toDate)
						{
							historyListForDelete.Add(date);
						}
					}

					// Removal happens after collection, because a List cannot be changed while
					// foreach walks it.
					foreach (DateTime date in historyListForDelete)
						historyList.Remove(date);
				}

				// удаляем файлы
				foreach (DateTime date in historyListForDelete)
				{
					File.Delete(GetFileName(reportId, date));
				}

				// если снапшотов не осталось, то удаляем из кеша
				if (historyList.Count == 0)
				{
					// With no snapshots left, the cache entry is dropped and the whole report
					// folder is deleted recursively, including any files that are not .xml.
					m_cache.Remove(reportId);

					string directory = Path.Combine(QuerySaveFolder(), reportId);

					if (Directory.Exists(directory))
					{
						Directory.Delete(directory, true);
					}
				}
			}
		}

		/// <summary>
		/// Возвращает количество историй
		/// </summary>
		/// <param name="reportId">идентификатор отчета</param>
		/// <returns>количество снапшотов</returns>
		public int GetDataSnaphotsCount(string reportId)
		{
			// A null or empty reportId gives 0 without touching the disk or the cache.
			int count = 0;

			if (!string.IsNullOrEmpty(reportId))
			{
				lock (m_sync)
				{
					count = GetSnapshotDates(reportId).Count;
				}
			}

			return count;
		}

		#endregion

		#region IDeserializationCallback Members

		public void OnDeserialization(object sender)
		{
			// Fields marked NonSerialized come back null after deserialization, so the cache and
			// lock are recreated here.
			m_cache = new dictionaryDateListOfDates();
            m_sync = new object();
		}

		#endregion

		#region Служебные методы

		/// <summary>
		/// Вычисляет полный путь к папке с файлами снапшотов
		/// </summary>
		/// <returns></returns>
		private string QuerySaveFolder()
		{
			// A rooted folder is used as is. Otherwise it is taken relative to QueryBaseFolder.
			if (Path.IsPathRooted(m_saveFolder))
			{
				return m_saveFolder;
			}
			else
			{
				string currentDir = QueryBaseFolder();

				return Path.Combine(currentDir, m_saveFolder);
			}
		}

		/// <summary>
		/// Преобразует имя набора данных и дату снапшота в полный путь к файлу снапшота
		/// </summary>
		/// <param name="reportId">идентификатор отчета</param>
		/// <param name="snapshotDate">дата снапшота</param>
		/// <returns>полный путь к файлу снапшота</returns>
		private string GetFileName(string reportId, DateTime snapshotDate)
		{
			string folder = Path.Combine(QuerySaveFolder(), reportId);
			// The invariant culture formats as "MM/dd/yyyy HH:mm:ss". '/' becomes '_' and ':'
			// becomes '-', giving "MM_dd_yyyy HH-mm-ss.xml". This must stay the exact reverse of
			// the parse in GetSnapshotDates.
			string fileName = Path.Combine(folder, snapshotDate.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace('/', '_').Replace(':', '-') + ".xml");

			return fileName;
		}

		/// <summary>
		/// Вычисляет список дат снапшотов набора данных
		/// </summary>
		/// <param name="reportId">имя набора данных</param>
		/// <returns>список дат снапшотов набора данных</returns>
		private List<DateTime> GetSnapshotDates(string reportId)
		{
			List<DateTime> dateTimes;
			// On a cache hit the disk is not read again. Files added by other means are seen only
			// after the entry is removed from the cache.
			if (!m_cache.TryGetValue(reportId, out dateTimes))
			{
				dateTimes = new List<DateTime>(10);
			}
			else
			{
				return dateTimes;
			}

			string folder = Path.Combine(QuerySaveFolder(), reportId);
			if (Directory.Exists(folder))
			{
				string[] files = Directory.GetFiles(folder, "*.xml");

				foreach (string fileName in files)
				{
					// Reverses the GetFileName mapping and reads the name as UTC. An .xml file
					// whose name does not parse throws FormatException.
					DateTime dateTime = DateTime.Parse(Path.GetFileNameWithoutExtension(fileName).Replace('_', '/').Replace('-', ':'), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);
					dateTimes.Add(dateTime);
				}

				// Descending order, newest first. AddToCache and BinarySearch rely on it.
				dateTimes.Sort(delegate(DateTime p1, DateTime p2)
				{
					if (p2 > p1)
					{
						return 1;
					}
					else if (p2 < p1)
					{
						return -1;
					}

					return 0;
				});
			}

			m_cache[reportId] = dateTimes;
			return dateTimes;
		}

		/// <summary>
		/// Добавляет дату снапшота в кеш дат снапшотов, если он туда еще не вошел
		/// </summary>
		/// <param name="reportId">Идентификатор отчета</param>
		/// <param name="snapshotDate">дата снапшота</param>
		/// <param name="expirationPeriod">Интервал сохранения данных</param>
		private void AddToCache(string reportId, DateTime snapshotDate, TimeSpan expirationPeriod)
		{
			// При разборе имени файла вычисленная дата может отчличатся от записанной только точностью разбора количества миллисекунд
			snapshotDate = new DateTime(snapshotDate.Year, snapshotDate.Month, snapshotDate.Day, snapshotDate.Hour, snapshotDate.Minute, snapshotDate.Second, snapshotDate.Kind);

			List<DateTime> dateTimes;

			if (!m_cache.TryGetValue(reportId, out dateTimes))
			{
				dateTimes = new List<DateTime>(10);
				m_cache[reportId] = dateTimes;
			}

			// The new date goes in front because it is taken as the newest. A save in the same
			// second is not added twice.
			if (dateTimes.Count==0 || (dateTimes.Count>0 && dateTimes[0] != snapshotDate))
			{
				dateTimes.Insert(0, snapshotDate);
			}

			// срабатывание механизма удаления просроченных данных
			if (expirationPeriod != TimeSpan.MaxValue && expirationPeriod != TimeSpan.MinValue && expirationPeriod != TimeSpan.Zero)
			{
				// The caller already holds m_sync. Monitor locks can be re-entered by the same
				// thread, so this nested call does not block.
				ClearDataSnapshotHistory(reportId, DateTime.MinValue, DateTime.UtcNow - expirationPeriod);
			}
		}

		/// <summary>
		/// Загружает данные снапшота из XML-файла
		/// </summary>
		/// <param name="fileName">файл, в котором сохранен снапшот</param>
		/// <param name="dateTime">дата снапшота</param>
		/// <returns>Снапшот данных</returns>
		private static ReportDataSnapshot ReadSnaphot(string fileName, DateTime dateTime)
		{
			if (File.Exists(fileName))
			{
				using (XmlTextReader reader = new XmlTextReader(fileName))
				{
					// DTDs are ignored and there is no resolver, so loading never fetches external
					// entities.
					reader.DtdProcessing = DtdProcessing.Ignore;
					reader.XmlResolver = null;
					return ReportDataSnapshot.Load(reader, dateTime);
				}
			}

			return null;
		}

        /// <summary>
        /// Если искомое в списке, возвращает true и индес элемента в out-параметре находит index, если элемент не найден возвращает false, а в индексе вернет index элемента за ним
        /// </summary>
        /// <param name="array">список дат, отсортированный по убыванию</param>
        /// <param name="item">искомая дата</param>
        /// <param name="middle">индекс найденного элемента или элемента за ним</param>
        /// <returns>true, если дата найдена</returns>
        public static bool BinarySearch(IList<System.DateTime> array, System.DateTime item, out int middle)
        {
            // Binary search over a list sorted in descending order. A larger item moves the search
            // left, a smaller one moves it right. At the end, middle is the insertion point.
            int min = 0;
            int i = middle = array.Count;
            middle = i / 2;
            while (i > min)
            {
                int compareTo;
                if ((compareTo = System.DateTime.Compare(item, array[middle])) == 0)
                {
                    return true;
                }
                else if (compareTo > 0)
                {
                    i = middle;
                }
                else
                {
                    min = middle + 1;
                }
                middle = (min + i) / 2;
            }
            return false;
        }
		#endregion
	}
}
