/*
 * Holds the alarm condition security objects owned by a tag descriptor, with each name unique.
 * Inserts and replacements check the name first, and name lookups scan the list under the
 * synchronizer's lock. The collection counts as dirty when any item is dirty. Serialization writes
 * a version, a count and then each item, and deserialization reads them back into a cleared list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using FormsRes = Ralvatix.ObjectModel.Resources.Strings;

namespace Ralvatix.ObjectModel.TagManaging
{
	[Serializable]
	public sealed class AlarmConditionSecurityObjectCollection : OwnedCollection<AlarmConditionSecurityObject, SingleThreadSynchronizer, TagDescriptor>, INamedItemCollection, ICustomSerializable
	{
		public AlarmConditionSecurityObjectCollection(TagDescriptor owner, IList<AlarmConditionSecurityObject> items)
			: base(owner, items)
		{
		}

		public override bool IsFixedSize
		{
			get { return false; }
		}

		public bool IsDirty
		{
			// An empty collection is never dirty, and one dirty item is enough to make the whole
			// collection dirty.
			get { return InnerList.Any(alarmConditionSecurityObject => alarmConditionSecurityObject.IsDirty); }
		}

		/// <summary>
		/// The getter returns null for an unknown name, and the setter does nothing in that case.
		/// The setter casts the value, so a value of another type throws.
		/// </summary>
		public object this[string name]
		{
			get
			{
				int index = IndexByName(name);

				if (index > -1)
				{
					return InnerList[index];
				}

				return null;
			}
			set
			{
				int index = IndexByName(name);
				if (index > -1)
				{
					InnerList[index] = (AlarmConditionSecurityObject)value;
				}
			}
		}

		protected override void InsertItem(int index, AlarmConditionSecurityObject item)
		{
			Constraints.CheckNameNotExist(item.Name, this, "item");
			base.InsertItem(index, item);
		}

		protected override void SetItem(int index, AlarmConditionSecurityObject item)
		{
			// Unlike InsertItem, the check is given the index of the slot being replaced as well
			// as the name.
			Constraints.CheckNameNotExist(item.Name, this, index, "item");
			base.SetItem(index, item);
		}

		/// <summary>
		/// Uses a case-sensitive ordinal string comparison and returns the first match. For
		/// example, with items "A" and "B", looking up "B" gives 1, while "b" gives -1.
		/// </summary>
		public int IndexByName(string name)
		{
			using (Lock SynchroLock = new Lock(this.Synchronizer))
			{
				for (int i = 0; i < InnerList.Count; i++)
				{
					if (InnerList[i].Name == name)
					{
						return i;
					}
				}
			}
			return -1;
		}

		public string NameByIndex(int index)
		{
			return InnerList[index].Name;
		}

		public void Serialize(ICustomSerializer serializer)
		{
			if (serializer == null)
			{
				throw new ArgumentNullException("serializer", FormsRes.ArgumentNull);
			}
			const int Version = 1;
			// The count precedes the items so Deserialize knows how many to read.
			serializer.Write(Version);

			serializer.Write(InnerList.Count);

			foreach (AlarmConditionSecurityObject securityObject in InnerList)
			{
				CustomSerializerHelper.WriteObject(serializer, securityObject);
			}
		}

		public void Deserialize(ICustomDeserializer deserializer)
		{
			if (deserializer == null)
			{
				throw new ArgumentNullException("deserializer", FormsRes.ArgumentNull);
			}

			int version = deserializer.ReadInt32();
			if (version != 1)
			{
				throw new NotSupportedException();
			}

			// Any existing items are discarded, so the stream content replaces the collection
			// rather than being appended.
			InnerList.Clear();

			int securityObjectCount = deserializer.ReadInt32();

			for (int i = 0; i < securityObjectCount; i++)
			{
				// Each item starts empty and gets its name and security objects from the stream.
				AlarmConditionSecurityObject securityObject = new AlarmConditionSecurityObject();
				CustomSerializerHelper.ReadObject(deserializer, securityObject);
				InnerList.Add(securityObject);

			}
		}
	}
}
