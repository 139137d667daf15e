using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
	#region BindingForPenCollection

	/// <summary>
	///   BindingForPenCollection represents the collection of bindings associated to pens in a cluster.
	/// </summary>
	[Serializable]
	public sealed class BindingForPenCollection : OwnedCollection<BindingForPen, SingleThreadSynchronizer, BindingGroup>, IDirtyState
	{
		/// <summary>
		/// Set by every collection change and by SetItem; IsDirty also reports dirty when any
		/// contained binding is dirty.
		/// </summary>
		private bool _isDirty;

		#region Constructors

		public BindingForPenCollection(BindingGroup owner, IList<BindingForPen> items) : base(owner, items)
		{
		}

		public BindingForPenCollection(BindingGroup owner, IList<BindingForPen> items, SingleThreadSynchronizer synchronizerType)
			: base(owner, items, synchronizerType)
		{
		}

		#endregion

		#region CollectionChanged

		/// <summary>
		///   Occurs when collection changed.
		/// </summary>
		[Browsable(false)]
		[field: NonSerialized]
		public event CollectionChangeEventHandler CollectionChanged;

		#endregion

		#region Collection<BindingForPen, SingleThreadSynchronizer> Members

		/// <summary>
		///   Insert a new item in the collection at position as defined by the index parameter.
		/// </summary>
		/// <param name="index">The position where to insert the new item.</param>
		/// <param name="item">The new item.</param>
		protected override void InsertItem(int index, BindingForPen item)
		{
			Constraints.ParameterNotNull(item, "item");

			// An index of -1 means append at the end.
			if (index == -1) {
				index = Count;
			}

			// Give a valid name
			IList<string> bindingForPenNames = GetBindingForPenNames();
			string name = item.Name;
			// A duplicate name is replaced by a unique one before the undo command captures the
			// item, so undo and redo see the renamed item.
			if (bindingForPenNames.Contains(name)) {
				item.Name = ArrayUtilities.CreateUniqueName(bindingForPenNames, name);
			}

			using (Transaction t =
				CollectionCommand<BindingForPen>.CreateTransaction(UndoPolicy.Current, Strings.BindingForPen_Add, this,
				                                                   index, item, CollectionChangeAction.Add)) {
				// The owner is set inside the transaction, before the base insert, so handlers of
				// CollectionChanged already see the item owned.
				item.Owner = Owner;

				base.InsertItem(index, item);

				NotifyCollectionChanged(CollectionChangeAction.Add, item);

				// The transaction can be null when undo recording is off under the current policy;
				// then there is nothing to commit.
				if (t != null) {
					t.Commit();
				}
			}
		}

		/// <summary>
		///   Clear the collection.
		/// </summary>
		protected override void ClearItems()
		{
			using (TransactionSequence t = TransactionSequence.Create(UndoPolicy.Current, Strings.BindingForPen_Clear)) {
				// Items are removed one by one through RemoveAt so each removal records its own
				// undo command within one sequence and raises its own Remove event.
				while (Count > 0) {
					RemoveAt(0);
				}

				if (t != null) {
					t.Commit();
				}
			}

			// By this point the list is already empty.
			base.ClearItems();
		}

		#endregion

		#region Multiple items

		public void InsertItemsAt(int index, IEnumerable<BindingForPen> items)
		{
			List<BindingForPen> list = new List<BindingForPen>(items);
			// Inserting each item at the same index in reverse order leaves them in their original
			// order, e.g. A,B,C at index 2 ends as A,B,C starting at 2.
			list.Reverse();
			foreach (BindingForPen item in list) {
				// Uses the base insert directly, so no renaming of duplicates, no undo record and
				// no per-item event; one Add event with a null element follows.
				base.InsertItem(index, item);
				item.Owner = Owner;
			}
			NotifyCollectionChanged(CollectionChangeAction.Add, null);
		}

		public void DeleteItemsAt(IEnumerable<BindingForPen> items)
		{
			foreach (BindingForPen item in items) {
				// Goes through RemoveItem, so each deletion is recorded for undo and raises its
				// own Remove event.
				RemoveItem(IndexOf(item));
			}
		}

		#endregion

		#region RemoveAt

		/// <summary>
		///   Remove an item in the collection at position as defined by the index parameter.
		/// </summary>
		/// <param name="index">The position of the item to remove.</param>
		protected override void RemoveItem(int index)
		{
			ArrayUtilities.CheckBounds(this, index);

			BindingForPen item = this[index];

			using (Transaction t =
				CollectionCommand<BindingForPen>.CreateTransaction(UndoPolicy.Current, Strings.BindingForPen_Remove, this,
				                                                   index, item, CollectionChangeAction.Remove)) {
				base.RemoveItem(index);

				NotifyCollectionChanged(CollectionChangeAction.Remove, item);

				if (t != null) {
					t.Commit();
				}
			}
		}

		#endregion

		#region SetItem

		/// <summary>
		///   Set an item in the collection.
		/// </summary>
		/// <param name="index">The position where to insert the new item.</param>
		/// <param name="item">The new item.</param>
		protected override void SetItem(int index, BindingForPen item)
		{
			Constraints.ParameterNotNull(item, "item");

			item.Owner = Owner;

			// Marks the collection dirty without raising CollectionChanged and without an undo
			// record.
			_isDirty = true;
			base.SetItem(index, item);
		}

		#endregion

		#region ForEach

		public void ForEach(Action<BindingForPen> action)
		{
			// Iterates a snapshot, so the action may change the collection without breaking the
			// loop.
			Array.ForEach(ToArray(), action);
		}

		#endregion

		#region Find

		public BindingForPen Find(Predicate<BindingForPen> predicate)
		{
			return Array.Find(ToArray(), predicate);
		}

		#endregion

		#region NotifyCollectionChanged

		private void NotifyCollectionChanged(CollectionChangeAction action, BindingForPen element)
		{
			_isDirty = true;
			CollectionChangeEventHandler eventHandler = CollectionChanged;
			if (eventHandler != null) {
				eventHandler(this, new CollectionChangeEventArgs(action, element));
			}
		}

		#endregion

		#region IDirtyState Members

		public bool IsDirty {
			get {
				// Reads a snapshot of the items to ask each binding for its own dirty state.
				return _isDirty || Array.Exists(ToArray(), bind => bind.IsDirty);
			}
			set {
				_isDirty = value;
			}
		}

		/// <summary>
		/// Clears or sets the flag on the collection and on every binding, e.g. after saving.
		/// </summary>
		internal void SetDirtyRecursive(bool dirty)
		{
			IsDirty = dirty;
			Array.ForEach(ToArray(), bp => bp.IsDirty = dirty);
		}

		#endregion

		#region GetBindingForPenNames

		public IList<string> GetBindingForPenNames()
		{
			List<string> names = new List<string>(Count);
			foreach (BindingForPen bindForPen in this) {
				names.Add(bindForPen.Name);
			}
			return names;
		}

		#endregion
	}

	#endregion
}
