/*
 * Keeps a database table that maps each tagged object tree node and tag name to the Guid of the
 * tag's type, and keeps the per-type TagTable in step with it. A row's record id is also the key
 * of the tag in the TagTable of its type. Every create, delete or type change therefore touches
 * both tables: RemoveTag on the old type table, and EnsureTagExists or AddTag on the new one. When
 * a tag is created again, a removed row with the same name is restored instead of a new row being
 * added, so its id is kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.DataBase;
using Ralvatix.DataBase.DataTypes;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.DataBase
{
	public class TagDescriptorTable
	{
		public const string TableName = "TagDescriptorTable";
		/// <summary>
		/// These indices must stay in step with the order in which the constructor adds the three
		/// columns.
		/// </summary>
		public const int TaggedObjectTreeNodeGuidFieldIndex = 1;
		public const int TagNameFieldIndex = 2;
		public const int TagTypeGuidFieldIndex = 3;

		private const int TagNameSize = 256;

		private readonly DataStore m_dataStore;
		private readonly Table m_table;

		public TagDescriptorTable(DataStore dataStore)
		{
			Constraints.CheckNotNull(dataStore, "dataStore");

			m_dataStore = dataStore;
			m_table = m_dataStore.Tables[TableName];

			// On a store without this table, its description is added first; the table is then
			// fetched again from Tables so that m_table refers to the instance the store created.
			if (m_table == null)
			{
				var table = new TableDescription(TableName);
				table.ColumnDescriptions.Add(new ColumnDescription("TaggedObjectTreeNodeGuid",
				                                                   new DataTypeGuid(), false));
				table.ColumnDescriptions.Add(new ColumnDescription("TagName",
				                                                   new DataTypeString(TagNameSize), false));
				table.ColumnDescriptions.Add(new ColumnDescription("TagTypeGuid",
				                                                   new DataTypeGuid(), false));

				m_dataStore.TableDescriptions.Add(table);

				m_table = m_dataStore.Tables[TableName];
			}
		}

		public TagDescriptorRow[] Select(Guid nodeId)
		{
			long[] indices = m_table.Select(TaggedObjectTreeNodeGuidFieldIndex, nodeId);
			var result = new TagDescriptorRow[indices.Length];

			for (int i = 0; i < indices.Length; i++)
			{
				result[i] = new TagDescriptorRow(
					indices[i],
					m_table.GetCellString(indices[i], TagNameFieldIndex),
					m_table.GetCellGuid(indices[i], TagTypeGuidFieldIndex));
			}

			return result;
		}

		/// <summary>
		/// Keyed by tag name; if two rows of the node share a name, the later one in the Select
		/// result replaces the earlier.
		/// </summary>
		public IDictionary<string, TagDescriptorRow> SelectInDictionary(Guid nodeId)
		{
			long[] indices = m_table.Select(TaggedObjectTreeNodeGuidFieldIndex, nodeId);
			var result = new Dictionary<string, TagDescriptorRow>(indices.Length);

			for (int i = 0; i < indices.Length; i++)
			{
				string name = m_table.GetCellString(indices[i], TagNameFieldIndex);
				result[name] = new TagDescriptorRow(
					indices[i],
					name,
					m_table.GetCellGuid(indices[i], TagTypeGuidFieldIndex));
			}

			return result;
		}

		/// <summary>
		/// Brings the node's rows in line with the object's descriptors. Names found in both are
		/// refined; rows whose name is gone are removed from this table and from their type's
		/// TagTable; new names get a fresh or restored entry. If the object has two descriptors
		/// with the same name, only the last is kept.
		/// </summary>
		public void UpdateFromTaggedObject(Guid objectId, TaggedObject taggedObject)
		{
			IDictionary<string, TagDescriptorRow> rows = SelectInDictionary(objectId);
			var tagDescriptors = new Dictionary<string, TagDescriptor>(taggedObject.TagDescriptors.Count);

			foreach (TagDescriptor td in taggedObject.TagDescriptors)
			{
				tagDescriptors[td.Name] = td;
			}

			foreach (KeyValuePair<string, TagDescriptorRow> kvp in rows)
			{
				TagDescriptor td;

				if (tagDescriptors.TryGetValue(kvp.Key, out td))
				{
					RefineTagEntry(taggedObject, td, kvp.Value);
				}
				else
				{
					m_table.RemoveRow(kvp.Value.Id);
					new TagTable(m_dataStore, kvp.Value.TypeId).RemoveTag(kvp.Value.Id);
				}
			}

			foreach (KeyValuePair<string, TagDescriptor> kvp in tagDescriptors)
			{
				if (!rows.ContainsKey(kvp.Key))
				{
					CreateTagEntry(kvp.Value, objectId, taggedObject);
				}
			}
		}

		public void OnTagDescriptorTypeChanged(TagDescriptor tagDescriptor)
		{
			// The explicit casts need the descriptor's owner to be a TaggedObject whose own owner
			// is an ObjectTreeNode; otherwise an InvalidCastException is thrown.
			Guid id = ((ObjectTreeNode) tagDescriptor.Owner.Owner).Id;
			TagDescriptorRow[] rows = Select(id);
			ChangeTagDescriptorTypeOrCreateNewTagEntry(rows, tagDescriptor, id, (TaggedObject) tagDescriptor.Owner);
		}

		/// <summary>
		/// Scans the rows and changes the type of the first one that has the descriptor's name;
		/// when none matches, a new entry is created.
		/// </summary>
		internal void ChangeTagDescriptorTypeOrCreateNewTagEntry(IEnumerable<TagDescriptorRow> tagRows,
		                                                         TagDescriptor tagDescriptor,
		                                                         Guid parentObjectId, INamed parentObject)
		{
			bool found = false;

			foreach (TagDescriptorRow tagRow in tagRows)
			{
				if (tagRow.Name.Equals(tagDescriptor.Name))
				{
					found = true;
					ChangeTagDescriptorType(tagRow, tagDescriptor, parentObject);
					break;
				}
			}

			if (!found)
			{
				CreateTagEntry(tagDescriptor, parentObjectId, parentObject);
			}
		}

		internal void ChangeTagDescriptorTypeOrCreateNewTagEntry(IDictionary<string, TagDescriptorRow> tagRows,
		                                                         TagDescriptor tagDescriptor,
		                                                         Guid parentObjectId, INamed parentObject)
		{
			bool found = false;
			TagDescriptorRow row;

			if (tagRows.TryGetValue(tagDescriptor.Name, out row))
			{
				found = true;
				ChangeTagDescriptorType(row, tagDescriptor, parentObject);
			}

			if (!found)
			{
				CreateTagEntry(tagDescriptor, parentObjectId, parentObject);
			}
		}

		/// <summary>
		/// An entry that already exists for this node and name is refined instead of duplicated.
		/// </summary>
		public void OnTagAdded(Guid objectId, TagDescriptor tagDescriptor, TaggedObject taggedObject)
		{
			TagDescriptorRow row;
			bool found = FindTagEntry(objectId, tagDescriptor.Name, out row);

			if (found)
			{
				RefineTagEntry(taggedObject, tagDescriptor, row);
				return;
			}

			CreateTagEntry(tagDescriptor, objectId, taggedObject);
		}

		public void OnTagsAdded<T>(Guid objectId, IList<T> tags, TaggedObject taggedObject) where T : TagDescriptor
		{
			OnTagsAdded(objectId, tags, taggedObject, null, null);
		}

		public void OnTagsAdded<T>(Guid objectId, IList<T> tags, TaggedObject taggedObject,
		                           string attributeName, IList<AttributeValue> valuesToSet) where T : TagDescriptor
		{
			OnTagsAdded(objectId, tags, taggedObject, attributeName, valuesToSet, string.Empty);
		}

		public void OnTagsAdded<T>(Guid objectId, IList<T> tags, TaggedObject taggedObject,
		                           string attributeName, IList<AttributeValue> valuesToSet, string stepNamePrefix) where T : TagDescriptor
		{
			if (tags.Count == 0) return;

			var names = new Dictionary<string, string>(tags.Count);

			foreach (T tag in tags)
			{
				names[tag.Name] = tag.Name;
			}

			var matchedNames = new Dictionary<string, TagDescriptorRow>();
			Column nameColumn = m_table.GetColumn(TagNameFieldIndex);
			Column objectIdColumn = m_table.GetColumn(TaggedObjectTreeNodeGuidFieldIndex);
			Column typeColumn = m_table.GetColumn(TagTypeGuidFieldIndex);

			// One pass over the records collects the existing rows of this node whose names are
			// wanted; the predicate fills matchedNames and always returns false.
			m_table.Select(
				index =>
				{
					string name = nameColumn.GetString(index);

					if (names.ContainsKey(name) && objectIdColumn.GetGuid(index) == objectId)
					{
						matchedNames[name] = new TagDescriptorRow(m_table.GetRecordIdByIndex(index), name,
						                                          typeColumn.GetGuid(index));
					}

					return false;
				});

			// Removed rows are read once here and shared by every CreateTagEntry call in the loop.
			TagDescriptorRow[] deletedRows = SelectDeleted(objectId);

			for (int i = 0; i < tags.Count; i++)
			{
				// A cancellation stops the loop at once, leaving the remaining tags unprocessed
				// and keeping the ones already handled.
				if (LongProcessUIStateRegistrator.IsCancelled) return;

				T tag = tags[i];
				string stepName = tag.Name;

				// With the prefix "Import" and the tag "T1", the step is shown as "Import T1".
				if (!string.IsNullOrEmpty(stepNamePrefix))
				{
					stepName = string.Format("{0} {1}", stepNamePrefix, tag.Name);
				}

				LongProcessUI.DoStep(stepName);

				long id;
				TagDescriptorRow row;

				if (matchedNames.TryGetValue(tag.Name, out row))
				{
					RefineTagEntry(taggedObject, tag, row);
					id = row.Id;
				}
				else
				{
					id = CreateTagEntry(tag, objectId, taggedObject, deletedRows);
				}

				// valuesToSet is indexed in parallel with tags, so when attributeName is set it
				// needs at least tags.Count values. Each tag also needs a non-null
				// TagDescriptorType for the type table lookup.
				if (!string.IsNullOrEmpty(attributeName))
				{
					AttributeValue attributeValue = valuesToSet[i];
					var tagTable = new TagTable(m_dataStore, tag.TagDescriptorType.Id);
					tagTable.SetAttributeValuePlain(id, attributeName, ref attributeValue);
				}
			}
		}

		public void OnTagRemoved(Guid objectId, TagDescriptor tagDescriptor)
		{
			TagDescriptorRow row;

			if (FindTagEntry(objectId, tagDescriptor.Name, out row))
			{
				DeleteTagEntry(row);
			}
		}

		public void RemoveTaggedObject(ObjectTreeNode node)
		{
			Constraints.CheckNotNull(node, "node");

			TagDescriptorRow[] rows = Select(node.Id);

			foreach (TagDescriptorRow row in rows)
			{
				DeleteTagEntry(row);
			}
		}

		/// <summary>
		/// Only the first row of the node named oldName is renamed; the type's TagTable is keyed by
		/// row id and needs no change.
		/// </summary>
		public void RenameTagDescriptor(string newName, string oldName, Guid parentObjectId)
		{
			TagDescriptorRow[] tagRows = Select(parentObjectId);

			foreach (TagDescriptorRow tagRow in tagRows)
			{
				if (tagRow.Name.Equals(oldName))
				{
					m_table.SetCell(tagRow.Id, TagNameFieldIndex, newName);
					break;
				}
			}
		}

		/// <summary>
		/// Rows of the removed type are kept; only their type Guid is set to Guid.Empty.
		/// </summary>
		public void OnTagDescriptorTypeRemoved(Guid tagDescriptorTypeId)
		{
			long[] ids = m_table.Select(TagTypeGuidFieldIndex, tagDescriptorTypeId);

			foreach (long id in ids)
			{
				m_table.SetCell(id, TagTypeGuidFieldIndex, Guid.Empty);
			}
		}

		/// <summary>
		/// Throws on an empty name or id. Returns the first row with that name whose node Guid
		/// equals id, or -1 when there is none.
		/// </summary>
		public long GetTagRowId(Guid id, string name)
		{
			Constraints.CheckNotNullOrEmpty(name, "name");

			if (id==Guid.Empty)
			{
				throw new ArgumentException(Strings.ArgumentEmpty, "id");
			}

			long[] rows = m_table.Select(TagNameFieldIndex, name);

			foreach (long row in rows)
			{
				Guid objectId = m_table.GetCellGuid(row, TaggedObjectTreeNodeGuidFieldIndex);

				if (objectId==id)
				{
				    return row;
				}
			}

			return -1;
		}

		public Guid GetTagTypeId(long tagRowId)
		{
			return m_table.GetCellGuid(tagRowId, TagTypeGuidFieldIndex);
		}

		/// <summary>
		/// Does nothing when the node has no entry for the descriptor's name; otherwise it forwards
		/// to the TagTable of the stored type id.
		/// </summary>
		public void OnTaggedObjectReloading(Guid taggedObjectId, TagDescriptor tagDescriptor)
		{
			TagDescriptorRow row;

			if (FindTagEntry(taggedObjectId, tagDescriptor.Name, out row))
			{
				var tagTable = new TagTable(m_dataStore, row.TypeId);
				tagTable.OnTaggedObjectReloading(row.Id, tagDescriptor.TagDescriptorType);
			}
		}

		/// <summary>
		/// Selects by name and keeps the first row owned by objectId. On a miss, row is a default
		/// TagDescriptorRow and the result is false.
		/// </summary>
		private bool FindTagEntry(Guid objectId, string tagName, out TagDescriptorRow row)
		{
			long[] rows = m_table.Select(TagNameFieldIndex, tagName);

			foreach (long id in rows)
			{
				Guid nodeGuid = m_table.GetCellGuid(id, TaggedObjectTreeNodeGuidFieldIndex);

				if (nodeGuid == objectId)
				{
					Guid tagTypeGuid = m_table.GetCellGuid(id, TagTypeGuidFieldIndex);
					row = new TagDescriptorRow(id, tagName, tagTypeGuid);
					return true;
				}
			}

			row = new TagDescriptorRow();

			return false;
		}

		private void ChangeTagDescriptorType(TagDescriptorRow tagDescriptorRow, TagDescriptor tagDescriptor,
		                                     INamed taggedObject)
		{
			Guid ownerGuid = tagDescriptorRow.TypeId;
			Guid newOwnerGuid;
			bool success = DataBaseUtilities.GetTagDescriptorTypeId(taggedObject, tagDescriptor,
			                                                        out newOwnerGuid);

			if (success && ownerGuid == newOwnerGuid)
			{
				return;
			}

			// Type tables are named by the string form of the type Guid; the tag is removed from
			// the old table only when that table exists.
			if (ownerGuid != Guid.Empty && m_dataStore.Tables[ownerGuid.ToString()] != null)
			{
				var tagTable = new TagTable(m_dataStore, ownerGuid);
				tagTable.RemoveTag(tagDescriptorRow.Id);
			}

			// With a resolved type, the new type's table is updated, the tag is ensured in it, and
			// the row points to it. Otherwise the row stays but its type Guid is cleared.
			if (success)
			{
				var tagTable = new TagTable(m_dataStore, tagDescriptor.TagDescriptorType);
				tagTable.Update();
				tagTable.EnsureTagExists(tagDescriptorRow.Id);

				m_table.SetCell(tagDescriptorRow.Id, TagTypeGuidFieldIndex, newOwnerGuid);
			}
			else
			{
				m_table.SetCell(tagDescriptorRow.Id, TagTypeGuidFieldIndex, Guid.Empty);
			}
		}

		/// <summary>
		/// Removes the row, and the tag with the same id from its type's table.
		/// </summary>
		private void DeleteTagEntry(TagDescriptorRow row)
		{
			m_table.RemoveRow(row.Id);
			var tagTable = new TagTable(m_dataStore, row.TypeId);
			tagTable.RemoveTag(row.Id);
		}

		/// <summary>
		/// Leaves everything unchanged when the descriptor's type can't be resolved. A changed type
		/// moves the tag from the old type table to the new one and stores the new Guid; an
		/// unchanged type only makes sure the tag exists in its table.
		/// </summary>
		private void RefineTagEntry(INamed taggedObject, TagDescriptor tagDescriptor, TagDescriptorRow row)
		{
			Guid newTypeId;
			TagDescriptorType tagDescriptorType;
			bool found = DataBaseUtilities.GetTagDescriptorTypeId(taggedObject, tagDescriptor,
			                                                      out newTypeId, out tagDescriptorType);

			if (found)
			{
				if (!row.TypeId.Equals(newTypeId))
				{
					var tagTable = new TagTable(m_dataStore, row.TypeId);
					tagTable.RemoveTag(row.Id);
					var newTagTable = new TagTable(m_dataStore, tagDescriptorType);
					newTagTable.EnsureTagExists(row.Id);
					m_table.SetCell(row.Id, TagTypeGuidFieldIndex, newTypeId);
				}
				else
				{
					var tagTable = new TagTable(m_dataStore, tagDescriptorType);
					tagTable.EnsureTagExists(row.Id);
				}
			}
		}

		private void CreateTagEntry(TagDescriptor tagDescriptor, Guid objectId, INamed taggedObject)
		{
			CreateTagEntry(tagDescriptor, objectId, taggedObject, SelectDeleted(objectId));
		}

		private long CreateTagEntry(TagDescriptor tagDescriptor, Guid objectId, INamed taggedObject,
		                            IEnumerable<TagDescriptorRow> deletedRows)
		{
			Guid tagTableGuid;
		    Guid tableGuid;

		    TagDescriptorType type_;
            bool found = DataBaseUtilities.GetTagDescriptorTypeId(taggedObject, tagDescriptor, out tableGuid, out type_);

		    tagTableGuid = tableGuid;

			bool undid = false;
			long id = -1;

			// A removed row is restored when its name matches and either the type is unresolved or
			// the stored type Guid equals the resolved one. Example: a tag removed with type A and
			// added again with type A gets its old id back; added again with type B, it gets a new
			// row.
			foreach (TagDescriptorRow deletedRow in deletedRows)
			{
				if (deletedRow.Name == tagDescriptor.Name)
				{
					if (!found || (deletedRow.TypeId == tableGuid))
					{
						m_table.UndoRemoveRow(deletedRow.Id);
						id = deletedRow.Id;
						undid = true;
						break;
					}
				}
			}

			// When the type could not be resolved, a new row stores the Guid.Empty left by the
			// lookup as its type.
			if (!undid)
			{
				id = m_table.AddRow();
				m_table.SetCell(id, TagNameFieldIndex, tagDescriptor.Name);
				m_table.SetCell(id, TaggedObjectTreeNodeGuidFieldIndex, objectId);
				m_table.SetCell(id, TagTypeGuidFieldIndex, tagTableGuid);
			}

            // The type table gets the tag only when the type was resolved; a restored row also
            // gets AddTag here.
            if (found && id != -1)
            {
                var newTable = new TagTable(m_dataStore, type_);
                newTable.AddTag(id);
            }

			return id;
		}

		/// <summary>
		/// Works like Select, but over removed rows, which CreateTagEntry can bring back with
		/// UndoRemoveRow.
		/// </summary>
		private TagDescriptorRow[] SelectDeleted(Guid nodeId)
		{
			long[] indices = m_table.SelectDeleted(TaggedObjectTreeNodeGuidFieldIndex, nodeId);
			var result = new TagDescriptorRow[indices.Length];

			for (int i = 0; i < indices.Length; i++)
			{
				result[i] = new TagDescriptorRow(
					indices[i],
					m_table.GetCellString(indices[i], TagNameFieldIndex),
					m_table.GetCellGuid(indices[i], TagTypeGuidFieldIndex));
			}

			return result;
		}
	}
}
