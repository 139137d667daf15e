/*
 * Read-only, owner-bound collection of model items that subscribes to each initial item's
 * PropertyChanged. It relays every such change both through its own
 * CollectionOrChildPropertiesChanged event and to the owner's child-property hook. Dirty state is
 * derived from the items, and Dispose removes the subscriptions made by the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Base
{
    public class NamelessModelItemReadOnlyCollection<TItem, TUserItem, TSynchronizerType, TOwner> :
        OwnedCollection<TUserItem, TSynchronizerType, TOwner>, INamelessModelItemReadOnlyCollection<TUserItem>, IDisposable
        where TItem : class, INamelessModelItem, TUserItem
        where TSynchronizerType : ISynchronizer, new()
        where TOwner : class, INamelessModelItem
    {
        #region .ctor

        protected NamelessModelItemReadOnlyCollection(TOwner owner, IList<TUserItem> items)
            : base(owner, items)
        {
            // An owner is required, though this check runs only after the base constructor has
            // already received it.
            Constraints.ParameterNotNull(owner, "owner");

            ForEach(item =>
            {
                ((INotifyPropertyChanged)item).PropertyChanged += OnChildPropertiesChanged;
            });
        }

        #endregion .ctor

        #region IDirtyState

        /// <summary>
        /// There is no collection-level flag here: the getter reads true if any item is dirty,
        /// writing true does nothing, and writing false clears every item.
        /// </summary>
        public virtual bool IsDirty
        {
            get
            {
                return InnerList.Any(item => ((TItem)item).IsDirty);
            }
            set
            {
                if (value)
                    return;

                foreach (var item in InnerList)
                {
                    ((TItem)item).IsDirty = false;
                }
            }
        }

        #endregion IDirtyState

        #region INamelessModelItemReadOnlyCollection Members

        #region Events

        [Browsable(false)]
        [field: NonSerialized]
        public event PropertyChangedEventHandler CollectionOrChildPropertiesChanged;

        #endregion Events

        /// <summary>
        /// Each child property change raises the collection-wide event first, then forwards the
        /// original sender and arguments to the owner when it implements
        /// INotifyOwnerItemPropertiesChanged.
        /// </summary>
        protected virtual void OnChildPropertiesChanged(object item, PropertyChangedEventArgs e)
        {
            NotifyCollectionAndPropertiesChanged();
            NotifyOwnerChildPropertiesChanged(item, e);
        }

        protected void NotifyCollectionAndPropertiesChanged()
        {
            // An empty property name is the PropertyChangedEventArgs convention for "all
            // properties changed".
            if (CollectionOrChildPropertiesChanged != null)
                CollectionOrChildPropertiesChanged(this, new PropertyChangedEventArgs(""));
        }

        protected void NotifyOwnerChildPropertiesChanged(object item, PropertyChangedEventArgs e)
        {
            var notifyOwner = Owner as INotifyOwnerItemPropertiesChanged;
            if (notifyOwner != null)
                notifyOwner.OnChildItemPropertyChanged(item, e);
        }

        #region INamelessModelItemReadOnlyCollection Members

        public void ForEach(Action<TUserItem> action)
        {
            // Iterates a ToArray snapshot, so the action may add or remove items without breaking
            // the enumeration.
            var array = ToArray();
            foreach (var item in array)
            {
                action.Invoke(item);
            }
        }

        /// <summary>
        /// Returns the first match in a snapshot, or default when nothing matches or the collection
        /// is empty.
        /// </summary>
        public TUserItem Find(Predicate<TUserItem> predicate)
        {
            var array = ToArray();
            return array.FirstOrDefault(m => predicate.Invoke(m));
        }

        #endregion INamelessModelItemReadOnlyCollection Members

        #endregion INamelessModelItemReadOnlyCollection Members

        #region IBaseCollection overrides

        /// <summary>
        /// Fixed at true here; the writable subclass overrides both this flag and IsFixedSize.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        public override bool IsFixedSize
        {
            get
            { return true; }
        }

        #endregion IBaseCollection overrides

        #region IDisposable Members

        /// <summary>
        /// Only items present at dispose time are unsubscribed; items that left through the
        /// writable subclass were unsubscribed when they left.
        /// </summary>
        public virtual void Dispose()
        {
            ForEach(item =>
            {
                ((INotifyPropertyChanged)item).PropertyChanged -= OnChildPropertiesChanged;
            });
        }

        #endregion IDisposable Members
    }
}
