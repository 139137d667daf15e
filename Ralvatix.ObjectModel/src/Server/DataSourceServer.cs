/*
 * Serves data-source requests over .NET Remoting from one shared table of live data sources, keyed
 * by project item, tree, tree node, presentation name and data-source id. QueryTable and
 * UpdateTable go through GetEntry, which finds or creates a reference-counted entry under m_sync
 * and adds a reference for the caller; the caller releases it in a finally block. The table holds
 * one reference of its own per entry. Every 30 seconds a timer drops entries that are idle or
 * already disposed and releases that reference, so a data source is disposed once its last caller
 * has also released it. Descriptor, parameter and schema lookups skip the table and read the
 * project structure directly.
 */
namespace Ralvatix.ObjectModel.Server
{
	#region Using directives

	using System;
	using System.Data;
	using System.Timers;
	using System.Linq;
	using System.Collections.Generic;
	using System.Runtime.Remoting.Lifetime;

	using Ralvatix.Tools.Utilities;
	using Ralvatix.Tools.Parameters;
	using Ralvatix.Tools.DataSources;
	using Ralvatix.Tools.HostFramework;

	#endregion //Using directives

	/// <summary>
	/// Deriving from MarshalByRefObject lets clients in other application domains call this through
	/// a remoting proxy, while the entry table stays in the server process.
	/// </summary>
	internal sealed class DataSourceServer: MarshalByRefObject
	{
		/// <summary>
		/// Структура ключа идентификации
		/// </summary>
		private struct DataSourceId
		{
			/// <summary>
			/// The presentation name is the only reference-type field, and GetHashCode and == call
			/// its methods directly, so a key relies on it being set.
			/// </summary>
			public DataSourceId(Guid projectItemId, Guid treeId, Guid treeNodeId, string presentationName, Guid dataSourceId)
			{
				Constraints.ParameterNotNullOrEmpty(presentationName, "presentationName");

				m_projectItemId = projectItemId;
				m_treeId = treeId;
				m_treeNodeId = treeNodeId;
				m_presentationName = presentationName;
				m_dataSourceId = dataSourceId;
			}
			private Guid m_projectItemId;
			private readonly Guid m_treeId;
			private readonly Guid m_treeNodeId;
			private readonly string m_presentationName;
			private readonly Guid m_dataSourceId;

			/// <summary>
			/// Combines all five field hashes with XOR; == compares the same five fields, so keys
			/// that are equal always hash alike, as Dictionary requires.
			/// </summary>
			public override int GetHashCode()
			{
				return
					m_projectItemId.GetHashCode() ^ m_treeId.GetHashCode() ^
					m_treeNodeId.GetHashCode() ^ m_presentationName.GetHashCode() ^
					m_dataSourceId.GetHashCode();
			}
			public override bool Equals(object obj)
			{
				// Only a boxed DataSourceId can be equal; any other object, and null, gives false.
				return obj is DataSourceId && this == (DataSourceId)obj;
			}

			public static bool operator ==(DataSourceId left, DataSourceId right)
			{
				// All five fields must match, and the presentation name is compared with
				// string.Equals, which is ordinal and case-sensitive.
				if (left.m_projectItemId.Equals(right.m_projectItemId))
					if (left.m_treeId.Equals(right.m_treeId))
						if (left.m_treeNodeId.Equals(right.m_treeNodeId) && left.m_presentationName.Equals(right.m_presentationName))
							return left.m_dataSourceId.Equals(right.m_dataSourceId);

				return false;
			}
			public static bool operator !=(DataSourceId left, DataSourceId right)
			{
				return !(left == right);
			}
		}
		/// <summary>
		/// Запись в хранилище источников данных.
		/// Счетчик ссылок запись уничтожается по достижении счетчиком значения ноль.
		/// </summary>
		private sealed class DataSourceEntry: IDataSource, IDisposable
		{
			/// <summary>
			/// Resolves the tagged object, then its presentation by name, then the descriptor by
			/// id, and creates the data source with the presentation's runtime provider. GetEntry
			/// calls this under m_sync, so creating an entry for a key is serialised with lookups.
			/// </summary>
			public DataSourceEntry(Guid projectItemId, Guid treeId, Guid treeNodeId, string presentationName, Guid dataSourceId)
			{
				Constraints.CheckNotNullOrEmpty(presentationName, "presentationName");

				var taggedObject = ProjectStructure.GetTaggedObject(projectItemId, treeId, treeNodeId);
				var presentation = taggedObject.Presentations[presentationName];

				m_dataSource = presentation.DataSourceDescriptors[dataSourceId].CreateDataSource(presentation.GetRuntimeProvider());
				m_lastAccessTime = DateTime.UtcNow;
			}

