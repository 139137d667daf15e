/*
 * Extends the lazily filled Tree<T> with a name, a Guid identifier, an attached object and an
 * active flag. Subclasses supply storage for the first three. The flag is kept here in a plain
 * field that starts false. ToString returns Name, so any list that displays the node shows its
 * name.
 */
using System;


namespace Ralvatix.TDS.Tools.Collections
{
    public abstract class NamedTree<T> : Tree<T>, IName, IActived
    {
        #region Fields
        private bool _bActived;
        #endregion //Fields

        #region Abstract Members
        public abstract string Name { get; set; }
        public abstract Guid ID { get; set; }
        public abstract object KeepItem { get; set; }
        #endregion

        #region Ctor & dispose
        public NamedTree(FillChildDeleagte func) : base(func) { }

        /// <summary>
        /// The base copy passes on only the fill callback, so the new node starts with no children,
        /// no items and an inactive flag.
        /// </summary>
        public NamedTree(NamedTree<T> tree) : base(tree) { }

        #endregion //Ctor & dispose

        #region IActived Members

        public virtual bool IsActive
        {
            get
            {
                return _bActived;
            }
            set
            {
                _bActived = value;
            }
        }
        #endregion
        

        #region IStringSource

        public override string ToString()
        {
            return Name;
        }
        #endregion IStringSource members
    }

}
