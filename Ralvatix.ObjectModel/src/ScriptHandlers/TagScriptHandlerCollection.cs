/*
 * An ordered list of a tag descriptor type's script handlers, with lookup by name and undoable
 * insert, remove, clear and reorder. Each change keeps one order: a read-only check,
 * Owner.OnTagScriptHandlersChanging, an undo transaction, the list change,
 * Owner.OnTagScriptHandlersChanged, then Commit when a transaction exists. Names must be unique in
 * the collection, and replacing an item by index is not supported.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Resources; 

namespace Ralvatix.ObjectModel.ScriptHandlers {
	/// <summary>
	/// Summary description for TagScriptHandlerCollection.
	/// </summary>
	[Serializable]
	public class TagScriptHandlerCollection :
		OwnedCollection<TagScriptHandler, SingleThreadSynchronizer, TagDescriptorType>, 
		INamedItemCollection, IReorderingCollection, IEquatable<TagScriptHandlerCollection>, IVisitable
	{
		public TagScriptHandlerCollection(TagDescriptorType owner, IList<TagScriptHandler> items) : base(owner, items) {
		}

		#region Public Methods and Properties

		/// <summary>
		/// This is a linear, case-sensitive search under the synchronizer lock. It returns the
		/// first match, or null.
		/// </summary>
		public TagScriptHandler this[string name] {
			get {
				using(new Lock(Synchronizer)) {
					for(int i = 0; i < InnerList.Count; i++) {
						if(InnerList[i].Name.Equals(name)) {
							return InnerList[i];
						}
					}
				}
				return null;
			}
		}

		#endregion

		#region Base Collection Class implementation

		/// <devdoc>
		///    Inserts an element into the collection
		///    at the specified index.
		/// </devdoc>
		protected override void InsertItem(int index, TagScriptHandler item) {
			// Both the collection and its owner must be writable.
			Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

			// parameter validation
			CollectionConstraints.ValidateInsert(InnerList, index, item);
			Constraints.CheckNameNotExist(item.Name, this, "item");
			// A handler that already has an owner cannot be inserted again.
			if(item.Owner != null)
				throw new ArgumentReusingException("item", Strings.ArgumentReusing);

			// An index of -1 appends at the end.
			if (index == -1)		// actually add at end if they didn't specify it
				index = this.InnerList.Count;

			// The owner is told before the transaction starts, and after the item is in the list.
			Owner.OnTagScriptHandlersChanging(item, CollectionChangeAction.Add);
			using(Transaction transaction = CollectionCommand<TagScriptHandler>.  CreateTransaction(Owner.UndoPolicy,
					StringUtilities.Format(Strings.TagScriptHandlerAdded, item.Name),
					this, index, item, CollectionChangeAction.Add)) {
				base.InsertItem(index, item);
				Owner.OnTagScriptHandlersChanged(item, CollectionChangeAction.Add);
				if(transaction != null) {
					transaction.Commit();
				}
			}
		}

		/// <devdoc>
		///    Sets the element at the specified index.
		/// </devdoc>
		protected override void SetItem(int index, TagScriptHandler item) {
			throw new NotSupportedException(Strings.Not_supported);
		}

		/// <devdoc>
		///    Removes the element at the specified index of
		///    the collection.
		/// </devdoc>
		protected override void RemoveItem(int index) {
			// Like insert, this requires both the collection and its owner to be writable.
			Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
			// Out-of-range indexes, including an index equal to Count, are skipped silently.
			if(index < 0 || index >= Count)
				return;
			TagScriptHandler item = InnerList[index];
			// The item is read before removal so that the notifications and the undo record can
			// name it.
			Owner.OnTagScriptHandlersChanging(item, CollectionChangeAction.Remove);
			using(Transaction transaction = CollectionCommand<TagScriptHandler>.
				CreateTransaction(Owner.UndoPolicy, 
				StringUtilities.Format(Strings.TagScriptHandlerRemoved, item.Name),
				this, index, item, CollectionChangeAction.Remove)) {
				base.RemoveItem(index);
				Owner.OnTagScriptHandlersChanged(item, CollectionChangeAction.Remove);
				if(transaction != null) {
					transaction.Commit();
				}
			}	
		}
		#endregion


		#region Overrides

		/// <devdoc>
		///    Clears the contents of the collection.
		/// </devdoc>
		protected override void ClearItems() {
			// Each removal is its own transaction, grouped in one sequence committed at the end.
			Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
			using(TransactionSequence transactionSequence = TransactionSequence.Create(Owner.UndoPolicy, 
					Strings.TagScriptHandlersCleared)) {
				// The last item is removed each time until Count is zero, so no remaining items
				// shift.
				for(	int index = InnerList.Count; 
						index > 0; 
						index = InnerList.Count) {
					RemoveItem(index - 1);
				}
				if(transactionSequence != null) {
					transactionSequence.Commit();
				}
			}
		}
		#endregion

		#region Implementation of INamedItemCollection

		/// <summary>
		/// This does the same case-sensitive linear search as the string indexer but returns the
		/// position, or -1 when absent.
		/// </summary>
		public int IndexByName(string name) {
			using(new Lock(this.Synchronizer)) {
				for(int i = 0; i < InnerList.Count; i++) {
					if(InnerList[i].Name.Equals(name)) {
						return i;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Unlike the lookups, this takes no lock and does no range check, so a bad index throws
		/// from the inner list.
		/// </summary>
		public string NameByIndex(int index) {
			return InnerList[index].Name;
		}

		/// <summary>
		/// Lookup through the interface matches the typed indexer, but setting a value through it
		/// always throws.
		/// </summary>
		object INamedItemCollection.this[string name] {
			get {
				using(new Lock(this.Synchronizer)) {
					for(int i = 0; i < InnerList.Count; i++) {
						if(InnerList[i].Name.Equals(name)) {
							return InnerList[i];
						}
					}
				}
				return null;
			}
			set {
				throw new NotSupportedException(Strings.Not_supported);
			}	
		}

		#endregion

		#region Implementation of IReorderingCollection

		/// <summary>
		/// Valid indexes run from 1 to Count-1. For example, index 2 swaps the items at 2 and 1,
		/// and the transaction records target index 1 with true.
		/// </summary>
		public void MoveUp(int index) {
			using(Lock synchronizationLock = new Lock(this.Synchronizer)) {
				Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
				if(index < 1 || index >= InnerList.Count)
					throw new ArgumentOutOfRangeException("index", Strings.ArgumentOutOfRange);
				TagScriptHandler itemToMove = InnerList[index];
				Owner.OnTagScriptHandlersChanging(itemToMove, CollectionChangeAction.Refresh);
				using(Transaction transaction = ReorderingCollectionCommand.CreateTransaction(
					Owner.UndoPolicy, 
					StringUtilities.Format(Strings.TagScriptHandlerUp, itemToMove.Name),
					this,
					index - 1,
					true)) {
					TagScriptHandler itemStay = InnerList[index - 1];
					InnerList[index] = itemStay;
					InnerList[index - 1] = itemToMove;
					// The lock is released before the owner is notified, so Changed handlers run
					// outside the collection's lock.
					synchronizationLock.Dispose();
					Owner.OnTagScriptHandlersChanged(itemToMove, CollectionChangeAction.Refresh);
					if(transaction != null)
						transaction.Commit();
				}
			}
		}

		public void MoveDown(int index) {
			using(Lock synchronizationLock = new Lock(this.Synchronizer)) {
				Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
				// Valid indexes run from 0 to Count-2, so the last item cannot move down.
				if(index < 0 || index >= InnerList.Count - 1)
					throw new ArgumentOutOfRangeException("index", Strings.ArgumentOutOfRange);

				TagScriptHandler itemToMove = InnerList[index];
				Owner.OnTagScriptHandlersChanging(itemToMove, CollectionChangeAction.Refresh);
				using(Transaction transaction = ReorderingCollectionCommand.CreateTransaction(
						   Owner.UndoPolicy,
						   StringUtilities.Format(Strings.TagScriptHandlerDown, itemToMove.Name),
						   this,
						   index + 1,
						   false)) {

					// The item at index and the one after it are swapped, and the transaction
					// records index+1 with false.
					TagScriptHandler itemStay = InnerList[index + 1];
					InnerList[index] = itemStay;
					InnerList[index + 1] = itemToMove;
					synchronizationLock.Dispose();
					Owner.OnTagScriptHandlersChanged(itemToMove, CollectionChangeAction.Refresh);
					if(transaction != null)
						transaction.Commit();
				}
			}
		}
		#endregion

		#region IVisitable
		/// <summary>
		/// The children are copied to an array first, so the visitor walks a snapshot rather than
		/// the live list.
		/// </summary>
		public void AcceptVisitor(Visitor visitor) {
			TagScriptHandler[] children = new TagScriptHandler[this.InnerList.Count];
			InnerList.CopyTo(children, 0);
			visitor.Visit(this, (visitor.IsGoChild()) ? children : new object[] { Owner });
		}
		#endregion
		#region Equals
		/// <summary>
		/// The lists are equal when they have the same count and their handlers are equal position
		/// by position. other must be non-null.
		/// </summary>
		public bool Equals(TagScriptHandlerCollection other) {
			using(new Lock(this.Synchronizer)) {
				if(Count != other.Count)
					return false;
				for(int i = 0; i < Count; i++)
					if(!this[i].Equals(other[i]))
						return false;
			}
			return true;
		}
		#endregion
	}
}
