/*
 * Stores alarm condition records as rows of one named table in a DataStore and reads them back as
 * AlarmLogItem objects. The constructor creates the table with a fixed set of columns if the store
 * has no table of that name; after that, every cell read or write finds its column by name through
 * GetColumnIndex. Lookups either ask the table for row ids that match one column value, or walk
 * m_table.Index and skip deleted rows. The full scans, SaveCondition and GetSavedConditionById run
 * inside a Lock on m_table.Synchronizer. Times read back with Kind Unspecified are relabelled as
 * Utc without changing their ticks.
 */
using System;
using System.Collections.Generic;
using Ralvatix.DataBase;
using Ralvatix.DataBase.DataTypes;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.DataBase
{
    /// <summary>
    /// Wraps a single DataStore table; all state is the store and table references captured in the
    /// constructor, so every instance built on the same store works on the same rows.
    /// </summary>
    public class ConditionsLogTable
    {
        /// <summary>
        /// Key used both to look the table up in m_dataStore.Tables and to name the
        /// TableDescription created when the table is missing.
        /// </summary>
        public const string TableName = "ConditionsLogTable";
        public const int TaggedObjectTreeNodeGuidFieldIndex = 1;
        public const int TagNameFieldIndex = 2;
        public const int TagTypeGuidFieldIndex = 3;
        /// <summary>
        /// Maximum string length for the tree node, tag name and source id columns.
        /// </summary>
        private const int TagNameSize = 256;
        /// <summary>
        /// Each "Suffix" constant is the complete column name passed to ColumnDescription and to
        /// IndexByName, not a fragment added to some other name.
        /// </summary>
        private const string RowIdColumnNameSuffix = "{A3419015-36E9-478b-BB1C-525A64BD9B6D}";
        private const string TaggedObjectTreeNodeGuidColumnNameSuffix = "{356E78BE-5DF3-4b4a-B7EB-06BD8ED7D7EE}";
        private const string TagNameColumnNameSuffix = "{C1289AEE-8C86-4823-B8F2-C6D87F92516D}";
        private const string LastChangingTimeColumnNameSuffix = "{2D8CF4C9-3E01-4e29-982F-728EEA9BB64B}";
        private const string LastAckTimeColumnNameSuffix = "{910FCE66-8E89-4827-8BA9-EB7214DEC192}";
        private const string SourceIdColumnNameSuffix = "{F9D85CCA-DFB5-4db3-B0A6-E08FA6B3A221}";
        private const string MessageColumnNameSuffix = "{8D357A83-AE90-4a95-B1CE-21DF229E587A}";
        private const string ActiveColumnNameSuffix = "{0901C339-1CDB-4675-97AE-5B36E62E685B}";
        private const string AckedColumnNameSuffix = "{DBDC3F38-C9F6-4783-8D5B-7148DF7632E1}";
        private const string CategoryColumnNameSuffix = "{D502DDA1-9FD6-4373-B6F6-72BD2CCE5DFD}";
        private const string GroupIdColumnNameSuffix = "{AE740A7B-FA93-47c9-9F02-58B7A53DDBD8}";
        private const string AlarmParameterValueColumnNameSuffix = "{046212A4-C550-4853-8E12-62EDCC4B0A3B}";
        private const string AcknowledgerIdColumnNameSuffix = "{E3E7AC46-5FC5-4313-AAA4-993D9C504D7D}";
        private const string CommentColumnNameSuffix = "{F4319CDE-32E1-44a2-93B5-D69E5B148AEF}";
        private const string ActiveSubConditionColumnNameSuffix = "{B130294E-868A-437a-923A-28D048664DBD}";
        private const string ConditionTypeNameColumnNameSuffix = "{5E01F3F1-A073-4aa5-8490-9D7B598CB06B}";
        /// <summary>
        /// String length limits used when the columns are created; ActiveSubCondLehgth also sizes
        /// the ConditionTypeName column.
        /// </summary>
        private const int ActiveSubCondLehgth = 256;
        private const int AcknowledgerIdLehgth = 30;
        private const int CommentLehgth = 256;
        private const int MessageLength = 256;
        public const int MaxRowsCount = 10000;
        /// <summary>
        /// Kept only so the constructor can look up or register the table; later methods go through
        /// m_table.
        /// </summary>
        private readonly DataStore m_dataStore;
        /// <summary>
        /// Set once in the constructor; m_table.Owner is the table's description, which
        /// GetColumnIndex searches to turn column names into indexes.
        /// </summary>
        private readonly Table m_table;
        
        /// <summary>
        /// Gets the table named TableName from the store, or, if there is none, builds a
        /// description with sixteen columns, registers it and looks the table up again. An existing
        /// table is used as it is: its columns are not checked here, so a missing column only shows
        /// up later when GetColumnIndex is asked for it.
        /// </summary>
        public ConditionsLogTable(DataStore dataStore)
        {
            // Rejects a null store before any member is touched, so m_dataStore is never null
            // afterwards.
            Constraints.CheckNotNull(dataStore, "dataStore");
            m_dataStore = dataStore;
            m_table = m_dataStore.Tables[TableName];
            if (m_table == null)
            {
                // A new description starts with no columns of its own, so each check below adds
                // its column; a column name is added at most once.
                TableDescription descriptoin = new TableDescription(TableName);

                // GUID column that holds each record's Id; lookups and deletes by id, and the Id
                // of every item read back, use this column.
                if (descriptoin.ColumnDescriptions[RowIdColumnNameSuffix] == null)
                {
                    descriptoin.ColumnDescriptions.Add(new ColumnDescription(RowIdColumnNameSuffix,
                                                                             new DataTypeGuid()));
                }
                if (descriptoin.ColumnDescriptions[TaggedObjectTreeNodeGuidColumnNameSuffix] == null)
                {
                    // The tree node id is stored as text up to TagNameSize characters, and
                    // comparisons in the scan methods are plain string equality.
                    descriptoin.ColumnDescriptions.Add(new ColumnDescription(TaggedObjectTreeNodeGuidColumnNameSuffix, 
                        new DataTypeString(TagNameSize)));
                }
                if (descriptoin.ColumnDescriptions[TagNameColumnNameSuffix] == null)
                {
                    descriptoin.ColumnDescriptions.Add(new ColumnDescription(TagNameColumnNameSuffix, 
                        new DataTypeString(TagNameSize)));
                }

                // Both time columns hold DateTime values; reads later relabel an Unspecified Kind
                // as Utc.
                if (descriptoin.ColumnDescriptions[LastChangingTimeColumnNameSuffix] == null)
                {
                    descriptoin.ColumnDescriptions.Add(new ColumnDescription(LastChangingTimeColumnNameSuffix, 
                        new DataTypeDateTime()));
                }
                if (descriptoin.ColumnDescriptions[LastAckTimeColumnNameSuffix] == null)
                {
                    descriptoin.ColumnDescriptions.Add(new ColumnDescription(LastAckTimeColumnNameSuffix,
                        new DataTypeDateTime()));
                }
                if (descriptoin.ColumnDescriptions[SourceIdColumnNameSuffix] == null)
                {
                    descriptoin.ColumnDescriptions.Add(new ColumnDescription(SourceIdColumnNameSuffix,
                        new DataTypeString(TagNameSize)));
                }
                if (descriptoin.ColumnDescriptions[MessageColumnNameSuffix] == null)
                {
                    descriptoin.ColumnDescriptions.Add(new ColumnDescription(MessageColumnNameSuffix,
                        new DataTypeString(MessageLength)));
                }
                // The Active and Acked flags are stored as booleans and copied to items unchanged;
                // no method here filters on them.
                if (descriptoin.ColumnDescriptions[ActiveColumnNameSuffix] == null)
                {
                    descriptoin.ColumnDescriptions.Add(new ColumnDescription(ActiveColumnNameSuffix,
                        new DataTypeBoolean()));
                }
                if (descriptoin.ColumnDescriptions[AckedColumnNameSuffix] == null)
                {
                    descriptoin.ColumnDescriptions.Add(new ColumnDescription(AckedColumnNameSuffix,
                        new DataTypeBoolean()));
                }
                // Category and GroupId are Int32 columns; the composite Select compares them with
                // ==.
                if (descriptoin.ColumnDescriptions[CategoryColumnNameSuffix] == null)
                {
                    descriptoin.ColumnDescriptions.Add(new ColumnDescription(CategoryColumnNameSuffix,
                        new DataTypeInt32()));
                }
                if (descriptoin.ColumnDescriptions[GroupIdColumnNameSuffix] == null)
                {
                    descriptoin.ColumnDescriptions.Add(new ColumnDescription(GroupIdColumnNameSuffix, 
                        new DataTypeInt32()));
                }
                // Only a double is stored for the parameter value; SaveCondition writes
                // AlarmParameterValue.AsDouble and reads wrap the double in a new AttributeValue.
                if (descriptoin.ColumnDescriptions[AlarmParameterValueColumnNameSuffix] == null)
                {
                    descriptoin.ColumnDescriptions.Add(new ColumnDescription(AlarmParameterValueColumnNameSuffix,
                        new DataTypeDouble()));
                }
                if (descriptoin.ColumnDescriptions[AcknowledgerIdColumnNameSuffix] == null)
                {
                    descriptoin.ColumnDescriptions.Add(new ColumnDescription(AcknowledgerIdColumnNameSuffix,
                        new DataTypeString(AcknowledgerIdLehgth)));
                }
                if (descriptoin.ColumnDescriptions[CommentColumnNameSuffix] == null)
                {
                    descriptoin.ColumnDescriptions.Add(new ColumnDescription(CommentColumnNameSuffix, new DataTypeString(CommentLehgth)));
                }
                if (descriptoin.ColumnDescriptions[ActiveSubConditionColumnNameSuffix] == null)
                {
                    descriptoin.ColumnDescriptions.Add(new ColumnDescription(ActiveSubConditionColumnNameSuffix, 
                        new DataTypeString(ActiveSubCondLehgth)));
                }
                if (descriptoin.ColumnDescriptions[ConditionTypeNameColumnNameSuffix] == null)
                {
                    // The condition type column takes its length limit from ActiveSubCondLehgth,
                    // so it has the same 256-character limit.
                    descriptoin.ColumnDescriptions.Add(new ColumnDescription(ConditionTypeNameColumnNameSuffix,
                        new DataTypeString(ActiveSubCondLehgth)));
                }
                // Registering the description with the store is the step that follows the failed
                // lookup, and it happens only after every column has been added.
                m_dataStore.TableDescriptions.Add(descriptoin);
                // Looked up again because the first lookup returned null; after this, methods use
                // m_table without checking it for null.
                m_table = m_dataStore.Tables[TableName];
            }
        }

        /// <summary>
        /// Turns a column name into its index in the table's description, and is called once for
        /// each cell read or written. Only the Comment column gets special handling: if an existing
        /// table lacks it, the column is added to m_table.Owner and the lookup is repeated. Any
        /// other missing column throws an ObjectModelException whose message includes the table
        /// name and the column name.
        /// </summary>
        private int GetColumnIndex(string columnSuffix)
        {
            int index = m_table.Owner.ColumnDescriptions.IndexByName(columnSuffix);
            // Adding the Comment column when it is missing lets tables whose descriptions lack it
            // keep working rather than throwing.
            if (columnSuffix == CommentColumnNameSuffix && index == -1)
            {
                if (m_table.Owner.ColumnDescriptions[CommentColumnNameSuffix] == null)
                {
                    m_table.Owner.ColumnDescriptions.Add(new ColumnDescription(CommentColumnNameSuffix, new DataTypeString(CommentLehgth)));
                }
                // Looked up again after the Add; if it is still -1, the check below throws.
                index = m_table.Owner.ColumnDescriptions.IndexByName(columnSuffix);
            }
            // The only failure path; callers never get -1 back, so they can use the result as a
            // column index directly.
            if (index == -1)
            {
                throw new ObjectModelException(StringUtilities.Format(Strings.ColumnNotFound, m_table.Name, columnSuffix));
            }
            return index;
        }

        /// <summary>
        /// Returns one item for each row whose tree node column matches nodeId, in the order the
        /// table returns the row ids; it returns an empty array when nothing matches.
        /// </summary>
        public IAlarmLogItem[] Select(Guid nodeId)
        {
            long[] rowIds = m_table.Select(GetColumnIndex(TaggedObjectTreeNodeGuidColumnNameSuffix), nodeId);
            return GetItemsByRowIds(rowIds);
        }

        /// <summary>
        /// Filters in stages. First it takes every row whose source id is in sourceIds, then keeps
        /// those whose Category is in categoryIds, then keeps those whose GroupId is in groupIds,
        /// and returns the narrowest stage that is not empty. Example: sources give items with
        /// categories 1, 2 and 2; categoryIds {2} keeps two items; if groupIds {5} matches neither,
        /// those two category matches are returned. It returns null, not an empty array, when no
        /// source id matches.
        /// </summary>
        public IAlarmLogItem[] Select(string[] sourceIds, int[] categoryIds, int[] groupIds)
        {
            List<IAlarmLogItem> selecterSourceIdsAlarms = new List<IAlarmLogItem>();

            // Each entry in sourceIds is queried on its own, so repeating an id adds the same rows
            // twice; a null sourceIds throws when it is enumerated.
            foreach (string sourceId in sourceIds)
            {
                long[] rowIds = m_table.Select(GetColumnIndex(SourceIdColumnNameSuffix), sourceId);
                selecterSourceIdsAlarms.AddRange(GetItemsByRowIds(rowIds));
            }

            List<IAlarmLogItem> selecterCategoryAlarms = new List<IAlarmLogItem>();
            // categoryIds is enumerated only when the source stage found something, so a null
            // categoryIds is reached only in that case.
            if (selecterSourceIdsAlarms.Count>0)
            {
                foreach (IAlarmLogItem itemSource in selecterSourceIdsAlarms)
                {
                    // An item is added once for each matching entry, so a category listed twice in
                    // categoryIds adds the item twice.
                    foreach (int categoryId in categoryIds)
                    {
                        if (itemSource.Category == categoryId)
                        {
                            selecterCategoryAlarms.Add(itemSource);
                        }
                    }
                }
            }
            List<IAlarmLogItem> selecterGroupAlarms = new List<IAlarmLogItem>();
            // Group filtering runs only on category matches; if no category matched, groupIds is
            // never read.
            if (selecterCategoryAlarms.Count>0)
            {
                foreach (IAlarmLogItem itemSource in selecterCategoryAlarms)
                {
                    foreach (int groupId in groupIds)
                    {
                        if (itemSource.GroupId == groupId)
                        {
                            selecterGroupAlarms.Add(itemSource);
                        }
                    }
                }
            }

            // Returns the most filtered non-empty list, falling back to earlier stages, so a
            // filter that removes every item is in effect dropped.
            if (selecterGroupAlarms.Count > 0)
            {
                return selecterGroupAlarms.ToArray();
            }

            if (selecterCategoryAlarms.Count > 0)
            {
                return selecterCategoryAlarms.ToArray();
            }

            if (selecterSourceIdsAlarms.Count > 0)
            {
                return selecterSourceIdsAlarms.ToArray();
            }
            // Reached only when the source stage was empty, whatever the other arrays hold.
            return null;
        }

        /// <summary>
        /// Single-column queries: SelectBySourceId, SelectByCategory, SelectByGroupId and
        /// Select(tagName) each match one column exactly and build their items through
        /// GetItemsByRowIds.
        /// </summary>
        public IAlarmLogItem[] SelectBySourceId(string sourceId)
        {
            long[] rowIds = m_table.Select(GetColumnIndex(SourceIdColumnNameSuffix), sourceId);
            return GetItemsByRowIds(rowIds);
        }

        public IAlarmLogItem[] SelectByCategory(int categoryId)
        {
            long[] rowIds = m_table.Select(GetColumnIndex(CategoryColumnNameSuffix), categoryId);
            return GetItemsByRowIds(rowIds);
        }

        public IAlarmLogItem[] SelectByGroupId(int groupId)
        {
            long[] rowIds = m_table.Select(GetColumnIndex(GroupIdColumnNameSuffix), groupId);
            return GetItemsByRowIds(rowIds);
        }


        public IAlarmLogItem[] Select(string tagName)
        {
            long[] rowIds = m_table.Select(GetColumnIndex(TagNameColumnNameSuffix), tagName);
            return GetItemsByRowIds(rowIds);
        }

        /// <summary>
        /// Builds one AlarmLogItem for each row id, keeping the input order, so result[i] comes
        /// from rowIds[i] and an empty input gives an empty array. Unlike the scan methods, it does
        /// not take the table lock and does not check whether a row is deleted.
        /// </summary>
        private IAlarmLogItem[] GetItemsByRowIds(long[] rowIds)
        {
            IAlarmLogItem[] result = new IAlarmLogItem[rowIds.Length];
            for (int i = 0; i < rowIds.Length; i++)
            {
                long rowId = rowIds[i];
                IAlarmLogItem item = new AlarmLogItem();
                item.TagName = m_table.GetCellString(rowId, GetColumnIndex(TagNameColumnNameSuffix));
                item.TreeNodeId = m_table.GetCellString(rowId, GetColumnIndex(TaggedObjectTreeNodeGuidColumnNameSuffix));

                DateTime changingTime = m_table.GetCellDateTime(rowId,GetColumnIndex(LastChangingTimeColumnNameSuffix));
                // An Unspecified time is labelled Utc with the same ticks, and a Utc time is
                // copied as it is. A Local time matches neither branch, so LastChangingTime keeps
                // whatever value the new AlarmLogItem already had.
                if (changingTime.Kind == DateTimeKind.Unspecified)
                {
                    item.LastChangingTime = DateTime.SpecifyKind(changingTime, DateTimeKind.Utc);
                }
                if (changingTime.Kind == DateTimeKind.Utc)
                {
                    item.LastChangingTime = changingTime;
                }

                // The same Kind handling as above; a Local LastAckTime is likewise not assigned on
                // this path.
                DateTime lastAckTime = m_table.GetCellDateTime(rowId, GetColumnIndex(LastAckTimeColumnNameSuffix));
                if (lastAckTime.Kind == DateTimeKind.Unspecified)
                {
                    item.LastAckTime = DateTime.SpecifyKind(lastAckTime, DateTimeKind.Utc);
                }
                if (lastAckTime.Kind == DateTimeKind.Utc)
                {
                    item.LastAckTime = lastAckTime;
                }

                item.SourceId = m_table.GetCellString(rowId, GetColumnIndex(SourceIdColumnNameSuffix));
                item.Message = m_table.GetCellString(rowId, GetColumnIndex(MessageColumnNameSuffix));
                item.Active = m_table.GetCellBoolean(rowId, GetColumnIndex(ActiveColumnNameSuffix));
                item.Acked = m_table.GetCellBoolean(rowId, GetColumnIndex(AckedColumnNameSuffix));
                item.Category = m_table.GetCellInt32(rowId, GetColumnIndex(CategoryColumnNameSuffix));
                item.GroupId = m_table.GetCellInt32(rowId, GetColumnIndex(GroupIdColumnNameSuffix));
                item.AlarmParameterValue = new AttributeValue(m_table.GetCellDouble(rowId, GetColumnIndex(AlarmParameterValueColumnNameSuffix)));
                item.AcknowledgerId = m_table.GetCellString(rowId, GetColumnIndex(AcknowledgerIdColumnNameSuffix));
                item.Comment = m_table.GetCellString(rowId, GetColumnIndex(CommentColumnNameSuffix));
                item.ActiveSubCondition = m_table.GetCellString(rowId, GetColumnIndex(ActiveSubConditionColumnNameSuffix));
                item.ConditionTypeName = m_table.GetCellString(rowId, GetColumnIndex(ConditionTypeNameColumnNameSuffix));
                // Id comes from the GUID row-id column, and it is the value DeleteConditionById
                // and GetSavedConditionById look for.
                item.Id = m_table.GetCellGuid(rowId, GetColumnIndex(RowIdColumnNameSuffix));

                result[i] = item;
            }

            return result;
        }

        /// <summary>
        /// Removes every row that is not already marked deleted, holding the table lock for the
        /// whole scan.
        /// </summary>
        public void DeleteAllConditions()
        {
            using (Lock locker = new Lock(m_table.Synchronizer))
            {
                foreach (KeyValuePair<long, int> pair in m_table.Index)
                {
                    long rowId = pair.Key;
                    // The check is made on the Index entry's value, while removal below uses its
                    // key, the row id.
                    if (m_table.IsRowDeleted(pair.Value))
                    {
                        continue;
                    }
                    m_table.RemoveRow(rowId);
                }
            }
        }

        /// <summary>
        /// Asks for the row whose GUID column equals conditionId and removes it; if the lookup
        /// reports no match, nothing changes and nothing is thrown.
        /// </summary>
        public void DeleteConditionById(Guid conditionId)
        {
            int guidIndex = GetColumnIndex(RowIdColumnNameSuffix);
            long foundRowId;
            if (m_table.Select(guidIndex, conditionId, out foundRowId))
            {
                m_table.RemoveRow(foundRowId);
            }
        }

        /// <summary>
        /// Deletion uses only alarmLogItem.Id, so the id argument does not change which row is
        /// removed; a null alarmLogItem throws when Id is read.
        /// </summary>
        public void DeleteCondition(long id, IAlarmLogItem alarmLogItem)
        {
            DeleteConditionById(alarmLogItem.Id);
        }

        /// <summary>
        /// Removes every row with this source id in one RemoveRows call; the length check skips the
        /// call when nothing matched.
        /// </summary>
        public void DeleteAllConditionsBySourceId(string sourceId)
        {
            int sourceIdColumnIndex = GetColumnIndex(SourceIdColumnNameSuffix);
            long[] rowIds = m_table.Select(sourceIdColumnIndex, sourceId);
            if (rowIds.Length > 0)
            {
                m_table.RemoveRows(rowIds);
            }
        }

        /// <summary>
        /// Keeps the last two row ids the query returns for this source and removes the rest one by
        /// one. Example: five matching rows means indexes 0, 1 and 2 are removed and rowIds[3] and
        /// rowIds[4] stay; with two or fewer matches, nothing is removed. Which rows survive
        /// depends on the order in which m_table.Select returns ids.
        /// </summary>
        public void DeleteConditionsBySourceId(string sourceId)
        {
            int sourceIdColumnIndex = GetColumnIndex(SourceIdColumnNameSuffix);
            if (sourceIdColumnIndex >= 0)
            {
                long[] rowIds = m_table.Select(sourceIdColumnIndex, sourceId);
                if (rowIds.Length - 2 > 0)
                {
                    for (int i = 0; i < rowIds.Length - 2; i++)
                    {
                        long rowId = rowIds[i];
                        m_table.RemoveRow(rowId);
                    }
                }
            }
        }

        /// <summary>
        /// Appends one row and fills all sixteen columns while holding the table lock. nodeName
        /// goes into the tree node column, and every other value comes from alarm. Nothing checks
        /// for an existing row with the same Id, so saving the same alarm twice gives two rows.
        /// </summary>
        public void SaveCondition(string nodeName, IAlarmLogItem alarm)
        {
            using (Lock writeLock = new Lock(m_table.Synchronizer))
            {
                // AddRow is called before any SetCell, and all of this happens under the lock, so
                // scans that hold the same lock do not see a row whose cells are only partly set.
                long rowId = m_table.AddRow();
                m_table.SetCell(rowId, GetColumnIndex(RowIdColumnNameSuffix), alarm.Id);
                m_table.SetCell(rowId, GetColumnIndex(TaggedObjectTreeNodeGuidColumnNameSuffix), nodeName);
                m_table.SetCell(rowId, GetColumnIndex(TagNameColumnNameSuffix), alarm.TagName);
                m_table.SetCell(rowId, GetColumnIndex(LastChangingTimeColumnNameSuffix), alarm.LastChangingTime);
                m_table.SetCell(rowId, GetColumnIndex(LastAckTimeColumnNameSuffix), alarm.LastAckTime);
                m_table.SetCell(rowId, GetColumnIndex(SourceIdColumnNameSuffix), alarm.SourceId);
                m_table.SetCell(rowId, GetColumnIndex(MessageColumnNameSuffix), alarm.Message);
                m_table.SetCell(rowId, GetColumnIndex(ActiveColumnNameSuffix), alarm.Active);
                m_table.SetCell(rowId, GetColumnIndex(AckedColumnNameSuffix), alarm.Acked);
                m_table.SetCell(rowId, GetColumnIndex(CategoryColumnNameSuffix), alarm.Category);
                m_table.SetCell(rowId, GetColumnIndex(GroupIdColumnNameSuffix), alarm.GroupId);
                // Reads AsDouble, so a null AlarmParameterValue throws after the row has already
                // been added.
                m_table.SetCell(rowId, GetColumnIndex(AlarmParameterValueColumnNameSuffix), alarm.AlarmParameterValue.AsDouble);
                m_table.SetCell(rowId, GetColumnIndex(AcknowledgerIdColumnNameSuffix), alarm.AcknowledgerId);
                m_table.SetCell(rowId, GetColumnIndex(CommentColumnNameSuffix), alarm.Comment);
                m_table.SetCell(rowId, GetColumnIndex(ActiveSubConditionColumnNameSuffix), alarm.ActiveSubCondition);
                m_table.SetCell(rowId, GetColumnIndex(ConditionTypeNameColumnNameSuffix), alarm.ConditionTypeName);
            }
        }

        /// <summary>
        /// Finds the row whose GUID column equals alarmLogItemId and builds a full item from it
        /// while holding the table lock; it returns null when no row matches.
        /// </summary>
        public IAlarmLogItem GetSavedConditionById(Guid alarmLogItemId)
        {
            using (Lock writeLock = new Lock(m_table.Synchronizer))
            {
                int guidIndex = GetColumnIndex(RowIdColumnNameSuffix);
                long foundRowId;
                if (m_table.Select(guidIndex, alarmLogItemId, out foundRowId))
                {
                    AlarmLogItem alarm = new AlarmLogItem
                    {
                        TagName = m_table.GetCellString(foundRowId, GetColumnIndex(TagNameColumnNameSuffix)),
                        TreeNodeId = m_table.GetCellString(foundRowId, GetColumnIndex(TaggedObjectTreeNodeGuidColumnNameSuffix)),
                        LastChangingTime = m_table.GetCellDateTime(foundRowId, GetColumnIndex(LastChangingTimeColumnNameSuffix)),
                        LastAckTime = m_table.GetCellDateTime(foundRowId, GetColumnIndex(LastAckTimeColumnNameSuffix)),
                        SourceId = m_table.GetCellString(foundRowId, GetColumnIndex(SourceIdColumnNameSuffix)),
                        Message = m_table.GetCellString(foundRowId, GetColumnIndex(MessageColumnNameSuffix)),
                        Active = m_table.GetCellBoolean(foundRowId, GetColumnIndex(ActiveColumnNameSuffix)),
                        Acked = m_table.GetCellBoolean(foundRowId, GetColumnIndex(AckedColumnNameSuffix)),
                        Category = m_table.GetCellInt32(foundRowId, GetColumnIndex(CategoryColumnNameSuffix)),
                        GroupId = m_table.GetCellInt32(foundRowId, GetColumnIndex(GroupIdColumnNameSuffix)),
                        AlarmParameterValue = new AttributeValue(m_table.GetCellDouble(foundRowId, GetColumnIndex(AlarmParameterValueColumnNameSuffix))),
                        AcknowledgerId = m_table.GetCellString(foundRowId, GetColumnIndex(AcknowledgerIdColumnNameSuffix)),
                        Comment = m_table.GetCellString(foundRowId, GetColumnIndex(CommentColumnNameSuffix)),
                        Id = m_table.GetCellGuid(foundRowId, GetColumnIndex(RowIdColumnNameSuffix)),
                        ActiveSubCondition = m_table.GetCellString(foundRowId, GetColumnIndex(ActiveSubConditionColumnNameSuffix)),
                        ConditionTypeName = m_table.GetCellString(foundRowId, GetColumnIndex(ConditionTypeNameColumnNameSuffix)),
                    };

                    // The initializer has already set the raw stored values, so the checks below
                    // only relabel Unspecified as Utc, and a Local value stays as read.
                    DateTime changingTime = alarm.LastChangingTime;
                    if (changingTime.Kind == DateTimeKind.Unspecified)
                    {
                        alarm.LastChangingTime = DateTime.SpecifyKind(changingTime, DateTimeKind.Utc);
                    }
                    if (changingTime.Kind == DateTimeKind.Utc)
                    {
                        alarm.LastChangingTime = changingTime;
                    }

                    DateTime lastAckTime = alarm.LastAckTime;
                    if (lastAckTime.Kind == DateTimeKind.Unspecified)
                    {
                        alarm.LastAckTime = DateTime.SpecifyKind(lastAckTime, DateTimeKind.Utc);
                    }
                    if (lastAckTime.Kind == DateTimeKind.Utc)
                    {
                        alarm.LastAckTime = lastAckTime;
                    }

                    return alarm;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns what GetRealRowsCount reports; NullingIndexes acts only when this is zero.
        /// </summary>
        public int GetSavedConditionsCount()
        {
            return m_table.GetRealRowsCount();
        }

        /// <summary>
        /// Returns items for rows whose tree node, tag name and condition type all equal the given
        /// strings, using case-sensitive ordinal string.Equals. Active and Acked are copied into
        /// the items but never tested. A null destination argument matches no row, because
        /// Equals(null) is false.
        /// </summary>
        public List<IAlarmLogItem> GetUnActiveUnAckedConditions(string destNode, string destTagName, string destConditionTypeName)
        {
            List<IAlarmLogItem> result = new List<IAlarmLogItem>();
            using (Lock lock_ = new Lock(m_table.Synchronizer))
            {
                foreach (KeyValuePair<Int64, Int32> row in m_table.Index)
                {
                    Int64 rowId = row.Key;
                    if (m_table.IsRowDeleted(row.Value))
                    {
                        continue;
                    }

                    string tagName = m_table.GetCellString(rowId,
                                                           GetColumnIndex(TagNameColumnNameSuffix));
                    string taggedObjectTreeNodeGuid = m_table.GetCellString(rowId,
                                                                            GetColumnIndex(TaggedObjectTreeNodeGuidColumnNameSuffix));
                    string conditionTypeName = m_table.GetCellString(rowId, 
                                                                      GetColumnIndex(ConditionTypeNameColumnNameSuffix));

                    // The Id is read before the filters, so it is fetched even for rows that are
                    // skipped.
                    Guid id = m_table.GetCellGuid(rowId,
                                                               GetColumnIndex(RowIdColumnNameSuffix));

                    // Rows missing any of the three key strings are skipped before the comparison,
                    // which also keeps the Equals calls below from running on a null string.
                    if (string.IsNullOrEmpty(tagName) || string.IsNullOrEmpty(taggedObjectTreeNodeGuid)
                        || string.IsNullOrEmpty(conditionTypeName))
                    {
                        continue;
                    }

                    if (!taggedObjectTreeNodeGuid.Equals(destNode) || !tagName.Equals(destTagName) || 
                        !conditionTypeName.Equals(destConditionTypeName))
                    {
                        continue;
                    }


                    AlarmLogItem alarm = new AlarmLogItem()
                                   {
                                       TagName = tagName,
                                       TreeNodeId = taggedObjectTreeNodeGuid,
                                       LastChangingTime = m_table.GetCellDateTime(rowId,
                                            GetColumnIndex(LastChangingTimeColumnNameSuffix)),
                                       LastAckTime = m_table.GetCellDateTime(rowId,
                                            GetColumnIndex(LastAckTimeColumnNameSuffix)),
                                       SourceId = m_table.GetCellString(rowId,
                                            GetColumnIndex(SourceIdColumnNameSuffix)),
                                       Message = m_table.GetCellString(rowId,
                                            GetColumnIndex(MessageColumnNameSuffix)),
                                       Active = m_table.GetCellBoolean(rowId,
                                            GetColumnIndex(ActiveColumnNameSuffix)),
                                       Acked = m_table.GetCellBoolean(rowId,
                                            GetColumnIndex(AckedColumnNameSuffix)),
                                       Category = m_table.GetCellInt32(rowId,
                                            GetColumnIndex(CategoryColumnNameSuffix)),
                                       GroupId = m_table.GetCellInt32(rowId,
                                            GetColumnIndex(GroupIdColumnNameSuffix)),
                                       AlarmParameterValue = new AttributeValue(m_table.GetCellDouble(rowId,
                                            GetColumnIndex(AlarmParameterValueColumnNameSuffix))),
                                       AcknowledgerId = (m_table.GetCellString(rowId,
                                            GetColumnIndex(AcknowledgerIdColumnNameSuffix))),
                                       Comment = m_table.GetCellString(rowId,
                                            GetColumnIndex(CommentColumnNameSuffix)),
                                       Id = id,
                                       ActiveSubCondition = m_table.GetCellString(rowId,
                                            GetColumnIndex(ActiveSubConditionColumnNameSuffix)),
                                       ConditionTypeName = conditionTypeName
                                   };

                    // Same Kind handling as GetSavedConditionById: Unspecified becomes Utc, and
                    // any other Kind keeps the value from the initializer.
                    DateTime changingTime = alarm.LastChangingTime;
                    if (changingTime.Kind == DateTimeKind.Unspecified)
                    {
                        alarm.LastChangingTime = DateTime.SpecifyKind(changingTime, DateTimeKind.Utc);
                    }
                    if (changingTime.Kind == DateTimeKind.Utc)
                    {
                        alarm.LastChangingTime = changingTime;
                    }

                    DateTime lastAckTime = alarm.LastAckTime;
                    if (lastAckTime.Kind == DateTimeKind.Unspecified)
                    {
                        alarm.LastAckTime = DateTime.SpecifyKind(lastAckTime, DateTimeKind.Utc);
                    }
                    if (lastAckTime.Kind == DateTimeKind.Utc)
                    {
                        alarm.LastAckTime = lastAckTime;
                    }

                    result.Add(alarm);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the id, tree node, tag name and condition type of every live row whose three key
        /// strings are all non-empty, without reading the remaining columns.
        /// </summary>
        public List<AlarmLogItemParentInfo> GetAlarmsParentInfo()
        {
            List<AlarmLogItemParentInfo> result = new List<AlarmLogItemParentInfo>();
            using (Lock lock_ = new Lock(m_table.Synchronizer))
            {
                foreach (KeyValuePair<Int64, Int32> row in m_table.Index)
                {
                    Int64 rowId = row.Key;
                    if (m_table.IsRowDeleted(row.Value))
                    {
                        continue;
                    }

                    string tagName = m_table.GetCellString(rowId,
                                                           GetColumnIndex(TagNameColumnNameSuffix));
                    string taggedObjectTreeNodeGuid = m_table.GetCellString(rowId,
                                                                            GetColumnIndex(TaggedObjectTreeNodeGuidColumnNameSuffix));
                    string conditionTypeName = m_table.GetCellString(rowId,
                                                                      GetColumnIndex(ConditionTypeNameColumnNameSuffix));

                    Guid id = m_table.GetCellGuid(rowId,
                                                 GetColumnIndex(RowIdColumnNameSuffix));

                    if (string.IsNullOrEmpty(tagName) || string.IsNullOrEmpty(taggedObjectTreeNodeGuid)
                        || string.IsNullOrEmpty(conditionTypeName))
                    {
                        continue;
                    }

                    AlarmLogItemParentInfo alarmLogItemParentInfo = new AlarmLogItemParentInfo(id, taggedObjectTreeNodeGuid, tagName, conditionTypeName);
                    result.Add(alarmLogItemParentInfo);
                }
            }
            return result;
        }

        /// <summary>
        /// Calls NullingNextRowId only when GetSavedConditionsCount returns 0; when the table has
        /// any rows, the call does nothing.
        /// </summary>
        public void NullingIndexes()
        {
            if (GetSavedConditionsCount() == 0)
            {
                m_table.NullingNextRowId();
            }
        }

        /// <summary>
        /// Removes rows that have an empty or null tag name, tree node or condition type, or whose
        /// Id is Guid.Empty, or whose LastChangingTime equals DateTime.MinValue. These checks run
        /// in order, so later columns are read only when the earlier ones pass. Matching row ids
        /// are collected first and removed after the scan of m_table.Index ends, all under one
        /// lock.
        /// </summary>
        public void DeleteBrokenAlarms()
        {
            List<long> rowsToDeleted = new List<long>();
            using (Lock lock_ = new Lock(m_table.Synchronizer))
            {
                foreach (KeyValuePair<Int64, Int32> row in m_table.Index)
                {
                    Int64 rowId = row.Key;
                    if (m_table.IsRowDeleted(row.Value))
                    {
                        continue;
                    }

                    string tagName = m_table.GetCellString(rowId,
                                                           GetColumnIndex(TagNameColumnNameSuffix));
                    string taggedObjectTreeNodeGuid = m_table.GetCellString(rowId,
                                                                            GetColumnIndex(TaggedObjectTreeNodeGuidColumnNameSuffix));
                    string conditionTypeName = m_table.GetCellString(rowId, 
                                                                      GetColumnIndex(ConditionTypeNameColumnNameSuffix));
                    if (string.IsNullOrEmpty(tagName) || string.IsNullOrEmpty(taggedObjectTreeNodeGuid)
                        || string.IsNullOrEmpty(conditionTypeName))
                    {
                        rowsToDeleted.Add(rowId);
                    }
                    else
                    {
                        Guid id = m_table.GetCellGuid(rowId,
                                                               GetColumnIndex(RowIdColumnNameSuffix));
                        if( id == Guid.Empty)
                        {
                            rowsToDeleted.Add( rowId );
                        }else
                        {
                            DateTime changingTime = m_table.GetCellDateTime(rowId,
                                 GetColumnIndex(LastChangingTimeColumnNameSuffix));
                            // DateTime equality compares ticks only, so a MinValue time counts as
                            // empty whatever its Kind.
                            if( changingTime == DateTime.MinValue )
                            {
                                rowsToDeleted.Add(rowId);
                            }
                        }
                    }
                }

                // Removal happens after the loop over m_table.Index has finished, so Index is not
                // changed while it is being enumerated.
                foreach(long row in rowsToDeleted)
                {
                    m_table.RemoveRow( row );
                }
            }
        }

        /// <summary>
        /// Returns every row not marked deleted, without any filter, as full items, reading under
        /// the table lock. Unlike GetAlarmsParentInfo, it keeps rows with empty key strings.
        /// </summary>
        public List<IAlarmLogItem> GetSavedConditions()
        {
            List<IAlarmLogItem> result = new List<IAlarmLogItem>();
            using (Lock lock_ = new Lock(m_table.Synchronizer))
            {
                foreach (KeyValuePair<Int64, Int32> row in m_table.Index)
                {
                    Int64 rowId = row.Key;
                    if (m_table.IsRowDeleted(row.Value))
                    {
                        continue;
                    }
                    AlarmLogItem alarm = new AlarmLogItem
                    {
                        TagName = m_table.GetCellString(rowId,
                                                        GetColumnIndex(TagNameColumnNameSuffix)),
                        TreeNodeId = m_table.GetCellString(rowId,
                                                           GetColumnIndex(TaggedObjectTreeNodeGuidColumnNameSuffix)),
                        LastChangingTime = m_table.GetCellDateTime(rowId,
                                                                   GetColumnIndex(
                                                                       LastChangingTimeColumnNameSuffix)),
                        LastAckTime = m_table.GetCellDateTime(rowId,
                                                              GetColumnIndex(LastAckTimeColumnNameSuffix)),
                        SourceId = m_table.GetCellString(rowId,
                                                         GetColumnIndex(SourceIdColumnNameSuffix)),
                        Message = m_table.GetCellString(rowId, GetColumnIndex(MessageColumnNameSuffix)),
                        Active = m_table.GetCellBoolean(rowId, GetColumnIndex(ActiveColumnNameSuffix)),
                        Acked = m_table.GetCellBoolean(rowId, GetColumnIndex(AckedColumnNameSuffix)),
                        Category = m_table.GetCellInt32(rowId, GetColumnIndex(CategoryColumnNameSuffix)),
                        GroupId = m_table.GetCellInt32(rowId, GetColumnIndex(GroupIdColumnNameSuffix)),
                        AlarmParameterValue =
                            new AttributeValue(m_table.GetCellDouble(rowId,
                                                                     GetColumnIndex(
                                                                         AlarmParameterValueColumnNameSuffix))),
                        AcknowledgerId =
                            (m_table.GetCellString(rowId, GetColumnIndex(AcknowledgerIdColumnNameSuffix))),
                        Comment = m_table.GetCellString(rowId, GetColumnIndex(CommentColumnNameSuffix)),
                        Id = m_table.GetCellGuid(rowId, GetColumnIndex(RowIdColumnNameSuffix)),
                        ActiveSubCondition =
                            m_table.GetCellString(rowId, GetColumnIndex(ActiveSubConditionColumnNameSuffix)),
                        ConditionTypeName =
                            m_table.GetCellString(rowId, GetColumnIndex(ConditionTypeNameColumnNameSuffix))
                    };

                    // Unspecified times become Utc with the same ticks; Utc and Local values keep
                    // what the initializer read.
                    DateTime changingTime = alarm.LastChangingTime;
                    if (changingTime.Kind == DateTimeKind.Unspecified)
                    {
                        alarm.LastChangingTime = DateTime.SpecifyKind(changingTime, DateTimeKind.Utc);
                    }
                    if (changingTime.Kind == DateTimeKind.Utc)
                    {
                        alarm.LastChangingTime = changingTime;
                    }

                    DateTime lastAckTime = alarm.LastAckTime;
                    if (lastAckTime.Kind == DateTimeKind.Unspecified)
                    {
                        alarm.LastAckTime = DateTime.SpecifyKind(lastAckTime, DateTimeKind.Utc);
                    }
                    if (lastAckTime.Kind == DateTimeKind.Utc)
                    {
                        alarm.LastAckTime = lastAckTime;
                    }

                    result.Add(alarm);
                }
            }

            return result;
        }
    }
}
