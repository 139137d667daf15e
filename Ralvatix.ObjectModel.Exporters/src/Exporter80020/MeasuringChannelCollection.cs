using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.ObjectModel.Exporters.Exporter80020
{
    /// <summary>
    /// Keeps each measuring channel's MeasuringPoint pointing at the owning point and tracks unsaved
    /// changes of the list and of its items.
    /// </summary>
    public sealed class MeasuringChannelCollection : OwnedCollection<MeasuringChannel, SingleThreadSynchronizer, MeasuringPoint>, IDirtyState
    {
        #region Constructors
        internal MeasuringChannelCollection(MeasuringPoint owner, IList<MeasuringChannel> items)
            : base(owner, items)
        {
            // Items passed in may not have their MeasuringPoint set yet; the flag is reset afterwards so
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
                item.MeasuringPoint = Owner;
            }
        }
        #endregion

        #region Overriden Methods
        protected override void InsertItem(int index, MeasuringChannel item)
        {
            base.InsertItem(index, item);
            _isDirty = true;
            item.MeasuringPoint = Owner;
        }
        protected override void SetItem(int index, MeasuringChannel item)
        {
            // The replaced channel is detached before the slot is overwritten, since afterwards
            // this[index] returns the new item.
            this[index].MeasuringPoint = null;
            base.SetItem(index, item);
            _isDirty = true;
            this[index].MeasuringPoint = Owner;

        }
        protected override void RemoveItem(int index)
        {
            this[index].MeasuringPoint = null;
            base.RemoveItem(index);
            _isDirty = true;
        }
        protected override void ClearItems()
        {
            // Detaching must happen before base.ClearItems empties the list, otherwise the old
            // items keep pointing at this point.
            foreach (MeasuringChannel item in this)
                item.MeasuringPoint = null;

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

                // The list counts as changed when any channel has unsaved changes, even if the
                // list itself was not modified.
                return InnerList.Any(c => c.IsDirty == true);
            }
            set
            {
                if (_isDirty == value && value)
                    return;

                _isDirty = value;                

                // Only clearing propagates to the items; setting true marks just the list, leaving
                // each channel's own state untouched.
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