			/// <summary>
			/// Dispose sets this to null; volatile makes other threads see that at once, so
			/// IsActive turns false, GetEntry replaces the entry and CheckDataSources drops it.
			/// </summary>
			private volatile IDataSource m_dataSource;
			
			public DateTime LastAccessTime
			{
				get
				{
					lock (this)
						return m_lastAccessTime;
				}
			}
			/// <summary>
			/// Guarded by lock(this); set at creation and by every query or update, and read by
			/// CheckDataSources to measure idle time.
			/// </summary>
			private DateTime m_lastAccessTime;
			/// <summary>
			/// Counter for tracking object usage:
			/// zero - no usage, one and more - some clients is using object.
			/// </summary>
			private int m_referenceCounter = 1; //В любом случае - хотя бы одно обращение есть, т.к. объект создается только для обращения

			public bool IsActive { get { return m_dataSource != null; } }

			public void AddReference()
			{
				System.Threading.Interlocked.Increment(ref m_referenceCounter);
			}
			/// <summary>
			/// Decrease counter and destroy object if after decreasing counter is equal zero</summary>
			public void Release()
			{
				// The result of the atomic decrement decides, so only one Release call can see
				// zero and dispose the entry.
				if (System.Threading.Interlocked.Decrement(ref m_referenceCounter) == 0)
					Dispose();
			}
			/// <summary>
			/// Works on a snapshot so the null check and the Dispose call use the same reference; a
			/// second call finds null and does nothing.
			/// </summary>
			public void Dispose()
			{
				var dataSource = m_dataSource;
				if (dataSource != null)
					((IDisposable)dataSource).Dispose();

				m_dataSource = null;
			}

			#region IDataSource Members

			public Guid Id { get { return m_dataSource.Id; } }
			public string Name { get { return m_dataSource.Name; } }

			public DataTable QueryTable()
			{
				return QueryTable(null);
			}
			public DataTable QueryTable(ParameterValuesCollection parametersCollection)
			{
				// The host language is applied before the source is touched, so culture-dependent
				// work on the calling thread follows the host setting.
				HostConfiguration.Instance.ApplyLanguageToThread();

				// Refreshing the access time keeps CheckDataSources from treating an entry in use
				// as idle.
				lock (this)
					m_lastAccessTime = DateTime.UtcNow;

				// Reads a snapshot because Dispose may null the field concurrently; a disposed
				// entry returns null rather than querying.
				var dataSource = m_dataSource;
				return dataSource == null ? null : dataSource.QueryTable(parametersCollection);
			}
			public void UpdateTable(DataTable table)
			{
				UpdateTable(table, null);
			}
			public DataTable QuerySource()
			{
				HostConfiguration.Instance.ApplyLanguageToThread();

				lock (this)
					m_lastAccessTime = DateTime.UtcNow;

				var dataSource = m_dataSource;
				return dataSource == null ? null : dataSource.QuerySource();
			}
			public void UpdateTable(DataTable table, ParameterValuesCollection parametersCollection)
			{
				HostConfiguration.Instance.ApplyLanguageToThread();

				lock (this)
					m_lastAccessTime = DateTime.UtcNow;

				var dataSource = m_dataSource;
				if (dataSource != null)
					dataSource.UpdateTable(table, parametersCollection);
			}
			public DataTable QuerySchema(bool fullRefresh)
			{
				HostConfiguration.Instance.ApplyLanguageToThread();

				lock (this)
					m_lastAccessTime = DateTime.UtcNow;

				var dataSource = m_dataSource;
				return dataSource == null ? null : dataSource.QuerySchema(fullRefresh);
			}

