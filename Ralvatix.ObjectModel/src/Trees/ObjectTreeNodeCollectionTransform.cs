/*
 * Holds TaggedObjectHolderTreeNode items in a synchronized collection and adds lookup by node name
 * and index. Name and index reads run inside a Lock on the collection's Synchronizer. ForEach and
 * Find work on a ToArray snapshot. Replacing an element, whether by index or through either name
 * indexer's setter, throws NotSupportedException, so the contents change only by adding or
 * removing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.ObjectModel.Trees
{
    public class ObjectTreeNodeCollectionTransform :
        Collection<TaggedObjectHolderTreeNode, SingleThreadSynchronizer>, IObjectTreeNodeCollectionTransform, INamedItemCollection
    {
        public ObjectTreeNodeCollectionTransform(IList<TaggedObjectHolderTreeNode> items) : base(items)
        {
        }

        /// <summary>
        /// Returns the first node whose Name equals name, or null when none does. With duplicate
        /// names, later nodes are unreachable by name.
        /// </summary>
        object INamedItemCollection.this[string name]
        {
            get
            {
                using(new Lock(Synchronizer))
                {
                    return InnerList.FirstOrDefault(item => item.Name.Equals(name));
                }
            }
            set
            {
                throw new System.NotSupportedException(Resources.Strings.Not_supported);
            }
        }

        /// <summary>
        /// Compares names with == rather than Equals, and also returns the first match or null.
        /// </summary>
        public ObjectTreeNode this[string name]
        {
            get
            {
                using(new Lock(Synchronizer))
                {
                    return InnerList.FirstOrDefault(item => item.Name == name);
                }
            }
            set
            {
                throw new System.NotSupportedException(Resources.Strings.Not_supported);
            }
        }

        /// <summary>
        /// Blocks index assignment; adding and removing still go through the base collection.
        /// </summary>
        protected override void SetItem(int index, TaggedObjectHolderTreeNode item)
        {
            throw new System.NotSupportedException(Resources.Strings.Not_supported);
        }

        /// <summary>
        /// Copies InnerList into a List only to use FindIndex, which returns -1 when no name
        /// matches.
        /// </summary>
        public int IndexByName(string name)
        {
            using (new Lock(Synchronizer))
            {
                List<TaggedObjectHolderTreeNode> list = new List<TaggedObjectHolderTreeNode>(InnerList);
                return list.FindIndex(item => item.Name.Equals(name));
            }
        }

        public string NameByIndex(int index)
        {
            using (new Lock(Synchronizer))
            {
                return InnerList[index].Name;
            }
        }

        /// <summary>
        /// Each item goes through Add separately, so items are added one at a time rather than
        /// under a single lock.
        /// </summary>
        public void AddRange(IEnumerable<TaggedObjectHolderTreeNode> list)
        {
            foreach (TaggedObjectHolderTreeNode item in list)
            {
                Add(item);
            }
        }

        /// <summary>
        /// The snapshot lets the action add or remove nodes in this collection without disturbing
        /// the loop. Nodes added during the loop are not visited.
        /// </summary>
        public void ForEach(System.Action<TaggedObjectHolderTreeNode> action)
        {
            TaggedObjectHolderTreeNode[] copy = ToArray();
            foreach (TaggedObjectHolderTreeNode node in copy)
            {
                action(node);
            }
        }

        /// <summary>
        /// Returns the first node in the snapshot that satisfies predicate, or null.
        /// </summary>
        public ObjectTreeNode Find(System.Predicate<TaggedObjectHolderTreeNode> predicate)
        {
            TaggedObjectHolderTreeNode[] copy = ToArray();
            return copy.FirstOrDefault(n => predicate(n));
        }
    }
}
