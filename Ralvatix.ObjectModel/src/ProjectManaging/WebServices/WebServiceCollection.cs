/*
 * Holds the WebService items of one WebServicesManager and sends every insert, replace, remove and
 * reorder through UndoRedoHelper, passing one delegate that checks read-only state and tells the
 * owner a change is coming and a second that applies the change and raises notifications. Each
 * mutation takes a Lock on the Synchronizer, disposes it inside the second delegate before any
 * events fire, and disposes it again in finally. The collection subscribes to each member's
 * PropertyChanged and WebEditorChanged events and unsubscribes on replace, remove and Dispose, so
 * changes inside a WebService reach the owner and this collection's listeners. Dirty state
 * combines a collection-level flag with the flags of the items. Lookups by Guid or name are linear
 * scans.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ProjectManaging.WebServices
{
	// WebServiceCollection
	[TypeConverter(typeof(Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors.WebServicesConverter))]
	[System.ComponentModel.Editor(typeof(Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors.WebServicesEditor), typeof(System.Drawing.Design.UITypeEditor))]
	public sealed class WebServiceCollection : OwnedCollection<WebService, SingleThreadSynchronizer, WebServicesManager>, 
                                               IWebServiceCollection, INamedItemCollection, IReorderingCollection, IDirtyState,
                                               INotifyWebEditorChanged, IDisposable
	{
        /// <summary>
        /// Set to true by every structural change through NotifyCollectionChanged, and reset only
        /// through the IsDirty setter.
        /// </summary>
        public bool m_IsDirty = false;

        public bool IsDirty
        {
            // True if the collection flag is set or any item reports dirty, so an item property
            // edit counts without touching m_IsDirty; an empty collection with a clear flag is
            // clean.
            get 
            {
                if (!m_IsDirty)
                    return Enumerable.Any(InnerList, item => item.IsDirty);
                return true;
            }
            // Pushes the value onto every current item first, so setting false also clears each
            // WebService's own flag.
            set 
            {
                foreach(WebService ws in InnerList)
                    ws.IsDirty = value;
                m_IsDirty = value;
            }
        }

        /// <summary>
        /// The base constructor receives the items before owner is checked for null; each item is
        /// then reassigned to this owner and wired to the two relay handlers.
        /// </summary>
        public WebServiceCollection(WebServicesManager owner, IList<WebService> items)
            : base(owner, items) 
        {
            Constraints.ParameterNotNull(owner, "owner");

            ForEach(delegate(WebService svc) 
            {
                svc.Owner = owner;
                svc.PropertyChanged += new PropertyChangedEventHandler(OnWebServicesPropertiesChanged);
                svc.WebEditorChanged += new WebEditorChangedEventHandler(OnWebEditorWebServicesChanged);
            });
        }          

        /// <summary>
        /// Scans a copy of InnerList under the lock and returns the first item whose Id matches, or
        /// null when none does.
        /// </summary>
        public WebService this[Guid id]
        {
            get 
            {
                using (Lock _sync = new Lock(Synchronizer))
                {
                    List<WebService> items = new List<WebService>(InnerList);
                    return items.Find(delegate(WebService item) { return item.Id == id; });
                }
            }
        }

        /// <summary>
        /// Explicit INamedItemCollection indexer with the same behaviour as the typed string
        /// indexer; the setter casts value to WebService, so any other type throws
        /// InvalidCastException.
        /// </summary>
        object INamedItemCollection.this[String name]
        {
            get 
            {
                using (Lock _sync = new Lock(Synchronizer))
                {
                    // String.Equals is ordinal and case-sensitive, so "Orders" does not match
                    // "orders".
                    return InnerList.FirstOrDefault(item => item.Name.Equals(name));
                }
            }
            set 
            {
                using (Lock _sync = new Lock(Synchronizer))
                {
                    List<WebService> items = new List<WebService>(InnerList);
                    Int32 index = items.FindIndex(delegate(WebService item) { return item.Name.Equals(name); });
                    // An unknown name is silently ignored rather than added; a found one is
                    // replaced through SetItem, so the replacement goes through undo handling.
                    if (index > -1)
                        SetItem(index, (WebService)value);
                }
            }
        }

        /// <summary>
        /// Returns the first item with an exactly equal name, or null.
        /// </summary>
        public WebService this[String name]
        {
            get 
            {
                using (Lock _sync = new Lock(Synchronizer))
                {
                    return InnerList.FirstOrDefault(item => item.Name.Equals(name));
                }
            }
            set 
            {
                using (Lock _sync = new Lock(Synchronizer))
                {
                    List<WebService> items = new List<WebService>(InnerList);
                    Int32 index = items.FindIndex(delegate(WebService item) { return item.Name.Equals(name); });
                    if (index > -1)
                        SetItem(index, value);
                }
            }
        }

        /// <summary>
        /// NonSerialized on the backing fields keeps subscribers out of the collection's serialized
        /// state.
        /// </summary>
        [Browsable(false)]
        [field: NonSerialized()] public event CollectionChangeEventHandler CollectionChanged;
        [Browsable(false)]
        [field: NonSerialized()] public event PropertyChangedEventHandler CollectionAndPropertiesChanged;
        [Browsable(false)]
        [field: NonSerialized()] public event WebEditorChangedEventHandler WebEditorChanged;

        /// <summary>
        /// Marks the collection dirty, then raises CollectionChanged followed by
        /// CollectionAndPropertiesChanged.
        /// </summary>
        private void NotifyCollectionChanged(CollectionChangeAction action, WebService element)
        {
            m_IsDirty = true;

            // Copying the delegate to a local keeps a handler removed on another thread from
            // nulling it between the check and the call.
            CollectionChangeEventHandler cceh = CollectionChanged;
            if (cceh != null)
                cceh(this, new CollectionChangeEventArgs(action, element));

            NotifyCollectionAndPropertiesChanged();
        }

        private void NotifyCollectionAndPropertiesChanged()
        {
            PropertyChangedEventHandler pceh = CollectionAndPropertiesChanged;
            if (pceh != null)
                pceh(this, new PropertyChangedEventArgs(""));
        }

        /// <summary>
        /// Relays an item's property change both to this collection's listeners and to the owner;
        /// m_IsDirty stays untouched.
        /// </summary>
        private void OnWebServicesPropertiesChanged(object item, PropertyChangedEventArgs action)
        {
            NotifyCollectionAndPropertiesChanged();
            Owner.OnWebServicesPropertyChanged(item, new PropertyChangedEventArgs(""));
        }

        public void NotifyWebEditorChanged(bool bCommit)
        {
            WebEditorChangedEventHandler wcceh = WebEditorChanged;
            if (wcceh != null)
                wcceh(this, new WebEditorChangedEventArgs(bCommit));
        }

        /// <summary>
        /// Relays a member's editor event with the same commit flag, so listeners of the collection
        /// see editor activity from any WebService.
        /// </summary>
        public void OnWebEditorWebServicesChanged(Object sender, WebEditorChangedEventArgs args)
        {
            NotifyWebEditorChanged(args.IsCommitChanges);
        }

        /// <summary>
        /// Lets an editor raise WebEditorChanged on the collection directly, with the same commit
        /// flag semantics.
        /// </summary>
        public void NotifyFromEditor(bool bCommitChanges)
        {
            NotifyWebEditorChanged(bCommitChanges);
        }

        /// <summary>
        /// Returns -1 when no name matches exactly.
        /// </summary>
        public Int32 IndexByName(String name)
        {
            using (Lock _sync = new Lock(Synchronizer))
            {
                List<WebService> items = new List<WebService>(InnerList);
                return items.FindIndex(delegate(WebService item) { return item.Name.Equals(name); });
            }
        }

        public String NameByIndex(Int32 index)
        {
            using (Lock _sync = new Lock(Synchronizer))
            {
                // An out-of-range index fails in the InnerList indexer.
                return InnerList[index].Name;
            }
        }

        /// <summary>
        /// Passes true as the direction flag to ReorderingUndoCollection; MoveDown passes false and
        /// is otherwise identical.
        /// </summary>
        public void MoveUp(Int32 index)
        {
            Lock _sync = new Lock(Synchronizer);
            try
            {
                UndoRedoHelper.ReorderingUndoCollection<WebService>(index, this, true, Owner.UndoPolicy,
                delegate(WebService changedItem, WebService newItem)
                {
                    // Throws when either this collection or its owner is read-only, before the
                    // owner's Changing hook runs.
                    Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

                    Owner.OnWebServicesCollectionChanging(changedItem, CollectionChangeAction.Refresh);
                },
                delegate(WebService changedItem, WebService newItem)
                {
                    // The lock is disposed before events fire, so handlers run after that release
                    // and may call back into the collection.
                    _sync.Dispose();

                    NotifyCollectionChanged(CollectionChangeAction.Refresh, changedItem);
                    Owner.OnWebServicesCollectionChanged(changedItem, CollectionChangeAction.Refresh);
                });
            }
            catch (Exception ex)
            {
                // Failures are logged and rethrown unchanged; finally still disposes the lock.
                Log.TraceError(Log.System, ex);
                throw;
            }
            finally
            {
                _sync.Dispose();
            }
        }

        /// <summary>
        /// Mirror of MoveUp with direction flag false.
        /// </summary>
        public void MoveDown(Int32 index)
        {
            Lock _sync = new Lock(Synchronizer);
            try
            {
                UndoRedoHelper.ReorderingUndoCollection<WebService>(index, this, false, Owner.UndoPolicy,
                delegate(WebService changedItem, WebService newItem)
                {
                    Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
                    
                    Owner.OnWebServicesCollectionChanging(changedItem, CollectionChangeAction.Refresh);
                },
                delegate(WebService changedItem, WebService newItem)
                {
                    _sync.Dispose();

                    NotifyCollectionChanged(CollectionChangeAction.Refresh, changedItem);
                    Owner.OnWebServicesCollectionChanged(changedItem, CollectionChangeAction.Refresh);
                });
            }
            catch (Exception ex)
            {
                Log.TraceError(Log.System, ex);
                throw;
            }
            finally
            {
                _sync.Dispose();
            }
        }

        /// <summary>
        /// Adds undo support, name uniqueness and owner notification around the base insert.
        /// </summary>
        protected override void InsertItem(Int32 index, WebService item)
		{
		    Lock _sync = new Lock(Synchronizer);
            try
            {
                UndoRedoHelper.InsertUndoCollection<WebService>(index, item, this, Owner.UndoPolicy,
                delegate
                {
                    Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
                    // Rejects an item whose name already exists; SetItem makes no such check.
                    Constraints.CheckNameNotExist(item.Name, this, "item");

                    Owner.OnWebServicesCollectionChanging(item, CollectionChangeAction.Add);
                },
                delegate(WebService newItem)
                {
                    // The item stored is the one the helper hands back, and the same instance is
                    // then announced and subscribed.
                    base.InsertItem(index, newItem);

                    _sync.Dispose();

                    NotifyCollectionChanged(CollectionChangeAction.Add, newItem);
                    Owner.OnWebServicesCollectionChanged(newItem, CollectionChangeAction.Add);

                    // Subscriptions are added after the Add notifications, so an item event raised
                    // from inside those handlers is not relayed.
                    newItem.PropertyChanged += new PropertyChangedEventHandler(OnWebServicesPropertiesChanged);
                    newItem.WebEditorChanged += new WebEditorChangedEventHandler(OnWebEditorWebServicesChanged);
                });
            }
            catch (Exception ex)
            {
                Log.TraceError(Log.System, ex);
                throw;
            }
            finally
            {
                _sync.Dispose();
            }
        }

        /// <summary>
        /// Replaces the item at index; both Changing and Changed report the old item with a Refresh
        /// action.
        /// </summary>
        protected override void SetItem(Int32 index, WebService item)
        {
            Lock _sync = new Lock(Synchronizer);
            try
            {
                UndoRedoHelper.SetUndoCollection<WebService>(index, item, true, this, Owner.UndoPolicy,
                delegate(WebService oldItem, WebService newItem)
                {
                    Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
                    
                    Owner.OnWebServicesCollectionChanging(oldItem, CollectionChangeAction.Refresh);
                },
                delegate(WebService oldItem, WebService newItem)
                {
                    base.SetItem(index, newItem);
                    
                    _sync.Dispose();

                    NotifyCollectionChanged(CollectionChangeAction.Refresh, oldItem);
                    Owner.OnWebServicesCollectionChanged(oldItem, CollectionChangeAction.Refresh);

                    // Removing a fresh delegate instance works because delegates compare equal by
                    // target and method, moving both handlers from the old item to the new one.
                    oldItem.WebEditorChanged -= new WebEditorChangedEventHandler(OnWebEditorWebServicesChanged);
                    oldItem.PropertyChanged -= new PropertyChangedEventHandler(OnWebServicesPropertiesChanged);
                    newItem.PropertyChanged += new PropertyChangedEventHandler(OnWebServicesPropertiesChanged);
                    newItem.WebEditorChanged += new WebEditorChangedEventHandler(OnWebEditorWebServicesChanged);
                });
            }
            catch (Exception ex)
            {
                Log.TraceError(Log.System, ex);
                throw;
            }
            finally
            {
                _sync.Dispose();
            }
        }

        /// <summary>
        /// The removed item is reported after base.RemoveItem, then detached from the relay
        /// handlers.
        /// </summary>
        protected override void RemoveItem(Int32 index)
        {
            Lock _sync = new Lock(Synchronizer);
            try
            {
                UndoRedoHelper.RemoveUndoCollection<WebService>(index, this, Owner.UndoPolicy,
                delegate(WebService oldItem)
                {
                    Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
                    
                    Owner.OnWebServicesCollectionChanging(oldItem, CollectionChangeAction.Remove);
                },
                delegate(WebService oldItem)
                {
                    base.RemoveItem(index);
                    
                    _sync.Dispose();

                    NotifyCollectionChanged(CollectionChangeAction.Remove, oldItem);
                    Owner.OnWebServicesCollectionChanged(oldItem, CollectionChangeAction.Remove);

                    oldItem.WebEditorChanged -= new WebEditorChangedEventHandler(OnWebEditorWebServicesChanged);
                    oldItem.PropertyChanged -= new PropertyChangedEventHandler(OnWebServicesPropertiesChanged);
                });
            }
            catch (Exception ex)
            {
                Log.TraceError(Log.System, ex);
                throw;
            }
            finally
            {
                _sync.Dispose();
            }
        }

        /// <summary>
        /// Only detaches the relay handlers from current items; items and the collection's own
        /// subscribers stay in place.
        /// </summary>
        public void Dispose()
        {
            ForEach(delegate(WebService svc) 
            {
                svc.WebEditorChanged -= new WebEditorChangedEventHandler(OnWebEditorWebServicesChanged);
                svc.PropertyChanged -= new PropertyChangedEventHandler(OnWebServicesPropertiesChanged);
            });
        }

        public void ForEach(Action<WebService> action)
        {
            // Iterates the array from ToArray instead of InnerList directly.
            WebService[] wss = ToArray();
            foreach (WebService ws in wss)
            {
                action(ws);
            }
        }

        /// <summary>
        /// Returns the first item matching predicate in collection order, or null.
        /// </summary>
        public WebService Find(Predicate<WebService> predicate)
        {
            WebService[] wss = ToArray();
            return wss.FirstOrDefault(wsItem => predicate(wsItem));
        }

        public String CreateName(String baseName)
        {
            // Hands every current name plus baseName to ArrayUtilities.CreateUniqueName.
            return ArrayUtilities.CreateUniqueName(new List<WebService>(InnerList).ConvertAll(item => item.Name), baseName);
        }

        public Boolean ContainsName(String name)
        {
            // Uses the same exact, case-sensitive name comparison as the indexers.
            return new List<WebService>(InnerList).Exists(delegate(WebService item) { return item.Name.Equals(name); });
        }
	}
}
