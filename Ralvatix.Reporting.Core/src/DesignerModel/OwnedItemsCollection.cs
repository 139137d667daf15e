#region using directives

using System.Collections.Generic;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;

#endregion

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// Keeps each item's Owner in line with the collection's owner. Dirty state covers both the
	/// collection and its items.
	/// </summary>
	public class OwnedItemsCollection<OwnerType, ItemType, SynchronizerType> :
		Collection<ItemType, SynchronizerType>, ICustomDirtyState
		where OwnerType : class, IUndoPolicyProvider
		where ItemType : class, IOwnedObject<OwnerType>, ICustomDirtyState, IDesignMode
		where SynchronizerType : ISynchronizer, new()
	{
		public OwnedItemsCollection() :
			base(new List<ItemType>())
		{
		}

		public OwnedItemsCollection(OwnerType owner):
			this()
		{
			// Sets the field directly, so items passed to the base constructor are not changed.
			_owner = owner;
		}

		public OwnedItemsCollection(IList<ItemType> items)
			: base(items)
		{
		}

		public OwnedItemsCollection(OwnerType owner, IList<ItemType> items) : this(items)
		{
			// Uses the property setter, so every supplied item gets this owner.
			Owner = owner;
		}

		private OwnerType _owner;
		/// <summary>
		/// Gets or sets the owner of this <see cref="OwnedItemsCollection&lt;ItemType&gt;"/>.
		/// </summary>
		public OwnerType Owner
		{
			get
			{
				return _owner;
			}
			set
			{
				_owner = value;
				foreach (ItemType item in this)
				{
					item.Owner = _owner;
				}
			}
		}

		private bool _isDirty = true;
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="OwnedItemsCollection&lt;ItemType&gt;"/> 
		/// is dirty. A return value of true means that this instance
		/// must be saved to the backing store to prevent data loss.
		/// If this returns true, also <see cref="M:Ralvatix.Tools.IDirtyState.ResetDirty()"/>
		/// has to be called.
		/// </summary>
		public bool IsDirty
		{
			get
			{
				if (_isDirty)
				{
					return true;
				}

				foreach (ItemType item in this)
				{
					if (item.IsDirty)
					{
						return true;
					}
				}
				return false;
			}
			set
			{
				// Assigning the same value is ignored, so no undo entry is recorded.
				if (value == _isDirty)
				{
					return;
				}

				// Records the old value for undo. A null transaction (e.g. when undo is disabled)
				// still lets the change happen.
				using (Transaction transaction =
					PropertyCommand<bool>.CreateTransaction(UndoPolicy, Strings.IsDirtyChanged, this, "IsDirty", _isDirty))
				{
					_isDirty = value;
					if (null != transaction)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Called after the <see cref="IsDirty"/> appeared to be true and all changes
		/// are stored, to reset the dirty state.
		/// </summary>
		public void ResetDirty()
		{
			// Clears the flag directly, with no undo transaction, and also resets every item.
			_isDirty = false;
			foreach (ItemType item in this)
			{
				item.ResetDirty();
			}
		}

		/// <summary>
		/// Detached clones of the items.
		/// </summary>
		public IList<ItemType> DeepClone()
		{
			return Ralvatix.Tools.Utilities.ArrayUtilities.DeepClone<ItemType>(this);
		}

		public void SetDesignMode(bool designMode)
		{
			foreach(ItemType item in this)
			{
				item.IsDesignMode = designMode;
			}
		}

		protected UndoPolicy UndoPolicy
		{
			get
			{
				// Without an owner, undo is disabled.
				if (Owner == null)
				{
					return UndoPolicy.Disabled;
				}

				return Owner.UndoPolicy;
			}
		}

		#region List operations

		protected override void InsertItem(int index, ItemType item)
		{
			// An item can have only one owner; remove it from its current collection first.
			if (item.Owner != null)
			{
				throw new ReportingException(Strings.ItemAlreadyOwned);
			}

			base.InsertItem(index, item);
			item.Owner = _owner;
			IsDirty = true;
		}

		protected override void RemoveItem(int index)
		{
			// The item is fetched before removal so that its Owner can be cleared afterwards.
			ItemType item = InnerList[index];

			base.RemoveItem(index);
			item.Owner = null;
			IsDirty = true;
		}

		protected override void SetItem(int index, ItemType item)
		{
			// Unlike InsertItem, this does not check ownership; it clears the old item's owner
			// and sets the new item's owner.
			ItemType oldItem = InnerList[index];

			base.SetItem(index, item);
			oldItem.Owner = null;
			item.Owner = _owner;
			IsDirty = true;
		}
		#endregion
	}
}
