/*
 * Holds a tagged object's list of tag descriptors and saves it in two formats, .NET
 * SerializationInfo and ICustomSerializer. Library tags are left out of the saved list. After
 * loading, AssignLibraryPart drops the library tags and re-adds clones from the library prototype.
 * Tag binders are saved by tag name and put back onto the rebuilt tags, either in
 * OnCompleteLoading or in AssignLibraryPart. The public TagDescriptors collection wraps the same
 * list and exists only after Initialize or CloneWithContext. Change notifications register or
 * unregister the tag with the owner, update the database tag table, mark the manager dirty and
 * raise TagDescriptorsChanged.
 */
namespace Ralvatix.ObjectModel.TagManaging
{
	using System;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Collections;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	using System.Data;

	using Ralvatix.Tools;
	using Ralvatix.Tools.CustomSerialize;
	using Ralvatix.Tools.Collections;
	using Ralvatix.Tools.Utilities;
	using Ralvatix.ObjectModel.ProjectManaging;
	using Ralvatix.ObjectModel.DataBase;
	using Ralvatix.ObjectModel.Trees;
	using Ralvatix.ObjectModel.Binding;
	using Ralvatix.ObjectModel.Design;
	using Ralvatix.ObjectModel.Resources;
	using Ralvatix.ObjectModel.AttributeManaging;

	/// <summary>
	/// Class to manage tags
	/// </summary>
	[Serializable]
	public class TagManager : ProjectItemBoundObject, ICustomSerializable
	{
		/// <summary>
		/// Written first by Serialize; the custom deserializing constructor rejects any other value
		/// through CheckVersion.
		/// </summary>
		private const int Version = 1;
		private IList<TagDescriptor> m_tagDescriptorList = new List<TagDescriptor>();
		/// <summary>
		/// Untyped list read from the "TagDescriptorList" entry. EnsureListIsFilled appends its
		/// items to m_tagDescriptorList on the first access through TagDescriptorList and then sets
		/// it to null.
		/// </summary>
		private IList m_tagDescriptorListForDeserialization = null;
		/// <summary>
		/// Null until Initialize or CloneWithContext builds it over the tag list.
		/// </summary>
		private TagDescriptorCollection m_tagDescriptors;
		/// <summary>
		/// Binders waiting to be applied after loading. Null means nothing is pending;
		/// OnCompleteLoading or AssignLibraryPart applies the list and then clears it.
		/// </summary>
		private IList m_tagBinderInfoDeserializationArray = null;

		#region TagBinderDeserializationInfo class
		/// <summary>
		/// Pairs a tag name with its binder so the binder can be found again by name once the tag
		/// list has been rebuilt. It is written as version, name, binder; reading goes through Load
		/// and the deserializing constructor, and Deserialize always throws.
		/// </summary>
		[Serializable]
		internal class TagBinderDeserializationInfo : ICustomSerializable
		{
			private const int TagBinderDeserializationInfoVersion = 1;
			private readonly string m_tagName;
			private readonly TagBinder m_binder;

			public TagBinderDeserializationInfo(string tagName, TagBinder binder)
			{
				m_tagName = tagName;
				m_binder = binder;
			}

			public TagBinderDeserializationInfo(ICustomDeserializer deserializer)
			{
				// The stored version must match TagBinderDeserializationInfoVersion, or
				// CheckVersion rejects the data before the name and binder are read.
				int version = deserializer.ReadInt32();
				Constraints.CheckVersion(version, TagBinderDeserializationInfoVersion);

				m_tagName = deserializer.ReadString();
				m_binder = deserializer.ReadRegisteregObject<TagBinder>();
			}

			public string TagName
			{
				get { return m_tagName; }
			}

			public TagBinder TagBinder
			{
				get { return m_binder; }
			}

			public static object Load(ICustomDeserializer deserializer)
			{
				return new TagBinderDeserializationInfo(deserializer);
			}

			public void Serialize(ICustomSerializer serializer)
			{
				serializer.Write(TagBinderDeserializationInfoVersion);
				serializer.Write(m_tagName);
				serializer.Write(m_binder);
			}

			public void Deserialize(ICustomDeserializer deserializer)
			{
				throw new NotSupportedException();
			}
		}
		#endregion

		public TagManager()
		{
		}

		/// <summary>
		/// Both tag list entries are optional, but TagBinderDeserializationInfoList is read without
		/// a check, so SerializationInfo.GetValue throws when it is missing.
		/// </summary>
		protected TagManager(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info", Strings.ArgumentNull);
			}

