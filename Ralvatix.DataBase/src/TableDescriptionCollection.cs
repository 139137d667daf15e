using System.Collections.ObjectModel;

namespace Ralvatix.DataBase {

	/// <summary>
	/// The table descriptions of a store; the store makes or drops the table of each one.
	/// </summary>
	public class TableDescriptionCollection : Collection<TableDescription> {
		private readonly DataStore m_owner;

		internal TableDescriptionCollection(DataStore owner) {
			m_owner = owner;
		}

		protected override void InsertItem(int index, TableDescription item) {
			base.InsertItem(index, item);
			m_owner.OnTableDescriptionAdded(item);
		}

		protected override void RemoveItem(int index) {
			m_owner.OnTableDescriptionRemoved(this[index]);
			base.RemoveItem(index);
		}
	}
}
