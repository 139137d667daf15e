// Source File Name:   BindingGroupCollection.cs

using System;
using System.Collections.Generic;
using System.ComponentModel;

using Ralvatix.Tools;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Collections;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
	/// <summary>
	/// Represents a collection of Binding Groups.
	/// </summary>
	[System.Serializable]
	public sealed class BindingGroupCollection : OwnedCollection<BindingGroup, SingleThreadSynchronizer, AnalyticChart>, IDirtyState
	{

		#region Constructors & Disposer
		/// <summary>
		/// Initializes a new instance of the <see cref="BindingGroupCollection"/> class
		/// with an owner and an initial list.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="items">The items.</param>
		public BindingGroupCollection(AnalyticChart owner, IList<BindingGroup> items) : base(owner, items) { }
		/// <summary>
		/// Initializes a new instance of the <see cref="BindingGroupCollection"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="items">The items.</param>
		/// <param name="synchronizerType">Type of the synchronizer.</param>
		public BindingGroupCollection(AnalyticChart owner, IList<BindingGroup> items, SingleThreadSynchronizer synchronizerType) : base(owner, items, synchronizerType) { }
		#endregion

		#region Fields
		/// <summary>
		/// The event is left out of serialization, so subscribers are not written out with the
		/// chart.
		/// </summary>
		[field:System.NonSerialized]
		public event CollectionChangeEventHandler CollectionChanged;
		bool _isDirty = false;
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets a value indicating whether this instance is dirty.
		/// </summary>
		/// <value><c>true</c> if this instance is dirty; otherwise, <c>false</c>.</value>
		public bool IsDirty
		{
			get
			{
				if (_isDirty) return true;
				// The collection also counts as dirty when any of its groups is, so edits inside a
				// group show here without setting this flag.
				return Array.Exists(ToArray(), (BindingGroup item) =>
					{
						return item.IsDirty;
					});
			}
			set
			{
				// Clearing this flag does not clear dirty groups, so the getter can still return
				// true. Use SetDirtyRecursive to reset everything.
				_isDirty = value;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Inserts the specified items at the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="items">The items.</param>
		public void InsertItemsAt(int index, IEnumerable<BindingGroup> items)
		{
			List<BindingGroup> hold = new List<BindingGroup>(items);
			// Each item goes in at the same index, so inserting in reverse keeps the original
			// order. For example, inserting A, B, C at 2 puts C at 2, then B at 2, then A at 2,
			// giving A, B, C.
			if (index == -1)
			{
				index = Count;
			}
			hold.Reverse();
			foreach (BindingGroup item in hold)
			{
				InsertItem(index, item);
			}
		}
		/// <summary>
		/// Deletes the specified items method.
		/// </summary>
		/// <param name="items">The items.</param>
		public void DeleteItemsAt(IEnumerable<BindingGroup> items)
		{
			foreach (BindingGroup item in items)
			{
				// IndexOf is looked up again for every item because each removal shifts the later
				// indexes down.
				RemoveItem(IndexOf(item));
			}
		}

		/// <summary>
		/// Sets the dirty recursive.
		/// </summary>
		/// <param name="dirty">if set to <c>true</c> [dirty].</param>
		internal void SetDirtyRecursive(bool dirty)
		{
			this.IsDirty = dirty;
			Array.ForEach(base.ToArray(), bg =>
				{
					bg.SetDirtyRecursive(dirty);
				});
		}
		#endregion

		#region Collection Hook Methods
		/// <summary>
		/// Inserts the item.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="item">The item.</param>
		protected override void InsertItem(int index, BindingGroup item)
		{
			Constraints.ParameterNotNull(item, "item");
			// An index of -1 means append at the end.
			if (index == -1)
			{
				index = Count;
			}
			IList<string> items = GetBindingGroupNames();
			string newName = item.Name;
			// The new item's own name is compared against the names already in the collection, and
			// it is renamed only on a clash.
			if (items.Contains(newName))
			{
				item.Name = ArrayUtilities.CreateUniqueName(items, newName);
			}

			using (Transaction tx = CollectionCommand<BindingGroup>.CreateTransaction(UndoPolicy.Current, Strings.BindingGroup_Add,
				this, index, item, CollectionChangeAction.Add))
			{
				// The owner is set before the base insert, so the group already belongs to the
				// chart when listeners are notified.
				item.Owner = Owner;
				base.InsertItem(index, item);
				NotifyCollectionChanged(CollectionChangeAction.Add, item);
				// CreateTransaction can return null, and then the change is applied without an
				// undo record.
				if (tx != null)
				{
					tx.Commit();
				}
			}
		}
		/// <summary>
		/// Sets the item.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="item">The item.</param>
		protected override void SetItem(int index, BindingGroup item)
		{
			Constraints.ParameterNotNull(item, "item");
			item.Owner = Owner;
			// Replacing an item goes through no transaction and raises no CollectionChanged. It
			// only marks the collection dirty.
			_isDirty = true;
			base.SetItem(index, item);
		}
		/// <summary>
		/// Clears the items.
		/// </summary>
		protected override void ClearItems()
		{
			using (TransactionSequence tx = TransactionSequence.Create(UndoPolicy.Current, Strings.BindingGroup_Clear))
			{
				while (Count > 0)
				{
					// Removing one at a time routes each group through RemoveItem, so every
					// removal is recorded for undo and raises CollectionChanged inside the single
					// Clear transaction sequence.
					RemoveAt(0);
				}
				base.ClearItems();
				if (tx != null)
				{
					tx.Commit();
				}
			}
		}
		/// <summary>
		/// Removes the item.
		/// </summary>
		/// <param name="index">The index.</param>
		protected override void RemoveItem(int index)
		{
			ArrayUtilities.CheckBounds(this, index);
			// The element is read before removal so the undo command and listeners can still be
			// given it.
			BindingGroup element = this[index];
			using (Transaction tx = CollectionCommand<BindingGroup>.CreateTransaction(UndoPolicy.Current, Strings.BindingGroup_Remove,
				this, index, element, CollectionChangeAction.Remove))
			{
				base.RemoveItem(index);
				NotifyCollectionChanged(CollectionChangeAction.Remove, element);
				if (tx != null)
				{
					tx.Commit();
				}
			}
		}

		/// <summary>
		/// Notifies the collection changed.
		/// </summary>
		/// <param name="action">The action.</param>
		/// <param name="element">The element.</param>
		private void NotifyCollectionChanged(CollectionChangeAction action, BindingGroup element)
		{
			// Every add or remove marks the collection dirty, whether or not anyone is listening.
			_isDirty = true;
			if (null != this.CollectionChanged)
			{
				this.CollectionChanged(this, new CollectionChangeEventArgs(action, element));
			}
		}

		/// <summary>
		/// Gets the names of the binding groups.
		/// </summary>
		public IList<string> GetBindingGroupNames()
		{
			List<string> list = new List<string>(base.Count);
			foreach (BindingGroup item in this)
			{
				list.Add(item.Name);
			}
			return list;
		}
		#endregion

	}
}
