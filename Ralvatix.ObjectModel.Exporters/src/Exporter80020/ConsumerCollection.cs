/*
 * Holds an exporter model's consumers and keeps each consumer's Exporter pointing at that model.
 * Inserts and replacements attach the owner, while removals, replacements and clears detach the
 * outgoing item first. Every structural change sets a local dirty flag. IsDirty combines that flag
 * with the consumers' own flags, and clearing it cascades down to the items.
 */
using System.Collections.Generic;
using System.Linq;
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.ObjectModel.Exporters;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.Exporters.Exporter80020
{
    public sealed class ConsumerCollection : OwnedCollection<Consumer, SingleThreadSynchronizer, Exporter80020Model>, IDirtyState
    {
        #region Constructors
        internal ConsumerCollection(Exporter80020Model owner, IList<Consumer> items)
            : base(owner, items)
        {
            UpdateOwner();
            // Reset after the owners are attached, so a newly built collection starts out clean as
            // far as its own flag goes.
            _isDirty = false;
        }
        #endregion

        #region Interna methods
        internal void UpdateOwner()
        {
            foreach (var item in InnerList.Where(item => item != null))
            {
                item.Exporter = Owner;
            }
        }
        #endregion

        #region Overriden Methods
        protected override void InsertItem(int index, Consumer item)
        {
            base.InsertItem(index, item);
            _isDirty = true;
            item.Exporter = Owner;
        }
        protected override void SetItem(int index, Consumer item)
        {
            // The outgoing item is detached before replacement, because afterwards this index
            // refers to the new item.
            this[index].Exporter = null;
            base.SetItem(index, item);
            _isDirty = true;
            this[index].Exporter = Owner;

        }
        protected override void RemoveItem(int index)
        {
            // Detaching must come before removal, because afterwards the index no longer reaches
            // this item.
            this[index].Exporter = null;
            base.RemoveItem(index);
            _isDirty = true;
        }
        protected override void ClearItems()
        {
            foreach (Consumer item in this)
                item.Exporter = null;

            base.ClearItems();
            _isDirty = true;
        }
        #endregion

        #region Properties
        public bool IsDirty
        {
            get
            {
                if (_isDirty == true)
                    return true;

                // Example: if the own flag is false but one consumer is dirty, the result is true.
                return InnerList.Any(c => c.IsDirty == true);
            }
            set
            {
                // Setting true when the flag is already true does nothing. Setting false always
                // runs the cascade over the items, while setting true leaves the items untouched.
                if (_isDirty == value && value)
                    return;

                _isDirty = value;                

                if (_isDirty == false)
                {
                    foreach (var item in InnerList)
                        item.IsDirty = _isDirty;
                }
            }
        }
        #endregion
        #region Private fields
        private bool _isDirty;
        #endregion
    }
}