			#endregion
		}

		/// <summary>
		/// Guarded by m_sync; each entry stored here owns one count of its reference counter.
		/// </summary>
		private readonly Dictionary<DataSourceId, DataSourceEntry> m_dataSources = new Dictionary<DataSourceId, DataSourceEntry>();
		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread, so cleanup runs concurrently
		/// with requests.
		/// </summary>
		private readonly Timer m_leasingTimer = new Timer();

		public DataSourceServer()
		{
			// 30000 ms matches the 30-second idle limit in CheckDataSources, so an entry is
			// removed between about 30 and 60 seconds after its last access, depending on where
			// the tick falls.
			m_leasingTimer.Interval = 30000; //30c - длина интервала проверки очистки запасов - через какое время автоматически вызывается очистка запасов
			m_leasingTimer.Elapsed += OnLeasingTimer;
			m_leasingTimer.Start();
		}

		public override object InitializeLifetimeService()
		{
			// A null lease means the remoting infrastructure never expires this object, however
			// long clients stay idle.
			return null;	// бессрочно
		}

		/// <summary>
		/// The finally releases the reference GetEntry added, even when the query throws; if
		/// GetEntry itself throws, no reference was added and none is released.
		/// </summary>
		public DataTable QueryTable(Guid projectItemId, Guid treeId, Guid treeNodeId, string presentationName, Guid dataSourceId, ParameterValue[] parameters)
		{
			HostConfiguration.Instance.ApplyLanguageToThread();

			DataSourceEntry dataSourceEntry = null;
			try
			{
				dataSourceEntry = GetEntry(projectItemId, treeId, treeNodeId, presentationName, dataSourceId);

				var retVal = dataSourceEntry.QueryTable(new ParameterValuesCollection(parameters));
				if (retVal == null)
					return retVal;

				// Binary remoting format makes the DataTable serialise in binary form when it is
				// returned across the remoting boundary.
				retVal.RemotingFormat = SerializationFormat.Binary;
				return retVal;
			}
			finally
			{
				if (dataSourceEntry != null)
					dataSourceEntry.Release();
			}
		}

		/// <summary>
		/// Follows the same acquire, use and release pattern as QueryTable.
		/// </summary>
		public void UpdateTable(Guid projectItemId, Guid treeId, Guid treeNodeId, string presentationName, Guid dataSourceId, DataTable table, ParameterValue[] parameters)
		{
			HostConfiguration.Instance.ApplyLanguageToThread();

			DataSourceEntry dataSourceEntry = null;
			try
			{
				dataSourceEntry = GetEntry(projectItemId, treeId, treeNodeId, presentationName, dataSourceId);

				dataSourceEntry.UpdateTable(table, new ParameterValuesCollection(parameters));
			}
			finally
			{
				if (dataSourceEntry != null)
					dataSourceEntry.Release();
			}
		}

		/// <summary>
		/// Reads the presentation's descriptors straight from the project structure, without the
		/// entry table, copies them into a List and returns what Clone gives for each.
		/// </summary>
		public DataSourceDescriptor[] GetDataSourcesDescriptors(Guid projectItemId, Guid treeId, Guid treeNodeId, string presentationName)
		{
			HostConfiguration.Instance.ApplyLanguageToThread();

			var taggedObject = ProjectStructure.GetTaggedObject(projectItemId, treeId, treeNodeId);
			return
				(from dsd in
					new List<DataSourceDescriptor>(taggedObject.Presentations[presentationName].DataSourceDescriptors)
				select
					(DataSourceDescriptor)dsd.Clone()).ToArray();
		}

