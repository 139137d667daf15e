/*
 * Keeps the sort and filter settings owned by the configuration manager in a fixed order and
 * reports changes. Each insert or replacement re-sorts the whole list, putting Project-visibility
 * settings first and the rest after, each group ordered by name, and then raises
 * CollectionChanged. A removal raises the event without re-sorting. LoadItems refills the list
 * straight through InnerList, so loaded items keep their given order and this class raises no
 * CollectionChanged for them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.ObjectModel.SortingFiltering
{
	public class SortFilterSettingsCollection : OwnedCollection<SortFilterSettings, SingleThreadSynchronizer, SortFilterConfigurationManager>
	{
		public SortFilterSettingsCollection(SortFilterConfigurationManager owner, IList<SortFilterSettings> items)
			: base(owner, items)
		{
		}

        protected SortFilterSettingsCollection(SortFilterConfigurationManager owner, IList<SortFilterSettings> items, SingleThreadSynchronizer synchronizerType)
			: base(owner, items, synchronizerType)
		{
		}

		protected override void RemoveItem(int index)
		{
			// The item is read before removal, because afterwards the index no longer refers to
			// it.
			SortFilterSettings removingItem = this[index];
			base.RemoveItem(index);
			NotifyCollectionChanged(CollectionChangeAction.Remove, removingItem);
		}

		protected override void InsertItem(int index, SortFilterSettings item)
		{
			base.InsertItem(index, item);
			// Example: inserting Project setting 'B' into [Project 'C', other 'A'] gives [B, C,
			// A].
			SortGroupingItems();
			NotifyCollectionChanged(CollectionChangeAction.Add, item);
		}

		private void SortGroupingItems()
		{
			var userVisibleList = new List<SortFilterSettings>();
			var predefinedList = new List<SortFilterSettings>();
			// The items are read from InnerList directly, and any VisibilityType other than
			// Project puts a setting in the second group.
			foreach (var settings in InnerList)
			{
				if (settings.VisibilityType == SortFilterConfigureType.Project)
				{
					userVisibleList.Add(settings);

				}
				else
				{
					predefinedList.Add(settings);
				}
			}

			// Names are compared with string.CompareTo, which is culture-sensitive.
			userVisibleList.Sort((SortFilterSettings set1, SortFilterSettings set2) => set1.Name.CompareTo(set2.Name));
			predefinedList.Sort((SortFilterSettings set1, SortFilterSettings set2) => set1.Name.CompareTo(set2.Name));

			userVisibleList.AddRange(predefinedList);

			// The sorted items are put back through InnerList rather than Add, so InsertItem does
			// not run again and the sort never calls itself.
			ClearItems();
			userVisibleList.ForEach(InnerList.Add);
		}

		protected override void SetItem(int index, SortFilterSettings item)
		{
			base.SetItem(index, item);
			SortGroupingItems();
			NotifyCollectionChanged(CollectionChangeAction.Refresh, item);
		}

		public void LoadItems(IList<SortFilterSettings> items)
		{
			ClearItems();
			var listCopy = new List<SortFilterSettings>(items);

			// Adding through InnerList skips InsertItem, so the items keep the given order and no
			// CollectionChanged is raised.
			listCopy.ForEach(InnerList.Add);
		}

		public event CollectionChangeEventHandler CollectionChanged;

		private void NotifyCollectionChanged(CollectionChangeAction action, SortFilterSettings element)
		{
			// Copying the delegate to a local first means a handler removed between the check and
			// the call cannot lead to calling null.
			var eh = CollectionChanged;


			if (eh != null)
				eh(this, new CollectionChangeEventArgs(action, element));
		}
	}
}
