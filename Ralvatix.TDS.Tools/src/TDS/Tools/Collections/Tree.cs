/*
 * Builds a tree in which each node holds a list of values and a list of child nodes. The child
 * list is filled lazily by a callback the first time most of its members are used. Children added
 * through Add, Insert or the indexer get the owning node as Parent. The value list is created only
 * when Items is first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralvatix.TDS.Tools.Collections
{
    public class Tree<T>
    {
        #region Child
        /// <summary>
        /// Child list of one node. Each member except IsReadOnly calls Init first, so any read or
        /// change triggers the one-time fill.
        /// </summary>
        private class ChildConteiner: List<Tree<T>>, IList<Tree<T>>
        {
            private bool _bInit;
            private Tree<T> _Owner;

            /// <summary>
            /// Left non-private so that Tree's copying constructor can hand the same callback to
            /// the new node.
            /// </summary>
            public FillChildDeleagte _pFunc;

            public ChildConteiner(Tree<T> owner, FillChildDeleagte func)
            {
                _pFunc = func;
                _Owner = owner;
            }

            private void Init()
            {
                if (_bInit) return;
                // The flag is set before the callback runs, so when the callback adds children
                // through Child, its calls into Init return at once instead of recursing.
                _bInit = true;
                if(_pFunc!=null)
                {
                    // The callback receives the owning tree, not this list, so it fills the node
                    // through Child or Items.
                    _pFunc(_Owner);
                }
            }
            #region List override Members

            public new int IndexOf(Tree<T> item)
            {
                Init();
	            return base.IndexOf(item);
            }

            public new void Insert(int index, Tree<T> item)
            {
                Init();
                // Parent is assigned only by Insert, Add and the indexer setter. A null item is
                // stored without a parent.
                if (item != null) item._Parent = _Owner;
	            base.Insert(index, item);
            }

            public new void RemoveAt(int index)
            {
                Init();
	            base.RemoveAt(index);
            }

            /// <summary>
            /// These members hide the List&lt;T&gt; ones rather than override them; the class
            /// re-implements IList&lt;Tree&lt;T&gt;&gt; so interface calls reach them too.
            /// </summary>
            public new Tree<T> this[int index]
            {
	            get 
	            { 
		            Init();
		            return base[index];
	            }
	            set 
	            { 
		            Init();
                    if (value != null) value._Parent = _Owner;
                    base[index] = value;
	            }
            }

            #endregion

            #region ICollection<Tree<T>> Members
            public new void Add(Tree<T> item)
            {
                Init();
                if (item != null) item._Parent = _Owner;
	            base.Add(item);
            }

            public new void Clear()
            {
                Init();
	            base.Clear();
            }

            public new bool Contains(Tree<T> item)
            {
                Init();
	            return base.Contains(item);
            }

            public new void CopyTo(Tree<T>[] array, int arrayIndex)
            {
                Init();
	            base.CopyTo(array, arrayIndex);
            }

            public new int Count
            {
	            get 
	            { 
		            Init();
		            return base.Count;
	            }
            }

            /// <summary>
            /// This is the only member that does not call Init, so reading it never fills the list.
            /// </summary>
            public new bool IsReadOnly
            {
	            get 
	            { 
		            return false;
	            }
            }

            public new bool Remove(Tree<T> item)
            {
                Init();
	            return base.Remove(item);
            }
            #endregion

            #region IEnumerable<Tree<T>> Members

            public new IEnumerator<Tree<T>> GetEnumerator()
            {
                Init();
                return base.GetEnumerator();
            }

            #endregion
        }
        #endregion //Child

        #region Fields
        /// <summary>
        /// Set by both constructors, so it is never null once a node exists.
        /// </summary>
        private ChildConteiner _pChild;

        private Tree<T> _Parent;
        /// <summary>
        /// Stays null until Items is read, which saves the list on nodes that hold no values.
        /// </summary>
        private List<T> _pItems;
        #endregion

        #region Property
        /// <summary>
        /// Returned as IList&lt;Tree&lt;T&gt;&gt;; calls through the interface reach the hiding
        /// members and run the lazy fill.
        /// </summary>
        public IList<Tree<T>> Child
        {
            get { return _pChild; }
        }
        public Tree<T> Parent
        {
            get { return _Parent; }
        }
        public IList<T> Items
        {
            get
            {
                if (_pItems == null)
                {
                    _pItems = new List<T>();
                }
                return _pItems;
            }
        }
        public bool Impty
        {
            get
            {
                // Reads the field rather than Items, so checking emptiness does not create the
                // list.
                if (_pItems == null)
                    return true;
                return _pItems.Count == 0;
            }
        }
        public bool Initialised
        {
            get
            {
                if (_pItems == null && _pChild == null) return false;
                return true;
            }
        }
        #endregion //Property

        #region Ctor & dispose

        public Tree(FillChildDeleagte func)
        {
            _pChild = new ChildConteiner(this, func);
        }

        public Tree(Tree<T> tree)
        {
            // Only the callback is shared. The new node is filled again on first access, with
            // itself as the argument. A null tree throws NullReferenceException here.
            _pChild = new ChildConteiner(this, tree._pChild._pFunc);
        }

        #endregion //Ctor & dispose

        #region Delegete

        /// <summary>
        /// Fill callback. It receives the node whose children are being accessed for the first
        /// time.
        /// </summary>
        public delegate void FillChildDeleagte(Tree<T> pItem);
        #endregion //Delegete
    }
}
