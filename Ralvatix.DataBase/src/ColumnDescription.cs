using System;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.DataBase {

	/// <summary>
	/// Describes one column of a table: its id, name, data type and whether it keeps a value
	/// index. The table's Column reads its name and type from here.
	/// </summary>
	public class ColumnDescription : ICustomSerializable {
		private Guid m_id;
		private string m_name;
		private DataType m_dataType;
		private bool m_isCreateIndex;
		private bool m_isUnique;

		internal ColumnDescription() {
		}

		public ColumnDescription(string name, DataType dataType)
			: this(name, dataType, false) {
		}

		public ColumnDescription(string name, DataType dataType, bool isCreateIndex)
			: this(name, dataType, isCreateIndex, false) {
		}

		public ColumnDescription(string name, DataType dataType, bool isCreateIndex, bool isUnique) {
			Constraints.CheckNotNullOrEmpty(name, "name");
			Constraints.CheckNotNull(dataType, "dataType");

			m_id = Guid.NewGuid();
			m_name = name;
			m_dataType = dataType;
			m_isCreateIndex = isCreateIndex;
			m_isUnique = isUnique;
		}

		public Guid Id {
			get { return m_id; }
		}

		/// <summary>
		/// A rename keeps the column's data and position.
		/// </summary>
		public string Name {
			get { return m_name; }
			set {
				Constraints.CheckNotNullOrEmpty(value, "value");
				m_name = value;
			}
		}

		public DataType DataType {
			get { return m_dataType; }
		}

		public bool IsCreateIndex {
			get { return m_isCreateIndex; }
		}

		public bool IsUnique {
			get { return m_isUnique; }
		}

		public Column CreateColumn(Table table) {
			return m_dataType.CreateColumn(this, table);
		}

		public void Serialize(ICustomSerializer serializer) {
			serializer.Write(m_id.ToByteArray());
			serializer.Write(m_name);
			serializer.Write(m_dataType);
			serializer.Write(m_isCreateIndex);
			serializer.Write(m_isUnique);
		}

		public void Deserialize(ICustomDeserializer deserializer) {
			m_id = new Guid(deserializer.ReadBytes());
			m_name = deserializer.ReadString();
			m_dataType = deserializer.ReadObject<DataType>();
			m_isCreateIndex = deserializer.ReadBoolean();
			m_isUnique = deserializer.ReadBoolean();
		}
	}
}
