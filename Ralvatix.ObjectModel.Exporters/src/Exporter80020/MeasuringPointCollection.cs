using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.ObjectModel.Exporters.Exporter80020
{
    /// <summary>
    /// Keeps each measuring point's Consumer pointing at the owning consumer and tracks unsaved
    /// changes of the list and of its items.
    /// </summary>
    public sealed class MeasuringPointCollection : OwnedCollection<MeasuringPoint, SingleThreadSynchronizer, Consumer>, IDirtyState
    {
        #region Constructors
        internal MeasuringPointCollection(Consumer owner, IList<MeasuringPoint> items)
            : base(owner, items)
        {
            // Items passed in may not have their Consumer set yet; the flag is reset afterwards so
            // loading an existing list does not count as a change.
            UpdateOwner();
            _isDirty = false;
        }
        #endregion

        #region Interna methods
        internal void UpdateOwner()
        {
            foreach (var item in InnerList.Where(item => item != null))
            {
                item.Consumer = Owner;
            }
        }
        #endregion

        #region Overriden Methods
        protected override void InsertItem(int index, MeasuringPoint item)
        {
            base.InsertItem(index, item);
            _isDirty = true;
            item.Consumer = Owner;
        }
        protected override void SetItem(int index, MeasuringPoint item)
        {
            // The replaced point is detached before the slot is overwritten, since afterwards
            // this[index] returns the new item.
            this[index].Consumer = null;
            base.SetItem(index, item);
            _isDirty = true;
            this[index].Consumer = Owner;

        }
        protected override void RemoveItem(int index)
        {
            this[index].Consumer = null;
            base.RemoveItem(index);
            _isDirty = true;
        }
        protected override void ClearItems()
        {
            // Detaching must happen before base.ClearItems empties the list, otherwise the old
            // items keep pointing at this consumer.
            foreach (MeasuringPoint item in this)
                item.Consumer = null;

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

                // The list counts as changed when any point has unsaved changes, even if the
                // list itself was not modified.
                return InnerList.Any(c => c.IsDirty == true);
            }
            set
            {
                if (_isDirty == value && value)
                    return;

                _isDirty = value;                

                // Only clearing propagates to the items; setting true marks just the list, leaving
                // each point's own state untouched.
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