			if (SerializationUtilities.IsValueExists("TagDescriptorList", info))
			{
				m_tagDescriptorListForDeserialization = (IList)info.GetValue("TagDescriptorList", typeof(IList));
			}

			// If both entries are present, the untyped items are later appended after these typed
			// ones by EnsureListIsFilled.
			if (SerializationUtilities.IsValueExists("TagDescriptorListTyped", info))
			{
				// после загрузки библиотечной части список будет перезаписан в AssignLibraryPart
				m_tagDescriptorList = (IList<TagDescriptor>)info.GetValue("TagDescriptorListTyped", typeof(IList<TagDescriptor>));
			}

			m_tagBinderInfoDeserializationArray = (IList)info.GetValue("TagBinderDeserializationInfoList", typeof(IList));
		}

		public TagManager(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			// Reads in the same order Serialize writes: version, tag list, binder info list.
			int version = deserializer.ReadInt32();
			Constraints.CheckVersion(version, Version);

			m_tagDescriptorList = new List<TagDescriptor>();
			deserializer.ReadCollection(m_tagDescriptorList);
			m_tagBinderInfoDeserializationArray = new ArrayList();
			deserializer.ReadCollection(m_tagBinderInfoDeserializationArray);
		}

		[Browsable(false)]
		public TagDescriptorCollection TagDescriptors
		{
			get { return m_tagDescriptors; }
		}
		/// <summary>
		/// Every internal read goes through this property, so items waiting in
		/// m_tagDescriptorListForDeserialization are merged in before the list is used.
		/// </summary>
		protected IList<TagDescriptor> TagDescriptorList
		{
			get
			{
				EnsureListIsFilled();
				return m_tagDescriptorList;
			}
		}

        [Browsable(false)]
        public event System.ComponentModel.CollectionChangeEventHandler TagDescriptorsChanged;

		public static object Load(ICustomDeserializer deserializer)
		{
			return new TagManager(deserializer);
		}

		public virtual void OnProjectAssigned()
		{
		}

		/// <summary>
		/// The clone gets its own list, filled with each descriptor's context clone, and a new
		/// collection bound to that list. Its event subscribers are cleared, so handlers attached
		/// to the source are not called for changes to the clone.
		/// </summary>
		protected internal virtual TagManager CloneWithContext(CloneContext context)
		{
			TagManager result = (TagManager)base.Clone();

			result.TagDescriptorsChanged = null;
			result.m_tagDescriptorList = new List<TagDescriptor>(TagDescriptorList.Count);
			for (int i = 0; i < TagDescriptorList.Count; ++i)
			{
				result.TagDescriptorList.Add(TagDescriptorList[i].CloneWithContext(context));
			}

			result.m_tagDescriptors = new TagDescriptorCollection(result, result.TagDescriptorList);
			return result;
		}

		/// <summary>
		/// Descriptors are converted in pairs by index, so the prototype must have at least as many
		/// tags, in matching order. Attribute values are then copied from the prototype owner's
		/// data access (currentDA) into this owner's data access (libDA). The copy happens only
		/// when both owners have an owner above them; the cast then requires those to be
		/// ITaggedObjectTreeNode.
		/// </summary>
		internal void ConvertToLibraryObject(TagManager prototype, IProjectItem targetProjectItem)
		{
			for (int i = 0; i < TagDescriptorList.Count; ++i)
			{
				TagDescriptors[i].ConvertToLibraryObject(prototype.TagDescriptors[i], targetProjectItem);
			}

			// нужно перенести значения атрибутов
			ITaggedObjectDataAccess currentDA = null;
			ITaggedObjectDataAccess libDA = null;
			if (prototype.Owner != null && prototype.Owner.Owner != null)
			{
				currentDA = ((ITaggedObjectTreeNode)prototype.Owner.Owner).DataAccess;
			}

			if (this.Owner != null && this.Owner.Owner != null)
			{
				libDA = ((ITaggedObjectTreeNode)this.Owner.Owner).DataAccess;
			}

			if (currentDA != null && libDA != null)
			{
				foreach (TagDescriptor td in prototype.TagDescriptorList)
				{
					foreach (AttributeDescriptor ad in td.AttributeDescriptors)
					{
						libDA.SetValue(td.Name, ad.Name, currentDA.GetValue(td.Name, ad.Name));
					}
				}
			}
		}

		internal void ChangeIsLibrary(bool isLibrary)
		{
			foreach (TagDescriptor td in TagDescriptorList)
			{
				td.ChangeIsLibrary(isLibrary);
			}
		}

