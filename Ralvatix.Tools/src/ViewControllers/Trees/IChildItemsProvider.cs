/*
 * Supplies a tree node's child items grouped by Filter. It lists the supported filters, returns
 * the items for each filter, and subscribes or unsubscribes change handlers. It also gives the
 * verb id used to create a new item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvatix.Tools.ViewControllers.Trees
{
	public interface IChildItemsProvider
	{
		IList<Filter> GetSupportedChildItems();
		IList GetChildItems(Filter filter);

		void ChildItemsCollectionChanged(Filter filter, CollectionChangeAction action, CollectionChangeEventHandler eventHandler);

		Guid GetNewCommandVerbId(Filter filter);
	}
}
