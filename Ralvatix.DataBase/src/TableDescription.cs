using System;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Ralvatix.DataBase.DataTypes;

namespace Ralvatix.DataBase {

	/// <summary>
	/// Describes one table: its id, name and columns. The first column is always the record-id
	/// column that Table.AddRow fills, so user columns start at index 1. Once the description is in
	/// a DataStore, adding or removing a column description changes the live table too.
	/// </summary>
	public class TableDescription : ICustomSerializable, IStorageId {
		public const string RecordIdColumnName = "RecordId";

		private Guid m_id;
		private string m_name;
		private readonly ColumnDescriptionCollection m_columnDescriptions;
		private readonly ISynchronizer m_synchronizer = new MultyThreadSynchronizer();

		internal TableDescription() {
			m_columnDescriptions = new ColumnDescriptionCollection(this);
		}

		public TableDescription(string name)
			: this() {
			Constraints.CheckNotNullOrEmpty(name, "name");

			m_id = Guid.NewGuid();
			m_name = name;
			m_columnDescriptions.Add(new ColumnDescription(RecordIdColumnName, new DataTypeInt64()));
		}

		public Guid Id {
			get { return m_id; }
		}

		public Guid StorageId {
			get { return m_id; }
		}

		public string Name {
			get { return m_name; }
		}

		public ColumnDescriptionCollection ColumnDescriptions {
			get { return m_columnDescriptions; }
		}

		public ISynchronizer Synchronizer {
			get { return m_synchronizer; }
		}

		/// <summary>
		/// The live table, set when the description is added to a DataStore.
		/// </summary>
		internal Table Table { get; set; }

		public void Serialize(ICustomSerializer serializer) {
			serializer.Write(m_id.ToByteArray());
			serializer.Write(m_name);
			serializer.Write(m_columnDescriptions.Count);
			foreach (ColumnDescription columnDescription in m_columnDescriptions)
				columnDescription.Serialize(serializer);
		}

		public void Deserialize(ICustomDeserializer deserializer) {
			m_id = new Guid(deserializer.ReadBytes());
			m_name = deserializer.ReadString();
			int count = deserializer.ReadInt32();
			for (int i = 0; i < count; i++) {
				var columnDescription = new ColumnDescription();
				columnDescription.Deserialize(deserializer);
				m_columnDescriptions.Add(columnDescription);
			}
		}
	}
}
