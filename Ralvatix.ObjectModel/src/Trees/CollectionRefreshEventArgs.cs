/*
 * Event data for a collection change that passes the moved node to the base as its element and
 * also exposes it typed, with a second node exposed as DownNode.
 */
using System.ComponentModel;

namespace Ralvatix.ObjectModel.Trees
{
    class CollectionRefreshEventArgs : CollectionChangeEventArgs
    {
        private ObjectTreeNode _downNode;
        private ObjectTreeNode _movedNode;
        public CollectionRefreshEventArgs(CollectionChangeAction action, ObjectTreeNode movedNode, ObjectTreeNode downNode)
            : base(action, movedNode)
        {
            _movedNode = movedNode;
            _downNode = downNode;
        }

        public ObjectTreeNode DownNode { get { return _downNode; } }
        public ObjectTreeNode MovedNode { get { return _movedNode; } }
    }
}
