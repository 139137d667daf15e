/*
 * Keeps a macro manager's macros under unique names and tells the owner after each insert and
 * removal; replacing an item by index is refused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.Macros
{
	/// <summary>
	/// Missing from the first commit: the macros of a <see cref="MacroManager"/>, unique by name.
	/// The manager hears of every macro added or removed.
	/// </summary>
	public sealed class MacroCollection : OwnedCollection<Macro, SingleThreadSynchronizer, MacroManager>, INamedItemCollection
	{
		public MacroCollection(MacroManager owner, IList<Macro> items)
			: base(owner, items)
		{
		}

		protected override void InsertItem(int index, Macro item)
		{
			// Fails if either the collection or its owner is read-only; a duplicate name is then
			// rejected before anything is inserted.
			Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
			Constraints.CheckNameNotExist(item.Name, this, "item");
			base.InsertItem(index, item);
			Owner.OnMacrosChanged(item, CollectionChangeAction.Add);
		}

		protected override void SetItem(int index, Macro item)
		{
			throw new NotSupportedException(Resources.Strings.Not_supported);
		}

		protected override void RemoveItem(int index)
		{
			Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
			// An index outside 0 to Count-1 is ignored instead of throwing.
			if (index < 0 || index >= Count)
				return;
			// Read before removal so the owner can still be told which macro left.
			Macro item = InnerList[index];
			base.RemoveItem(index);
			Owner.OnMacrosChanged(item, CollectionChangeAction.Remove);
		}

		protected override void ClearItems()
		{
			// Removing from the end, one item at a time, notifies the owner for each macro: with
			// three items the indexes are 2, 1, then 0.
			while (Count > 0)
				RemoveItem(Count - 1);
		}

		public Macro this[string name]
		{
			get
			{
				int index = IndexByName(name);
				return index == -1 ? null : InnerList[index];
			}
		}

		object INamedItemCollection.this[string name]
		{
			get { return this[name]; }
			set { throw new NotSupportedException(Resources.Strings.Not_supported); }
		}

		public int IndexByName(string name)
		{
			for (int i = 0; i < InnerList.Count; i++)
				if (InnerList[i].Name.Equals(name))
					return i;
			return -1;
		}

		public string NameByIndex(int index)
		{
			return InnerList[index].Name;
		}
	}
}