		internal void AssignLibraryPart(TagManager libraryPart)
		{
			// The binder list is captured before library tags are removed. When nothing is pending
			// it is built from the current tags, so binders on library tags survive their removal
			// and re-adding below.
			IList tagBinderInfoListForDeserialization = m_tagBinderInfoDeserializationArray;
			if (tagBinderInfoListForDeserialization == null)
			{
				tagBinderInfoListForDeserialization = CreateTagBinderDeserializatioInfoListForSerialization();
			}

			bool listChanged;
			// Removes one library tag per pass and restarts the scan after each RemoveAt. Example:
			// [L1, U, L2] loses L1 in the first pass and L2 in the second; the third pass finds
			// nothing and the loop ends.
			do
			{
				listChanged = false;
				for (int i = 0; i < TagDescriptorList.Count; ++i)
				{
					if (TagDescriptorList[i].IsLibrary)
					{
						Owner.UnregisterChild(TagDescriptorList[i], false, true);
						TagDescriptorList.RemoveAt(i);
						listChanged = true;
						break;
					}
				}
			} while (listChanged);

			// теперь заново добавляем из прототипа
			if (libraryPart != null)
			{
				foreach (TagDescriptor td in libraryPart.TagDescriptorList)
				{
					// A prototype tag is skipped when a remaining local tag already has its name,
					// so the local tag takes precedence.
					if (FindTagDescriptorByName(TagDescriptorList, td.Name) == null)
					{
						TagDescriptor tdClone = td.CloneWithContext(CloneContext.AssignLibraryPart);
						TagDescriptorList.Add(tdClone);
						Owner.RegisterChild(tdClone);
					}
				}
			}

			// A saved binder is applied only to a tag that has no binder yet, by tag name, so
			// binders already on tags are kept.
			ApplyTagBinderList(tagBinderInfoListForDeserialization);
			m_tagBinderInfoDeserializationArray = null;
		}

		private static TagDescriptor FindTagDescriptorByName(IEnumerable<TagDescriptor> list, string name)
		{
			foreach (TagDescriptor td in list)
			{
				// Linear search where the first match wins; string.Equals compares ordinally and
				// is case-sensitive.
				if (td.Name.Equals(name))
				{
					return td;
				}
			}

			return null;
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			// Only the typed entry is written, and library tags are left out; they come back from
			// the library part on load.
			info.AddValue("TagDescriptorListTyped", CreateTagDescriptorListForSerialization());
			info.AddValue("TagBinderDeserializationInfoList", CreateTagBinderDeserializatioInfoListForSerialization());
		}

		public override object Clone()
		{
			return CloneWithContext(CloneContext.Empty);
		}

		#region ICustomSerializable Members

		public virtual void Serialize(ICustomSerializer serializer)
		{
			serializer.Write(Version);
			serializer.WriteCollection(CreateTagDescriptorListForSerialization());
			serializer.WriteCollection(CreateTagBinderDeserializatioInfoListForSerialization());
		}

		public void Deserialize(ICustomDeserializer deserializer)
		{
			throw new NotSupportedException();
		}

		#endregion

		/// <summary>
		/// Objects with a library part locator skip this step, because their binders are applied in
		/// AssignLibraryPart once the library tags exist.
		/// </summary>
		protected override void OnCompleteLoading(SerializationType loadingType)
		{
			// кроме библиотечных
			if (((TaggedObject)Owner).LibraryPartLocator == null)
			{
				ApplyTagBinderList(m_tagBinderInfoDeserializationArray);
				m_tagBinderInfoDeserializationArray = null;
			}

			base.OnCompleteLoading(loadingType);
		}

		protected internal virtual void OnTagDescriptorsChanging(TagDescriptor item, CollectionChangeAction action)
		{
			// Any add or remove of a library tag is refused here, which keeps library tags
			// read-only.
			if (item.IsLibrary)
			{
				throw new InvalidOperationException(Strings.Library_read_only);
			}
		}

		protected internal virtual void OnTagDescriptorsChanged(ProjectItemBoundObject item, CollectionChangeAction action)
		{
            OnTagDescriptorsChanged(item, action, true);
		}

