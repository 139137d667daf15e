using System;
using System.IO;
using System.Text;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.DataBase {

	/// <summary>
	/// Base class of a table column.
	/// </summary>
	public abstract class Column {
		private readonly Table  m_table;
		private readonly ColumnDescription m_owner;
        /// <summary>
        /// Starts true, so a column that was never loaded counts as changed; only LoadData clears
        /// it.
        /// </summary>
        private bool m_isDirty = true;

		/// <summary>
		/// Public constructor
		/// </summary>
        public Column(Table table, ColumnDescription description) {
            Constraints.CheckNotNull(table, "table");
            Constraints.CheckNotNull(description, "description");

            m_table = table;
			m_owner = description;
		}

		#region Properties

		/// <summary>
		/// Table in which the column is 
		/// </summary>
		public Table Table {
			get {return m_table;}
		}

        /// <summary>
        /// Returns undo policy
        /// </summary>
        public UndoPolicy UndoPolicy {
            get {
                // The constructor rejects a null table, so this branch is reached only if that
                // check does not throw.
                if (Table == null) {
                    return UndoPolicy.Disabled;
                }
                return Table.UndoPolicy;
            }
        }
        
		/// <summary>
		/// Returns the column Id
		/// </summary>
		public Guid Id {
			get { return m_owner.Id; }
		}

		/// <summary>
		/// Returns the Column Name
		/// </summary>
		public string Name {
			get { return m_owner.Name; }
		}

		/// <summary>
		/// Returns ColumnDescription 
		/// </summary>
		public ColumnDescription	Owner {
			get { return m_owner; }
		}

		/// <summary>
		/// Returns the column's DataType
		/// </summary>
		public DataType DataType {
			get { return m_owner.DataType; }
		}

		/// <summary>
		/// Determines whether column data was changed after load.
		/// </summary>
        public bool IsDirty {
            get {return m_isDirty;} 
            set {m_isDirty = value;}
        }

		#endregion Properties

		#region Public methods
        public void LoadData(Stream columnStream, int version) {
            // Cell strings are read as UTF-16, and SaveData writes with the same encoding;
            // changing one alone corrupts round-trips.
            BinaryReader readerItem = new BinaryReader(columnStream, Encoding.Unicode);

            LoadDataImpl(readerItem, version);

            // Cleared only after LoadDataImpl returns, so a failed load leaves the column dirty.
            m_isDirty = false;
        }

        public void SaveData(Stream columnStream) {
            // Not flushed or disposed here; the caller owns the stream and any flushing.
            BinaryWriter writerItem = new BinaryWriter(columnStream, Encoding.Unicode);
            SaveDataImpl(writerItem);
        }

        /// <summary>
        /// Shallow copy: the clone shares the table, description and any reference-type cell
        /// storage, and deleteStates is ignored unless a subclass overrides this.
        /// </summary>
        public virtual Column CloneChanges(System.Collections.Generic.List<bool> deleteStates) {
            return (Column)this.MemberwiseClone();
        }
		#endregion Public methods

		#region Abstract methods

		/// <summary>
		/// Sets a cell value in a column
		/// </summary>
		/// <param name="index">index in the column</param>
		/// <param name="value">Value to assign</param>
		public abstract bool Set(int index, bool value);

		/// <summary>
		/// Returns a cell value from a column
		/// </summary>
		public abstract bool GetBoolean(int index);

		/// <summary>
		/// Sets a cell value in a DateTimeColumn
		/// </summary>
		public abstract bool Set(int index, DateTime value);

		/// <summary>
		/// Returns a cell value from a DateTimeColumn
		/// </summary>
		public abstract DateTime GetDateTime(int index);

		/// <summary>
		/// Sets a cell value in a DecimalColumn
		/// </summary>
		public abstract bool Set(int index, Decimal value);

		/// <summary>
		/// Returns a cell value from a DecimalColumn
		/// </summary>
		public abstract decimal GetDecimal(int index);

		/// <summary>
		/// Sets a cell value in a DoubleColumn
		/// </summary>
		public abstract bool Set(int index, double value);

		/// <summary>
		/// Returns a cell value from a DoubleColumn
		/// </summary>
		public abstract double GetDouble(int index);

		/// <summary>
		/// Sets a cell value in a GuidColumn
		/// </summary>
		public abstract bool Set(int index,Guid value);

		/// <summary>
		/// Returns a cell value from a GuidColumn
		/// </summary>
		public abstract Guid GetGuid(int index);

		/// <summary>
		/// Sets a cell value in a Int32Column
		/// </summary>
		public abstract bool Set(int index, Int32 value);

		/// <summary>
		/// Returns a cell value from a Int32Column
		/// </summary>
		public abstract Int32 GetInt32(int index);

		/// <summary>
		/// Sets a cell value in a Int64Column
		/// </summary>
		public abstract bool Set(int index, Int64 value);

		/// <summary>
		/// Returns a cell value from a Int64Column
		/// </summary>
		public abstract Int64 GetInt64(int index);

		/// <summary>
		/// Sets a cell value in a StringColumn
		/// </summary>
		public abstract bool Set(int index, String value);

		/// <summary>
		/// Returns a cell value from a StringColumn
		/// </summary>
		public abstract String GetString(int index);

		/// <summary>
		/// Sets a cell value in a ObjectColumn
		/// </summary>
		public abstract bool Set(int index, Object value);

		/// <summary>
		/// Returns a cell value from a ObjectColumn
		/// </summary>
		public abstract Object GetObject(int index);

		/// <summary>
		/// Change a number of cells in the Column
		/// </summary>
		/// <param name="value"></param>
		public abstract void ChangeRows(int value);

		/// <summary>
		/// Add a cell in the column
		/// </summary>
		public abstract void AddCell();

        /// <summary>
        /// Import data from given column to this column
        /// </summary>
        /// <param name="sourceColumn"></param>
        public abstract void ImportData(Column sourceColumn);


        /// <summary>
        /// Load all cell items from the stream.
        /// </summary>
        /// <param name="writer">Stream</param>
        protected abstract void LoadDataImpl(BinaryReader writer, int version);

        /// <summary>
        /// Save all cell items to the stream.
        /// </summary>
        /// <param name="writer">Stream</param>
        protected abstract void SaveDataImpl(BinaryWriter writer);
		#endregion Abstract methods
	}
}
