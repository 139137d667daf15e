/*
 * Exposes one tag descriptor's chosen attributes to reports as a table with one column per
 * attribute and a single row of current values. The schema step resolves the tag descriptor
 * through the locator and the owner's IObjectProvider service, then builds one typed column per
 * attribute name. The fill step reuses that schema, finds the tree node through the locator's base
 * locator, and reads each value by the column caption. The two property setters record the old
 * value in an undo transaction, mark the owner dirty, raise PropertyChanged and then commit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Resources;

using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;

namespace Ralvatix.ObjectModel.DataSources
{
    /// <summary>
    /// Source of the data based on a tag attribute.
    /// </summary>
    [Serializable]
    [Obsolete("Класс устарел и используется только для поднятия проектов предыдущих версий!!!")]
    internal class TagAttributeDataSource : ReportDataSource
    {
        private List<String> m_attributes;
        private TagDescriptorLocator m_locator;
        /// <summary>
        /// Initializes a new instance of the <see cref="TagAttributeDataSource"/> class.
        /// </summary>
        /// <param name="name">Имя.</param>
        /// <param name="tagLocator">Locator.</param>
        /// <param name="attributeNames">Attribute names.</param>
        public TagAttributeDataSource(String name, TagDescriptorLocator tagLocator, ICollection<String> attributeNames)
            : base(name)
        {
            Constraints.CheckNotNull(tagLocator, "tagLocator");
            Constraints.CheckNotNull(attributeNames, "attributeNames");
            // An empty collection is rejected, so the table always has at least one column.
            if (attributeNames.Count < 1)
                throw new ArgumentException();
            // Copies the names, so later edits to the caller's collection do not reach this
            // instance.
            m_attributes = new List<String>(attributeNames);
            m_locator = tagLocator;
        }

        /// <summary>
        /// Gets or sets the tag locator.
        /// </summary>
        /// <value>The tag locator.</value>
        public TagDescriptorLocator TagLocator
        {
            get
            {
                return m_locator;
            }
            set
            {
                // A null current locator skips this check, so assigning always records a step in
                // that case.
                if (m_locator != null && m_locator.Equals(value))
                    return;
                // The transaction is created before the field changes so that it captures the old
                // locator for undo.
                using (Transaction transaction = PropertyCommand<TagDescriptorLocator>.CreateTransaction(UndoPolicy, Strings.TagLocatorChanged, this, "TagLocator", m_locator))
                {
                    m_locator = value;
                    if (Owner != null)
                        Owner.IsDirty = true;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("TagLocator"));
                    // CreateTransaction can return null, so the commit only runs when a
                    // transaction exists.
                    if (transaction != null)
                        transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Gets or sets the attribute names.
        /// </summary>
        /// <value>The attribute names.</value>
        public String[] AttributeNames
        {
            get
            {
                // Returns a copy; editing the returned array does not change the stored names or
                // record an undo step.
                return m_attributes.ToArray();
            }
            set
            {
                // The comparison is ordered, so reordering the same names counts as a change and
                // records an undo step.
                if (Equails(m_attributes, value))
                    return;
                // Takes a snapshot of the current names before the list is replaced, so undo can
                // restore them.
                using (Transaction transaction = PropertyCommand<String[]>.CreateTransaction(UndoPolicy, Strings.AttributeNamesChanged, this, "AttributeNames", m_attributes.ToArray()))
                {
                    m_attributes = new List<String>(value);
                    if (Owner != null)
                        Owner.IsDirty = true;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("AttributeNames"));
                    if (transaction != null)
                        transaction.Commit();
                }
            }
        }

        /// <summary>
        /// The report parameters are not used; the result is always the single-row table.
        /// </summary>
        public override DataTable QueryTable(ReportParameter[] parameters)
        {
            return CreateFilledTable();
        }

        public override DataTable QuerySchema()
        {
            return CreateTableSchema();
        }

        public override DataSourceDescriptor ToDataSourceDescriptor()
        {
            return new TagAttributeDataSource2Descriptor(Name, Owner)
            {
                AttributeNames = AttributeNames,
                TagLocator = TagLocator
            };
        }

        public override object Clone()
        {
            TagAttributeDataSource result = (TagAttributeDataSource)base.Clone();
            // Gives the clone its own list, so the clone and the original do not share one list
            // object.
            result.m_attributes = new List<String>(m_attributes);
            return result;
        }

        /// <summary>
        /// Returns true when both are null, false when only one is null or the counts differ, and
        /// otherwise compares items in order with case-sensitive string equality; for example
        /// ["A","B"] and ["A","b"] are not equal.
        /// </summary>
        private static Boolean Equails(IList<String> firstArray, String[] secondArray)
        {
            if ((firstArray == null) ^ (secondArray == null))
                return false;
            if (firstArray == null)
                return true;
            if (firstArray.Count != secondArray.Length)
                return false;
            for (Int32 i = 0; i < firstArray.Count; i++)
            {
                if (firstArray[i] != secondArray[i])
                    return false;
            }
            return true;
        }

        private DataTable CreateFilledTable()
        {
            // Builds the schema first, so a missing tag or attribute throws before the tree node
            // is looked up.
            DataTable table = CreateTableSchema();
            // Values come from the tree node found by the base locator, while the schema uses the
            // tag descriptor found by the full locator.
            ITaggedObjectTreeNode tagSource = m_locator.BaseLocator.Find(Owner.GetService(typeof(IObjectProvider))) as ITaggedObjectTreeNode;
            if (tagSource == null)
                throw new ReportDataAccessException(Strings.TreeNodeNotFoundException);
            Object[] row = new Object[table.Columns.Count];
            for (Int32 i = 0; i < table.Columns.Count; i++)
            {
                // Looks values up by Caption because ColumnName can differ from the attribute name
                // after it is made unique and CLS-compliant, and converts each value to the
                // column's DataType.
                row[i] = tagSource.DataAccess.GetValue(m_locator.TagDescriptorName, table.Columns[i].Caption).GetValue(table.Columns[i].DataType);
            }
            table.Rows.Add(row);
            return table;
        }

        private DataTable CreateTableSchema()
        {
            DataTable result = new DataTable(Name);
            TagDescriptor tag = m_locator.Find(Owner.GetService(typeof(IObjectProvider))) as TagDescriptor;
            if (tag == null)
                throw new ReportingException(String.Format(Strings.NotFoundTag, m_locator.TagDescriptorName));
            // Collects the column names generated so far, so a name repeated in the attribute list
            // still gets a distinct column name.
            List<String> existingNames = new List<String>(result.Columns.Count);
            foreach (String column in m_attributes)
            {
                // Every requested attribute must exist on the tag; one unknown name fails the
                // whole schema.
                if (tag.AttributeDescriptors.IndexByName(column) < 0)
                    throw new ReportingException(String.Format(Strings.NotFoundAttribute, column, m_locator.TagDescriptorName));
                DataColumn rc = GetAttributeColumn(tag, column, existingNames);
                result.Columns.Add(rc);
                existingNames.Add(rc.ColumnName);
            }
            return result;
        }

        private static DataColumn GetAttributeColumn(TagDescriptor tag, String attributeName, ICollection names)
        {
            AttributeDescriptor attribute = tag.AttributeDescriptors[attributeName];
            DataColumn rc = new DataColumn(StringUtilities.MakeUniqueCLSCompliantName(attributeName, names))
            {
                DataType = attribute != null ? AttributeValue.GetValueTypeAsType(attribute.ValueType) : typeof(Object),
                Caption = attributeName
            };
            // DateTime attributes get UTC columns.
            if ((attribute != null) && (attribute.ValueType == AttributeValue.TypeCode.DateTime))
                rc.DateTimeMode = DataSetDateTime.Utc;
            return rc;
        }
    }
}
