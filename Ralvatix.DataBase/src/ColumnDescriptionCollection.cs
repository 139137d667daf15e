using System.Collections.ObjectModel;
using Ralvatix.Tools.UndoServices;
using Ralvatix.DataBase.Resources;
using CollectionChangeAction = System.ComponentModel.CollectionChangeAction;

namespace Ralvatix.DataBase {

	/// <summary>
	/// The column descriptions of a table, found by index or by name. While the table exists, each
	/// add or remove is carried to it in one undo transaction under the table's UndoPolicy.
	/// </summary>
	public class ColumnDescriptionCollection : Collection<ColumnDescription> {
		private readonly TableDescription m_owner;

		internal ColumnDescriptionCollection(TableDescription owner) {
			m_owner = owner;
		}

		/// <summary>
		/// Null when no column has this name.
		/// </summary>
		public ColumnDescription this[string name] {
			get {
				int index = IndexByName(name);
				return index == -1 ? null : this[index];
			}
		}

		public int IndexByName(string name) {
			for (int i = 0; i < Count; i++)
				if (this[i].Name == name)
					return i;
			return -1;
		}

		protected override void InsertItem(int index, ColumnDescription item) {
			Table table = m_owner.Table;
			using (Transaction transaction = CollectionCommand<ColumnDescription>.CreateTransaction(
				table == null ? UndoPolicy.Disabled : table.UndoPolicy, Strings.ColumnDescriptionAddeed,
				Items, index, item, CollectionChangeAction.Add)) {
				base.InsertItem(index, item);
				if (table != null) table.InsertColumn(item, index);
				if (transaction != null) transaction.Commit();
			}
		}

		protected override void RemoveItem(int index) {
			Table table = m_owner.Table;
			using (Transaction transaction = CollectionCommand<ColumnDescription>.CreateTransaction(
				table == null ? UndoPolicy.Disabled : table.UndoPolicy, Strings.ColumnDescriptionRemoved,
				Items, index, this[index], CollectionChangeAction.Remove)) {
				if (table != null) table.RemoveColumn(index);
				base.RemoveItem(index);
				if (transaction != null) transaction.Commit();
			}
		}
	}
}
