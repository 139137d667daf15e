using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvatix.Tools.CompoundFile;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.DataBase.Resources;

namespace Ralvatix.DataBase {

	/// <summary>
	/// The store: its table descriptions and the live tables made from them. In a compound file the
	/// structure is the "MetaInfo" stream and the rows are one storage per table under "Tables".
	/// </summary>
	public class DataStore : ICustomSerializable {
		/// <summary>
		/// Format version written at the head of the structure; the tables' data is read with it.
		/// </summary>
		public const int CurrentVersion = 1;

		private const string MetaInfoStreamName = "MetaInfo";
		private const string TablesStorageName = "Tables";
		private const string TagDescriptorTableName = "TagDescriptorTable";

		private readonly TableDescriptionCollection m_tableDescriptions;
		private readonly TableCollection m_tables = new TableCollection();
		private int m_version = CurrentVersion;
		private bool m_isDirty = true;

		public DataStore() {
			m_tableDescriptions = new TableDescriptionCollection(this);
		}

		/// <summary>
		/// Registered with ObjectFactory as "DataStore"; reads what Serialize wrote.
		/// </summary>
		internal static object Create(ICustomDeserializer deserializer) {
			var dataStore = new DataStore();
			dataStore.Deserialize(deserializer);
			return dataStore;
		}

		public static DataStore Load(Storage storage) {
			DataStore dataStore;
			using (Stream stream = storage.OpenStream(MetaInfoStreamName, Storage.OpenMode.OpenExisting, Storage.AccessMode.Read))
				dataStore = new CustomSerializer().Deserialize<DataStore>(stream);

			if (storage.IsExist(TablesStorageName))
				using (Storage tablesStorage = storage.OpenStorage(TablesStorageName, Storage.OpenMode.OpenExisting, Storage.AccessMode.Read))
					foreach (Table table in dataStore.m_tables)
						table.LoadData(tablesStorage, dataStore.m_version);

			dataStore.m_isDirty = false;
			return dataStore;
		}

		/// <summary>
		/// Adding a description creates its table here; removing it drops the table.
		/// </summary>
		public TableDescriptionCollection TableDescriptions {
			get { return m_tableDescriptions; }
		}

		public TableCollection Tables {
			get { return m_tables; }
		}

		/// <summary>
		/// True while the store or any table has unsaved changes. Setting false clears the tables'
		/// flags too.
		/// </summary>
		public bool IsDirty {
			get {
				if (m_isDirty) return true;
				foreach (Table table in m_tables)
					if (table.IsDirty) return true;
				return false;
			}
			set {
				m_isDirty = value;
				if (!value)
					foreach (Table table in m_tables)
						table.IsDirty = false;
			}
		}

		/// <summary>
		/// Writes the structure, and lets each table drop streams that no longer belong to it.
		/// </summary>
		public void SaveStructure(Storage storage, bool isForce) {
			if (!isForce && !IsDirty) return;

			using (Stream stream = storage.OpenStream(MetaInfoStreamName, Storage.OpenMode.CreateNew, Storage.AccessMode.Write))
				new CustomSerializer().Serialize(stream, this);

			using (Storage tablesStorage = storage.OpenStorage(TablesStorageName, Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.ReadWrite)) {
				foreach (Table table in m_tables)
					table.SaveStructure(tablesStorage, isForce);
				tablesStorage.Commit();
			}
			storage.Commit();
		}

		/// <summary>
		/// Writes the rows of every changed table; the dirty flags stay until IsDirty is cleared.
		/// </summary>
		public void SaveData(Storage storage) {
			using (Storage tablesStorage = storage.OpenStorage(TablesStorageName, Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.ReadWrite)) {
				foreach (Table table in m_tables)
					using (new Lock(table.Synchronizer))
						table.SaveData(tablesStorage);
				tablesStorage.Commit();
			}
			storage.Commit();
		}

		/// <summary>
		/// Imports the tag rows of the given objects from a store saved from this one (the project's RTDB file).
		/// A tag whose descriptor row has the same record id, name, type and object in both stores gets the rows of
		/// its tag table from the source (Table.MergeData: missing rows are added, existing ones overwritten only
		/// when forceOverwrite is set); tags changed, moved to another object or missing in the source are skipped.
		/// </summary>
		public void ImportTagData(DataStore source, IEnumerable<Guid> objectIds, bool forceOverwrite) {
			Constraints.ParameterNotNull(source, "source");
			Constraints.ParameterNotNull(objectIds, "objectIds");
			Table tags = m_tables[TagDescriptorTableName];
			Table sourceTags = source.Tables[TagDescriptorTableName];
			if (tags == null || sourceTags == null)
				return;

			foreach (Guid objectId in objectIds) {
				long[] rowIds = tags.GetTagDescriptorTableRowIds(objectId, null);
				IEnumerable<long> skipped = tags.GetChangedTagDescriptorRowIds(sourceTags, rowIds)
					.Concat(tags.GetNonExistentTagDescriptorRowIds(sourceTags, rowIds))
					.Concat(tags.GetMovedToAnotherNodeTagDescriptorRowIds(sourceTags, rowIds));
				foreach (long rowId in rowIds.Except(skipped.ToArray())) {
					// Column 3 of a tag descriptor row is the tag type; its tag table is named after it.
					string tagTableName = tags.GetCellGuid(rowId, 3).ToString();
					Table tagTable = m_tables[tagTableName];
					Table sourceTagTable = source.Tables[tagTableName];
					if (tagTable != null && sourceTagTable != null)
						tagTable.MergeData(sourceTagTable, rowId, rowId, forceOverwrite);
				}
			}
		}

		internal void OnTableDescriptionAdded(TableDescription tableDescription) {
			var table = new Table(tableDescription, UndoPolicy.Disabled);
			tableDescription.Table = table;
			m_tables.Add(table);
			m_isDirty = true;
		}

		internal void OnTableDescriptionRemoved(TableDescription tableDescription) {
			m_tables.Remove(tableDescription.Table);
			tableDescription.Table = null;
			m_isDirty = true;
		}

		public void Serialize(ICustomSerializer serializer) {
			serializer.Write(CurrentVersion);
			serializer.Write(m_tableDescriptions.Count);
			foreach (TableDescription tableDescription in m_tableDescriptions)
				tableDescription.Serialize(serializer);
		}

		public void Deserialize(ICustomDeserializer deserializer) {
			m_version = deserializer.ReadInt32();
			if (m_version > CurrentVersion)
				throw new DataBaseException(string.Format(Strings.InvalidStorageVersion, m_version));

			int count = deserializer.ReadInt32();
			for (int i = 0; i < count; i++) {
				var tableDescription = new TableDescription();
				tableDescription.Deserialize(deserializer);
				m_tableDescriptions.Add(tableDescription);
			}
		}
	}
}
