/*
 * Declares a named item collection of tagged object holder nodes that supports adding a range of
 * nodes, running an action on each one, and a predicate search that returns an ObjectTreeNode.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Collections;

namespace Ralvatix.ObjectModel.Trees
{
	public interface IObjectTreeNodeCollectionTransform : INamedItemCollection
	{
		void AddRange(IEnumerable<TaggedObjectHolderTreeNode> list);

		void ForEach(Action<TaggedObjectHolderTreeNode> action);

		ObjectTreeNode Find(Predicate<TaggedObjectHolderTreeNode> predicate);
	}
}