        /// <summary>
        /// With isUpdateTable false the database tag table is left alone, while tree registration,
        /// the dirty flag and the event still happen.
        /// </summary>
        protected internal virtual void OnTagDescriptorsChanged(ProjectItemBoundObject item, CollectionChangeAction action, bool isUpdateTable)
        {
            // если добавляются, то исключительно за тем, чтобы появиться в дереве проекта
            if (action == CollectionChangeAction.Add)
            {
                Owner.RegisterChild(item);

                if (isUpdateTable)
                {
                    OnTagDescriptorAdded(item);
                }
            }
            // если удаляется, то нужно как выгрузиться из дерева, так и выполнить операции с записями в таблице
            else if (action == CollectionChangeAction.Remove)
            {
                Owner.UnregisterChild(item, true);

                if (isUpdateTable)
                {
                    OnTagDescriptorRemoved(item);
                }
            }

            IsDirty = true;

            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a null invocation.
            CollectionChangeEventHandler h = this.TagDescriptorsChanged;
            if (h != null)
            {
                h(this, new CollectionChangeEventArgs(action, item));
            }
        }

		/// <summary>
		/// событие, вызываемое при добавлении атрибута в группу тегов
		/// </summary>
		internal void OnTagDescriptorsAdded<T>(IList<T> tags, string attributeName, IList<AttributeValue> valuesToSet)
			where T : TagDescriptor
		{
			OnTagDescriptorsAdded(tags, attributeName, valuesToSet, string.Empty);
		}

		/// <summary>
		/// событие, вызываемое при добавлении атрибута в группу тегов
		/// </summary>
		internal void OnTagDescriptorsAdded<T>(IList<T> tags, string attributeName, IList<AttributeValue> valuesToSet, string stepNamePrefix)
			where T : TagDescriptor
		{
			// Does nothing when the manager is not bound to a project item or the list of tags is
			// empty.
			if (this.ProjectItem == null || tags.Count == 0)
			{
				return;
			}

			Guid taggedObjectId = Guid.Empty;
			TagDescriptorTable tagsTable = null;

			if (Owner != null && Owner.Owner != null)
			{
				ObtainTagDescriptorTableAndObjectId(out tagsTable, out taggedObjectId);
			}

			if (tagsTable != null)
			{
				tagsTable.OnTagsAdded(taggedObjectId, tags, (TaggedObject)Owner, attributeName, valuesToSet, stepNamePrefix);
			}
		}

		/// <summary>
		/// Runs only for an owner held by a TaggedObjectHolderTreeNode. A missing database service
		/// is an error only for Normal project items; other item types just return.
		/// </summary>
		protected override void OnProjectItemChanged()
		{
			TaggedObject owner = Owner as TaggedObject;
			if (owner != null && ProjectItem != null)
			{
				if (!(owner.Owner is TaggedObjectHolderTreeNode))
				{
					return;
				}

				Guid taggedObjectId = ((TaggedObjectHolderTreeNode)owner.Owner).Id;

				IDataBaseService dataBaseService = (IDataBaseService)GetService(typeof(IDataBaseService));
				if (dataBaseService == null)
				{
					if (ProjectItem.ProjectItemType == ProjectItemType.Normal)
					{
						throw new ObjectModelException(Strings.FailedToGetDataBaseService);
					}
					return;
				}

				TagDescriptorTable tagDescriptorTable = dataBaseService.TagDescriptorTable;
				if (tagDescriptorTable == null)
				{
					// When the service exposes no table, a new TagDescriptorTable is built over
					// its data store, as ObtainTagDescriptorTableAndObjectId also does.
					tagDescriptorTable = new TagDescriptorTable(dataBaseService.DataStore);
				}

				IDictionary<string, TagDescriptorRow> tagDescriptorRows = tagDescriptorTable.SelectInDictionary(taggedObjectId);

				foreach (TagDescriptor descriptor in m_tagDescriptors)
				{
					// Only descriptors whose type refresh reports true get their row changed or a
					// new tag entry created, using the rows selected once above.
					if (descriptor.RefreshTagDescriptorType())
					{
						tagDescriptorTable.ChangeTagDescriptorTypeOrCreateNewTagEntry(tagDescriptorRows, descriptor, taggedObjectId, owner);
					}
				}

				ConditionsLogTable conditionLogTable = dataBaseService.ConditionsLogTable;
				if (conditionLogTable == null)
				{
					conditionLogTable = new ConditionsLogTable(dataBaseService.DataStore);
				}
			}

			base.OnProjectItemChanged();
		}

		/// <summary>
		/// Must run before TagDescriptors is used. It creates the collection over the merged list
		/// and registers each tag as a child of the owner.
		/// </summary>
		internal void Initialize()
		{
			m_tagDescriptors = new TagDescriptorCollection(this, TagDescriptorList);
			foreach (TagDescriptor td in TagDescriptorList)
			{
				Owner.RegisterChild(td);
			}
		}

