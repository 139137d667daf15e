/*
 * Holds the verification manager's trouble groups. Add, remove and clear are forwarded to the
 * VerificationManager, and replacing an item throws. Groups are found by Guid or by name, both by
 * scanning the items in order.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.VerificationServices
{
	/// <summary>
	/// Represents a strongly-typed collection of <see cref="TroubleGroup"/> objects.
	/// </summary>
	public sealed class TroubleGroupCollection : OwnedCollection<TroubleGroup, SingleThreadSynchronizer, VerificationManager>, INamedItemCollection 
	{
		public TroubleGroupCollection(VerificationManager owner, IList<TroubleGroup> items) : base(owner, items) {}
		/// <summary>
		/// Gets the trouble group with the specified id.
		/// </summary>
		/// <param name="guid">Id to seek.</param>
		/// <returns>The group with the specified id or null.</returns>
		public TroubleGroup this[System.Guid guid] 
		{
			get 
			{
				// Linear scan in which the first group with an equal Id is returned.
				foreach(TroubleGroup group in this.InnerList) 
				{
					if(group.Id.Equals(guid))
					return group;
				}
				return null;
			}
		}
		protected override void InsertItem(int index, TroubleGroup item) {
			this.Owner.InternalInsertTroubleGroup(index, item);
		}
		protected override void SetItem(int index, TroubleGroup item) {
			throw new InvalidOperationException(Strings.NotSupported);
		}

		protected override void RemoveItem(int index) {
			this.Owner.InternalRemoveTroubleGroup(index);
		}

		protected override void ClearItems() {
			this.Owner.InternalClearTroubleGroups();
		}

        public int IndexByName(string name)
        {
			// Case-sensitive match on Name, where the first match wins and -1 means none.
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
