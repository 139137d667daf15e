using System.Collections;
using System.Collections.Generic;

namespace Ralvatix.DataBase {

	/// <summary>
	/// The live tables of a store, found by name.
	/// </summary>
	public class TableCollection : IEnumerable<Table> {
		private readonly List<Table> m_tables = new List<Table>();

		/// <summary>
		/// Null when the store has no table of this name.
		/// </summary>
		public Table this[string name] {
			get {
				foreach (Table table in m_tables)
					if (table.Name == name) return table;
				return null;
			}
		}

		public int Count {
			get { return m_tables.Count; }
		}

		internal void Add(Table table) {
			m_tables.Add(table);
		}

		internal void Remove(Table table) {
			m_tables.Remove(table);
		}

		public IEnumerator<Table> GetEnumerator() {
			return m_tables.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
