using System;

namespace Ralvatix.Tools.SortFilterSelect
{
    /// <summary>
    /// Filter of a collection view: a set of per-property filters, and the match of an item against
    /// all of them.
    /// </summary>
    [Serializable]
    public abstract class FilterAction : ActionBase
    {
        /// <summary>
        /// True while any of the property filters is active.
        /// </summary>
        public virtual bool Enabled
        {
            get { return Active; }
            set { Active = value; }
        }

        /// <summary>
        /// The filter of one property (column), or null when the property has none.
        /// </summary>
        public abstract ActionBase GetActionByPropertyName(string name);
    }
}