        private void OnTagDescriptorRemoved(ProjectItemBoundObject item)
        {
            // Without a project item the removal has no database side, so it returns without
            // error.
            if (this.ProjectItem == null)
            {
                return;
            }

            TagDescriptor tagDescriptor = item as TagDescriptor;
            if (tagDescriptor == null)
            {
                throw new ArgumentException(Strings.Argument_must_have_TagDescriptor_type);
            }

            if (Owner != null && Owner.Owner != null)
            {
                Guid taggedObjectId;
                TagDescriptorTable tagsTable;

                this.ObtainTagDescriptorTableAndObjectId(out tagsTable, out taggedObjectId);

                if (tagsTable != null)
                {
                    tagsTable.OnTagRemoved(taggedObjectId, tagDescriptor);
                }
            }
        }

		private void OnTagDescriptorAdded(ProjectItemBoundObject item)
		{
			if (this.ProjectItem == null)
			{
				return;
			}

			TagDescriptor tagDescriptor = item as TagDescriptor;
			if (tagDescriptor != null)
			{
				if (Owner != null && Owner.Owner != null)
				{
					Guid taggedObjectId;
					TagDescriptorTable tagsTable;

					this.ObtainTagDescriptorTableAndObjectId(out tagsTable, out taggedObjectId);

					if (tagsTable != null)
					{
						tagsTable.OnTagAdded(taggedObjectId, tagDescriptor, (TaggedObject)Owner);
					}
				}
			}
			else
			{
				throw new ArgumentException(Strings.ArgumentMustBeTagDescriptor, "item");
			}
		}

		private void ObtainTagDescriptorTableAndObjectId(out TagDescriptorTable tagsTable, out Guid taggedObjectId)
		{
			// The out values start as null and Guid.Empty, so when there is no database service
			// callers see a null table and skip the update.
			tagsTable = null;
			taggedObjectId = Guid.Empty;

			IDataBaseService dataBaseService = (IDataBaseService)GetService(typeof(IDataBaseService));
			if (dataBaseService == null)
			{
				return;
			}

			tagsTable = dataBaseService.TagDescriptorTable;
			if (tagsTable == null)
			{
				tagsTable = new TagDescriptorTable(dataBaseService.DataStore);
			}

			// The object id comes from the owner's owner, which the cast requires to be an
			// ObjectTreeNode.
			taggedObjectId = ((ObjectTreeNode)Owner.Owner).Id;
		}

		private IList<TagDescriptor> CreateTagDescriptorListForSerialization()
		{
			List<TagDescriptor> list = new List<TagDescriptor>(TagDescriptorList.Count);
			foreach (TagDescriptor td in TagDescriptorList)
			{
				if (!td.IsLibrary)
				{
					list.Add(td);
				}
			}

			return list;
		}

		private IList CreateTagBinderDeserializatioInfoListForSerialization()
		{
			// Unlike the saved tag list, library tags are included here, so their binders can be
			// put back after AssignLibraryPart re-adds them.
			List<TagBinderDeserializationInfo> list = new List<TagBinderDeserializationInfo>(TagDescriptorList.Count);
			foreach (TagDescriptor td in TagDescriptorList)
			{
				if (td.TagBinder != null)
				{
					list.Add(new TagBinderDeserializationInfo(td.Name, td.TagBinderInternal));
				}
			}

			return list;
		}

		private void ApplyTagBinderList(IList list)
		{
			if (list == null)
			{
				return;
			}

			// A saved binder is dropped when the name lookup yields null, so binders of tags that
			// no longer exist are lost silently.
			foreach (TagBinderDeserializationInfo tdi in list)
			{
				TagDescriptor td = TagDescriptors[tdi.TagName];
				if (td != null && td.TagBinderInternal == null)
				{
					td.TagBinderInternal = tdi.TagBinder;
				}
			}
		}

		private void EnsureListIsFilled()
		{
			if (m_tagDescriptorListForDeserialization != null)
			{
				// Items are appended without a duplicate check, on top of anything already in the
				// typed list.
				for (int i = 0; i < m_tagDescriptorListForDeserialization.Count; ++i)
				{
					m_tagDescriptorList.Add((TagDescriptor)m_tagDescriptorListForDeserialization[i]);
				}

				m_tagDescriptorListForDeserialization = null;
			}
		}
	}
}
