/*
 * Exposes a group of tag descriptors to reports as a table with one row per tag that resolves. The
 * schema step resolves every locator, merges the attribute names of all found tags into one column
 * list, and puts a Name column first. The fill step rebuilds that schema, then for each found tag
 * writes its full name and reads each remaining column's value by caption. Tags that cannot be
 * resolved are logged as warnings and skipped in both steps. The TagGroup setter records the old
 * array in an undo transaction, marks the owner dirty and raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;

using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Resources;

using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;

using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;

namespace Ralvatix.ObjectModel.DataSources
{
    /// <summary>
    /// Source of the data based on tag group.
    /// </summary>
    [Serializable]
    [Obsolete("Класс устарел и используется только для поднятия проектов предыдущих версий!!!")]
    internal class TagGroupDataSource : ReportDataSource
    {
        /// <summary>
        /// Starts empty, so before a group is set the table has only the Name column and no rows.
        /// </summary>
        private TagDescriptorLocator[] m_tagGroup = new TagDescriptorLocator[0];
        /// <summary>
        /// Initializes a new instance of the <see cref="TagGroupDataSource"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public TagGroupDataSource(String name)
            : base(name)
        {
        }

        /// <summary>
        /// Gets or sets the tag group.
        /// </summary>
        /// <value>The tag group.</value>
        [Browsable(false)]
        public TagDescriptorLocator[] TagGroup
        {
            get
            {
                // Returns the stored array, not a copy, so changing its elements bypasses undo and
                // dirty tracking.
                return m_tagGroup;
            }
            set
            {
                Constraints.CheckNotNull(value, "TagGroupItemSettings");
                // There is no equality check here, so every assignment records an undo step, even
                // one that assigns the same array.
                using (Transaction transaction = PropertyCommand<TagDescriptorLocator[]>.CreateTransaction(UndoPolicy, StringUtilities.Format(Strings.TagGroupChanged, Name), this, "TagGroup", m_tagGroup))
                {
                    m_tagGroup = value;
                    if (Owner != null)
                        Owner.IsDirty = true;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("TagGroup"));
                    if (transaction != null)
                        transaction.Commit();
                }
            }
        }

        public override DataTable QueryTable(ReportParameter[] parameters)
        {
            // Rebuilds the schema so that the rows line up with the merged column list built from
            // the same locators.
            DataTable result = QuerySchema();
            Object provider = Owner.GetService(typeof(IObjectProvider));
            foreach (TagDescriptorLocator locator in m_tagGroup)
            {
                TagDescriptor tag = (TagDescriptor)locator.Find(provider);
                if (tag == null)
                {
                    // Checking the switch first avoids formatting the message when warnings are
                    // not traced.
                    if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                        ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, StringUtilities.Format(Strings.DataSourceTagDescriptorNotFound, locator.SavedHintPath));
                    continue;
                }
                // The values are read through the tree node two owner levels above the tag
                // descriptor.
                ITaggedObjectDataAccess access = ((ITaggedObjectTreeNode)tag.Owner.Owner).DataAccess;
                List<Object> row = new List<Object>(result.Columns.Count);
                row.Add(tag.FullName);
                //первая колонка - обязательная -прколонка с названием тега, полным именем.
                for (Int32 i = 1; i < result.Columns.Count; i++)
                {
                    // Index 0 is skipped because it holds the full name; a null value is stored as
                    // DBNull.Value, which is how a DataRow holds a missing value.
                    Object val = access.GetValue(locator.TagDescriptorName, result.Columns[i].Caption).AsObject ?? DBNull.Value;
                    row.Add(val);
                }
                result.Rows.Add(row.ToArray());
            }
            return result;
        }

        public override DataTable QuerySchema()
        {
            DataTable result = new DataTable(Name);
            List<String> columns = new List<String>(m_tagGroup.Length);
            List<Type> types = new List<Type>(m_tagGroup.Length);
            Object provider = Owner.GetService(typeof(IObjectProvider));
            foreach (TagDescriptorLocator locator in m_tagGroup)
            {
                TagDescriptor tag = (TagDescriptor)locator.Find(provider);
                if (tag == null)
                {
                    if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                        ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, StringUtilities.Format(Strings.DataSourceTagDescriptorNotFound, locator.SavedHintPath));
                    continue;
                }
                // Names match case-sensitively in order of first appearance; when tags disagree on
                // a type, the column widens to Object, e.g. Level as Double in one tag and Int32
                // in another gives one Level column of type Object.
                foreach (AttributeDescriptor d in tag.AttributeDescriptors)
                {
                    Type t = AttributeValue.GetValueTypeAsType(d.ValueType);
                    Int32 index = columns.IndexOf(d.Name);
                    if (index == -1)
                    {
                        columns.Add(d.Name);
                        types.Add(t);
                    }
                    else if (types[index] != t)
                        types[index] = typeof(Object);
                }
            }
            // Seeded with the Name column, so an attribute with that same name gets a distinct
            // column name while its caption is kept.
            List<String> existingNames = new List<String>(columns.Count);
            // Первая колонка - обязательная - с именем тега, полным именем.
            result.Columns.Add(new DataColumn(Strings.Name, typeof(String)) { Caption = Strings.Name });
            existingNames.Add(Strings.Name);
            for (Int32 i = 0; i < columns.Count; i++)
            {
                String name = StringUtilities.MakeUniqueCLSCompliantName(columns[i], existingNames);
                existingNames.Add(name);
                DataColumn dataColumn = new DataColumn(name, types[i])
                {
                    Caption = columns[i]
                };
                // DateTime columns are set to UTC; columns widened to Object are not.
                if (types[i] == typeof(DateTime))
                    dataColumn.DateTimeMode = DataSetDateTime.Utc;
                result.Columns.Add(dataColumn);
            }
            return result;
        }
        public override DataSourceDescriptor ToDataSourceDescriptor()
        {
            // Copies the locators into a new list, so the descriptor does not hold the stored
            // array.
            return new TagGroupDataSource2Descriptor(Name, Owner, IsReadOnly)
            {
                TagGroup = new List<TagDescriptorLocator>(TagGroup),
            };
        }
    }
}