		public IParameterDescriptor[] GetParameters(Guid projectItemId, Guid treeId, Guid treeNodeId, string presentationName)
		{
			HostConfiguration.Instance.ApplyLanguageToThread();

			var taggedObject = ProjectStructure.GetTaggedObject(projectItemId, treeId, treeNodeId);
			return
				(from pd in
					new List<IParameterDescriptor>(taggedObject.Presentations[presentationName].ParameterDescriptors)
				select
					(IParameterDescriptor)pd.Clone()).ToArray();
		}

		/// <summary>
		/// Returns an entry carrying one extra reference that the caller must Release. An entry
		/// whose data source was already disposed is dropped and a new one created in its place, so
		/// callers never get a dead entry from the table.
		/// </summary>
		private DataSourceEntry GetEntry(Guid projectItemId, Guid treeId, Guid treeNodeId, string presentationName, Guid dataSourceId)
		{
			DataSourceEntry dataSourceEntry;
			lock (m_sync)
			{
				var id = new DataSourceId(projectItemId, treeId, treeNodeId, presentationName, dataSourceId);
				if (!m_dataSources.TryGetValue(id, out dataSourceEntry))	// нету записи - создаем
					dataSourceEntry = new DataSourceEntry(projectItemId, treeId, treeNodeId, presentationName, dataSourceId);
				else
					//#18429 Была запись, но запись неактивная ...неактивно, когда уже вызван Dispose записи
					if (!dataSourceEntry.IsActive)
					{
						m_dataSources.Remove(id);	// забываем запись - уже удалена
						dataSourceEntry = new DataSourceEntry(projectItemId, treeId, treeNodeId, presentationName, dataSourceId);	// вместо нее вводим новую запись
					}
				// For a found active entry this reassigns the same value; for a new entry it
				// stores it.
				m_dataSources[id] = dataSourceEntry;

				// увеличиваем число ссылок на запись - для возможных обращений всетаки существующих
				dataSourceEntry.AddReference();
			}
			return dataSourceEntry;
		}

		private readonly object m_sync = new object();

		/// <summary>
		/// Runs on a timer thread, so it applies the host language itself before cleaning up.
		/// </summary>
		private void OnLeasingTimer(object sender, EventArgs e)
		{
			HostConfiguration.Instance.ApplyLanguageToThread();

			CheckDataSources();
		}

		/// <summary>
		/// The method is designed to clean the storage source data. Is
		/// 
		/// - Retrieves a list of views entries that are not used by clients (LastAccessTime - DateTime.UtcNow &gt; 30c)
		/// - Removes identified issues from storage
		/// - Notify identified representation of items of the need to clean 
		/// </summary>
		private void CheckDataSources()
		{
			var toRemove = new List<KeyValuePair<DataSourceId, DataSourceEntry>>(m_dataSources.Count);
			// Selection and removal happen under m_sync, so GetEntry cannot hand out an entry
			// between being chosen and being removed.
			lock (m_sync)
			{
				//При неудачном закрытии проекта, представления не всегда вызывают ReleaseDataSource, и записи вечно висят в памяти
				toRemove.AddRange(from pair in m_dataSources
							  where (DateTime.UtcNow - pair.Value.LastAccessTime).TotalSeconds > 30 || !pair.Value.IsActive
							  select pair);

				foreach (var pair in toRemove)
					m_dataSources.Remove(pair.Key);
			}

			// The table's reference is released outside the lock so disposing data sources does
			// not block GetEntry. An entry that a request still holds is disposed by that
			// request's own Release.
			foreach (var pair in toRemove)
				pair.Value.Release();
		}

		/// <summary>
		/// Finds the descriptor by name, not by id, and asks it for the schema directly, without
		/// going through the entry table.
		/// </summary>
		public DataTable QueryShema(Guid projectItemId, Guid treeId, Guid treeNodeId, string presentationName, string dataSourceName, bool refresh)
		{
			HostConfiguration.Instance.ApplyLanguageToThread();

			var taggedObject = ProjectStructure.GetTaggedObject(projectItemId, treeId, treeNodeId);

			return
				((DataSourceDescriptor)taggedObject.Presentations[presentationName].DataSourceDescriptors[dataSourceName]).QuerySchema(refresh);
		}
	}
}
