/*
 * Exposes a trouble group's troubles as a collection whose insert, remove and clear operations are
 * forwarded to the owning TroubleGroup, which edits the list, sets ownership and raises change
 * events. Replacing an item throws. Lookups by name scan the items in order.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.VerificationServices {
	/// <summary>
	/// Represents a trouble collection.
	/// </summary>
	public sealed class TroubleCollection : OwnedCollection<Trouble, SingleThreadSynchronizer, TroubleGroup>, INamedItemCollection
    {
		public TroubleCollection(TroubleGroup owner, IList<Trouble> items) : base(owner, items) {}

		protected override void InsertItem(int index, Trouble item) {
			this.Owner.InternalInsertTrouble(index, item);
		}

		protected override void SetItem(int index, Trouble item) {
			throw new InvalidOperationException(Strings.NotSupported);
		}

		protected override void RemoveItem(int index) {
			this.Owner.InternalRemoveTrouble(index);
		}

		protected override void ClearItems() {
			this.Owner.InternalClearTroubles();
		}

        /// <summary>
        /// Linear scan with case-sensitive string equality. When names repeat, the first match
        /// wins, and -1 means no match.
        /// </summary>
        public int IndexByName(string name)
        {
			for (int i=0; i<InnerList.Count; i++)
			{
				if(InnerList[i].Name.Equals(name))
					return i;
			}

			return -1;
        }

		public string NameByIndex(int index)
		{
			return InnerList[index].Name;
		}

        public object this[string name]
        {
		    get
		    {
				int index = IndexByName(name);
				// An unknown name gives null rather than an exception, while the setter always
				// throws.
				return index < 0 ? null : InnerList[index];
			}
			set
			{
				throw new InvalidOperationException(Strings.NotSupported);
			}
        }
    }
}
