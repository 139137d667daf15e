/*
 * Stores the runtime values of all tags of one tag type in one data-store table, with one row per
 * tag keyed by a tag-id column, and maps attribute and alarm-condition names to column indexes.
 * Each attribute uses four columns: the value column plus date, quality and aggregate columns
 * named by appending fixed suffixes. Each condition uses seventeen columns built the same way. The
 * constructor finds or creates the table, Update brings its columns in line with the tag type, and
 * UpdateMap must then fill the name-to-index dictionaries, because until it runs every name lookup
 * misses. Writing an attribute goes through per-type accessor delegates, then runs the attribute's
 * handler scripts, then recomputes the conditions whose scripts start on that attribute and stores
 * the results through IDirectConditionsAccess.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Utilities;
using Ralvatix.DataBase;
using Ralvatix.DataBase.DataTypes;
using Ralvatix.DataBase.ColumnTypes;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.ConditionManaging.ConditionScriptHandlers;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScriptHandlers;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Reporting.Core;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Scripting.Arguments;

namespace Ralvatix.ObjectModel.DataBase
{
    /// <summary>
    /// Таблица тега.
    /// </summary>
    public class TagTable
    {
        /// <summary>
        /// Получить значение атрибута для указанной строки.
        /// </summary>
        private delegate AttributeValue GetValueAccessor(long rowId, ref AttributeEntry entry);

        /// <summary>
        /// Установить значение атрибута для указанной строки.
        /// </summary>
        private delegate bool SetValueAccessor(long rowId, ref AttributeEntry entry, ref AttributeValue value);


        /// <summary>
        /// Each condition suffix below is appended to a condition type's name to form one of that
        /// condition's columns. For a condition named X, AddConditionColumn creates X itself plus X
        /// followed by each suffix. IsConditionColumn recognises a column by finding any of these
        /// suffixes inside its name, so the suffixes must stay distinct from the attribute suffixes
        /// further down.
        /// </summary>
        private const string ActiveColumnNameSuffix = "{0901C339-1CDB-4675-97AE-5B36E62E685B}";
        private const string ActiveSubCondColumnNameSuffix = "{26825208-3252-4eae-BFDD-9567EA0D9944}";
        private const string ActiveSubCondColumnSeveritySuffix = "{BDC801B6-0DC9-4819-9BE8-E2044968C5EE}";
        private const string ActiveSubCondColumnEnabledSuffix = "{9EA9B935-19BA-4519-92EF-724E5E05041C}";
        private const string ActiveSubCondColumnDescriptionSuffix = "{2583B633-4654-428e-8F2B-89C69556F41E}";
        private const string ActiveSubCondColumnDefinitionSuffix = "{D2D7FBA7-6886-4041-ADE7-B27E61D8A3F4}";

        /// <summary>
        /// This quality suffix is separate from the attribute quality suffix, so a condition and an
        /// attribute with the same name still get different quality column names.
        /// </summary>
        private const string ConditinQualityColumnNameSuffix = "{D85FACB1-05A5-46b5-8F55-FDA9D33D8912}";
        private const string AckedColumnNameSuffix = "{DBDC3F38-C9F6-4783-8D5B-7148DF7632E1}";
        private const string LastAckTimeColumnNameSuffix = "{910FCE66-8E89-4827-8BA9-EB7214DEC192}";
        private const string SubCondLastActiveColumnNameSuffix = "{6C3EE82F-D4B3-48e0-80E8-7758C88EF610}";
        private const string CondLastActiveColumnNameSuffix = "{80526C3E-5F08-422f-9016-5A75289B16EB}";
        private const string LastInactiveColumnNameSuffix = "{DE65EC32-030B-4648-972E-86E9D16D7963}";
        private const string AcknowledgerIdColumnNameSuffix = "{E3E7AC46-5FC5-4313-AAA4-993D9C504D7D}";
        private const string CommentColumnNameSuffix = "{1FD92355-B453-43b9-8CBF-8E3F46089C56}";
        private const string LastChangingTimeColumnNameSuffix = "{2D8CF4C9-3E01-4e29-982F-728EEA9BB64B}";
        private const string MessageColumnNameSuffix = "{8D357A83-AE90-4a95-B1CE-21DF229E587A}";

        /// <summary>
        /// Maximum lengths passed to DataTypeString for the string condition columns.
        /// ActiveSubCondLehgth is shared by the sub-condition name, description and definition
        /// columns.
        /// </summary>
        private const int ActiveSubCondLehgth = 256;
        private const int AcknowledgerIdLehgth = 64;
        private const int CommentLehgth = 256;
        private const int MessageLength = 256;

        /// <summary>
        /// Идентификатор описателя тегов
        /// </summary>
        public const int TagDescriptorId = 1;

        /// <summary>
        /// Максимально возможный размер строки
        /// </summary>
        public const int StringSizeMax = 4096;

        /// <summary>
        /// Suffixes for the three companion columns that belong to every attribute value column.
        /// AddColumn creates them, RemoveColumn and RenameAttributeColumns handle the four columns
        /// as a group, and Update uses the suffixes to tell companion columns apart from value
        /// columns.
        /// </summary>
        private const string DateTimeColumnNameSuffix = "{2BEF2D51-2E4F-4265-BCBF-90AC5BEA6BBD}";
        private const string QualityColumnNameSuffix = "{E58EE454-6437-4442-8510-410513087C8E}";
        private const string AggregateColumnNameSuffix = "{2DF969EA-9366-4f7b-9E66-4A1ED16EF070}";

        /// <summary>
        /// Name of the Int64 column that holds the tag identifier; a new table gets it as its first
        /// column. Select, AddTag and IsRowDeleted reach it through
        /// RuntimeReservedColumnIndexes.TagId rather than by this name, so those lookups work only
        /// while that reserved index points at this column.
        /// </summary>
        private const string TagIdColumnName = "{DB8C43BB-8F1C-42c8-B047-B027CF9F7919}";

        /// <summary>
        /// Stays null when the Guid constructor is used. In that case Update and AddTag throw,
        /// UpdateMap needs a tag type passed in, and the warning messages fall back to their form
        /// without a type name.
        /// </summary>
        private readonly TagDescriptorType m_tagDescriptorType;
        /// <summary>
        /// Null when the Guid constructor finds no table with that name, or when
        /// GetTagDescriptorTypeId fails in the other constructor. RemoveTag, EnsureTagExists and
        /// OnTaggedObjectReloading check for null and do nothing, while the other public methods
        /// expect a table to be present.
        /// </summary>
        private readonly Table m_table;


        /// <summary>
        /// Создать колнку описателя таблицы тега по типу описателя атрибута тега.
        /// </summary>
        /// <param name="attributeDescriptor"></param>
        /// <returns></returns>
        private static ColumnDescription CreateColumn(AttributeDescriptor attributeDescriptor)
        {
            // Attribute types are mapped onto a smaller set of column types. Byte, Int16 and Int32
            // share an Int32 column, and Single and Double share a Double column. For example, a
            // Single attribute with default 1.5 becomes DataTypeDouble(1.5). A String column takes
            // the attribute's Size as its maximum length. Only the value column is described here;
            // AddColumn adds the three companion columns. An unknown type code throws
            // ArgumentOutOfRangeException.
            switch (attributeDescriptor.ValueType)
            {
                case AttributeValue.TypeCode.Byte:
                    return new ColumnDescription(attributeDescriptor.Name, new DataTypeInt32(attributeDescriptor.DefaultValue.AsInt32));
                case AttributeValue.TypeCode.Int16:
                    return new ColumnDescription(attributeDescriptor.Name, new DataTypeInt32(attributeDescriptor.DefaultValue.AsInt32));
                case AttributeValue.TypeCode.Int32:
                    return new ColumnDescription(attributeDescriptor.Name, new DataTypeInt32(attributeDescriptor.DefaultValue.AsInt32));
                case AttributeValue.TypeCode.Int64:
                    return new ColumnDescription(attributeDescriptor.Name, new DataTypeInt64(attributeDescriptor.DefaultValue.AsInt64));
                case AttributeValue.TypeCode.Single:
                    return new ColumnDescription(attributeDescriptor.Name, new DataTypeDouble(attributeDescriptor.DefaultValue.AsDouble));
                case AttributeValue.TypeCode.Double:
                    return new ColumnDescription(attributeDescriptor.Name, new DataTypeDouble(attributeDescriptor.DefaultValue.AsDouble));
                case AttributeValue.TypeCode.Boolean:
                    return new ColumnDescription(attributeDescriptor.Name, new DataTypeBoolean(attributeDescriptor.DefaultValue.AsBoolean));
                case AttributeValue.TypeCode.Decimal:
                    return new ColumnDescription(attributeDescriptor.Name, new DataTypeDecimal(attributeDescriptor.DefaultValue.AsDecimal));
                case AttributeValue.TypeCode.DateTime:
                    return new ColumnDescription(attributeDescriptor.Name, new DataTypeDateTime(attributeDescriptor.DefaultValue.AsDateTime));
                case AttributeValue.TypeCode.String:
                    return new ColumnDescription(attributeDescriptor.Name, new DataTypeString(attributeDescriptor.Size, attributeDescriptor.DefaultValue.AsString));
                case AttributeValue.TypeCode.Object:
                    return new ColumnDescription(attributeDescriptor.Name, new DataTypeObject());
                default:
                    throw new ArgumentOutOfRangeException("attributeDescriptor");
            }
        }

        /// <summary>
        /// Определить, что указанный тип колонки совпадает с типом описателя атрибута.
        /// </summary>
        /// <param name="columnDescriptor"></param>
        /// <param name="attributeDescriptor"></param>
        /// <returns></returns>
        private static bool IsSameType(ColumnDescription columnDescriptor, AttributeDescriptor attributeDescriptor)
        {
            // Must keep the same mapping as CreateColumn. If the two disagree, Update would drop
            // and recreate a column on every run. Only DataType.Id is compared, so a String column
            // of a different length still counts as the same type; length changes are handled by
            // OnAttributeChanged through ChangeColumnType.
            switch (attributeDescriptor.ValueType)
            {
                case AttributeValue.TypeCode.Byte:
                    return columnDescriptor.DataType.Id == DataTypeInt32.TypeId;
                case AttributeValue.TypeCode.Int16:
                    return columnDescriptor.DataType.Id == DataTypeInt32.TypeId;
                case AttributeValue.TypeCode.Int32:
                    return columnDescriptor.DataType.Id == DataTypeInt32.TypeId;
                case AttributeValue.TypeCode.Int64:
                    return columnDescriptor.DataType.Id == DataTypeInt64.TypeId;
                case AttributeValue.TypeCode.Single:
                    return columnDescriptor.DataType.Id == DataTypeDouble.TypeId;
                case AttributeValue.TypeCode.Double:
                    return columnDescriptor.DataType.Id == DataTypeDouble.TypeId;
                case AttributeValue.TypeCode.Boolean:
                    return columnDescriptor.DataType.Id == DataTypeBoolean.TypeId;
                case AttributeValue.TypeCode.Decimal:
                    return columnDescriptor.DataType.Id == DataTypeDecimal.TypeId;
                case AttributeValue.TypeCode.DateTime:
                    return columnDescriptor.DataType.Id == DataTypeDateTime.TypeId;
                case AttributeValue.TypeCode.String:
                    return columnDescriptor.DataType.Id == DataTypeString.TypeId;
                case AttributeValue.TypeCode.Object:
                    return columnDescriptor.DataType.Id == DataTypeObject.TypeId;
                default:
                    throw new ArgumentOutOfRangeException("attributeDescriptor");
            }
        }

        /// <summary>
        /// Получить методы доступа к значениям для указанного типа данных атрибута.
        /// </summary>
        /// <param name="typeCode"></param>
        /// <param name="setValueAccessor"></param>
        /// <param name="getValueAccessor"></param>
        private void GetValueAccessors(AttributeValue.TypeCode typeCode, out SetValueAccessor setValueAccessor, out GetValueAccessor getValueAccessor)
        {
            // Picks the setter/getter pair for a type code. UpdateAttributesMap stores the pair in
            // AttributeEntry, so a later read or write is a delegate call with no switch. The Byte
            // and Int16 methods have their own names but store and read an Int32 cell, matching
            // CreateColumn.
            switch (typeCode)
            {
                case AttributeValue.TypeCode.Byte:
                    setValueAccessor = SetAttributeValueByte;
                    getValueAccessor = GetAttributeValueByte;
                    return;
                case AttributeValue.TypeCode.Int16:
                    setValueAccessor = SetAttributeValueInt16;
                    getValueAccessor = GetAttributeValueInt16;
                    return;
                case AttributeValue.TypeCode.Int32:
                    setValueAccessor = SetAttributeValueInt32;
                    getValueAccessor = GetAttributeValueInt32;
                    return;
                case AttributeValue.TypeCode.Int64:
                    setValueAccessor = SetAttributeValueInt64;
                    getValueAccessor = GetAttributeValueInt64;
                    return;
                case AttributeValue.TypeCode.Single:
                    setValueAccessor = SetAttributeValueSingle;
                    getValueAccessor = GetAttributeValueSingle;
                    return;
                case AttributeValue.TypeCode.Double:
                    setValueAccessor = SetAttributeValueDouble;
                    getValueAccessor = GetAttributeValueDouble;
                    return;
                case AttributeValue.TypeCode.Boolean:
                    setValueAccessor = SetAttributeValueBoolean;
                    getValueAccessor = GetAttributeValueBoolean;
                    return;
                case AttributeValue.TypeCode.Decimal:
                    setValueAccessor = SetAttributeValueDecimal;
                    getValueAccessor = GetAttributeValueDecimal;
                    return;
                case AttributeValue.TypeCode.DateTime:
                    setValueAccessor = SetAttributeValueDateTime;
                    getValueAccessor = GetAttributeValueDateTime;
                    return;
                case AttributeValue.TypeCode.String:
                    setValueAccessor = SetAttributeValueString;
                    getValueAccessor = GetAttributeValueString;
                    return;
                case AttributeValue.TypeCode.Object:
                    setValueAccessor = SetAttributeValueObject;
                    getValueAccessor = GetAttributeValueObject;
                    return;
                default:
                    throw new ArgumentOutOfRangeException("typeCode");
            }
        }


        #region SetAttributeValue

        /// <summary>
        /// Установить значение атрибута типа тега для указанной строки.
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="attribute"></param>
        /// <param name="value"></param>
        private bool SetAttributeValueByte(long rowId, ref AttributeEntry entry, ref AttributeValue value)
        {
            bool result;

            // Holding the table's Synchronizer lock makes the four cell writes one unit for any
            // reader that takes the same lock. The result is the OR of the SetCell results for
            // quality, aggregate and value, and the date cell's result is ignored. So writing the
            // same value with only a new timestamp returns false, and SetAttributeValue then skips
            // handler scripts and condition recalculation.
            using (new Lock(m_table.Synchronizer))
            {
                // LastChangingTime is held as a tick count; it is turned into a DateTime here, and
                // the getters turn it back with .Ticks.
                m_table.SetCell(rowId, entry.DateIndex, new DateTime(value.LastChangingTime));
                result = m_table.SetCell(rowId, entry.QualityIndex, value.Quality);
                result |= m_table.SetCell(rowId, entry.AggregateIndex, value.Aggregate);
                result |= m_table.SetCell(rowId, entry.ValueIndex, value.AsInt32);
            }

            return result;
        }

        /// <summary>
        /// Получить значение атрибута для указанной строки
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        private AttributeValue GetAttributeValueByte(long rowId, ref AttributeEntry entry)
        {
            // The value starts with the entry's own type code, so a Byte attribute comes back as
            // Byte even though its cell is read as Int32. All four fields are read under one lock,
            // so they come from the same stored state and not from a write that is half done.
            AttributeValue value = new AttributeValue(entry.TypeCode);

            using (new Lock(m_table.Synchronizer))
            {
                value.AsInt32 = m_table.GetCellInt32(rowId, entry.ValueIndex);
                value.Quality = m_table.GetCellInt32(rowId, entry.QualityIndex);
                value.Aggregate = m_table.GetCellInt32(rowId, entry.AggregateIndex);
                value.LastChangingTime = m_table.GetCellDateTime(rowId, entry.DateIndex).Ticks;
            }

            return value;
        }

        /// <summary>
        /// Установить значение атрибута типа тега для указанной строки.
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="attribute"></param>
        /// <param name="value"></param>
        private bool SetAttributeValueInt16(long rowId, ref AttributeEntry entry, ref AttributeValue value)
        {
            bool result;

            using (new Lock(m_table.Synchronizer))
            {
                // Int16 values go through AsInt32 into the Int32 column, exactly as Byte and Int32
                // values do.
                m_table.SetCell(rowId, entry.DateIndex, new DateTime(value.LastChangingTime));
                result = m_table.SetCell(rowId, entry.QualityIndex, value.Quality);
                result |= m_table.SetCell(rowId, entry.AggregateIndex, value.Aggregate);
                result |= m_table.SetCell(rowId, entry.ValueIndex, value.AsInt32);
            }

            return result;
        }

        /// <summary>
        /// Получить значение атрибута для указанной строки
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        private AttributeValue GetAttributeValueInt16(long rowId, ref AttributeEntry entry)
        {
            AttributeValue value = new AttributeValue(entry.TypeCode);

            using (new Lock(m_table.Synchronizer))
            {
                // Reads the Int32 cell back into AsInt32; the Int16 type code was set on
                // construction.
                value.AsInt32 = m_table.GetCellInt32(rowId, entry.ValueIndex);
                value.Quality = m_table.GetCellInt32(rowId, entry.QualityIndex);
                value.Aggregate = m_table.GetCellInt32(rowId, entry.AggregateIndex);
                value.LastChangingTime = m_table.GetCellDateTime(rowId, entry.DateIndex).Ticks;
            }

            return value;
        }

        /// <summary>
        /// Установить значение атрибута типа тега для указанной строки.
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="attribute"></param>
        /// <param name="value"></param>
        private bool SetAttributeValueInt32(long rowId, ref AttributeEntry entry, ref AttributeValue value)
        {
            bool result;

            using (new Lock(m_table.Synchronizer))
            {
                m_table.SetCell(rowId, entry.DateIndex, new DateTime(value.LastChangingTime));
                result = m_table.SetCell(rowId, entry.QualityIndex, value.Quality);
                result |= m_table.SetCell(rowId, entry.AggregateIndex, value.Aggregate);
                result |= m_table.SetCell(rowId, entry.ValueIndex, value.AsInt32);
            }

            return result;
        }

        /// <summary>
        /// Получить значение атрибута для указанной строки
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        private AttributeValue GetAttributeValueInt32(long rowId, ref AttributeEntry entry)
        {
            AttributeValue value = new AttributeValue(entry.TypeCode);

            using (new Lock(m_table.Synchronizer))
            {
                value.AsInt32 = m_table.GetCellInt32(rowId, entry.ValueIndex);
                value.Quality = m_table.GetCellInt32(rowId, entry.QualityIndex);
                value.Aggregate = m_table.GetCellInt32(rowId, entry.AggregateIndex);
                value.LastChangingTime = m_table.GetCellDateTime(rowId, entry.DateIndex).Ticks;
            }

            return value;
        }

        /// <summary>
        /// Установить значение атрибута типа тега для указанной строки.
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="attribute"></param>
        /// <param name="value"></param>
        private bool SetAttributeValueInt64(long rowId, ref AttributeEntry entry, ref AttributeValue value)
        {
            bool result;

            using (new Lock(m_table.Synchronizer))
            {
                m_table.SetCell(rowId, entry.DateIndex, new DateTime(value.LastChangingTime));
                result = m_table.SetCell(rowId, entry.QualityIndex, value.Quality);
                result |= m_table.SetCell(rowId, entry.AggregateIndex, value.Aggregate);
                // Only the Int64 setter writes through AsInt64, which matches the Int64 column
                // that CreateColumn creates for this type.
                result |= m_table.SetCell(rowId, entry.ValueIndex, value.AsInt64);
            }

            return result;
        }

        /// <summary>
        /// Получить значение атрибута для указанной строки
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        private AttributeValue GetAttributeValueInt64(long rowId, ref AttributeEntry entry)
        {
            AttributeValue value = new AttributeValue(entry.TypeCode);

            using (new Lock(m_table.Synchronizer))
            {
                // The value cell is read as Int64, while quality and aggregate are Int32 cells as
                // they are for every type.
                value.AsInt64 = m_table.GetCellInt64(rowId, entry.ValueIndex);
                value.Quality = m_table.GetCellInt32(rowId, entry.QualityIndex);
                value.Aggregate = m_table.GetCellInt32(rowId, entry.AggregateIndex);
                value.LastChangingTime = m_table.GetCellDateTime(rowId, entry.DateIndex).Ticks;
            }

            return value;
        }

        /// <summary>
        /// Установить значение атрибута типа тега для указанной строки.
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="attribute"></param>
        /// <param name="value"></param>
        private bool SetAttributeValueSingle(long rowId, ref AttributeEntry entry, ref AttributeValue value)
        {
            bool result;

            using (new Lock(m_table.Synchronizer))
            {
                m_table.SetCell(rowId, entry.DateIndex, new DateTime(value.LastChangingTime));
                result = m_table.SetCell(rowId, entry.QualityIndex, value.Quality);
                result |= m_table.SetCell(rowId, entry.AggregateIndex, value.Aggregate);
                // A Single value is stored through AsDouble in a Double column, so it is stored as
                // a double.
                result |= m_table.SetCell(rowId, entry.ValueIndex, value.AsDouble);
            }

            return result;
        }

        /// <summary>
        /// Получить значение атрибута для указанной строки
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        private AttributeValue GetAttributeValueSingle(long rowId, ref AttributeEntry entry)
        {
            AttributeValue value = new AttributeValue(entry.TypeCode);

            using (new Lock(m_table.Synchronizer))
            {
                // Reads the Double cell into AsDouble while the value keeps the Single type code
                // given on construction.
                value.AsDouble = m_table.GetCellDouble(rowId, entry.ValueIndex);
                value.Quality = m_table.GetCellInt32(rowId, entry.QualityIndex);
                value.Aggregate = m_table.GetCellInt32(rowId, entry.AggregateIndex);
                value.LastChangingTime = m_table.GetCellDateTime(rowId, entry.DateIndex).Ticks;
            }

            return value;
        }

        /// <summary>
        /// Установить значение атрибута типа тега для указанной строки.
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="attribute"></param>
        /// <param name="value"></param>
        private bool SetAttributeValueDouble(long rowId, ref AttributeEntry entry, ref AttributeValue value)
        {
            bool result;

            using (new Lock(m_table.Synchronizer))
            {
                m_table.SetCell(rowId, entry.DateIndex, new DateTime(value.LastChangingTime));
                result = m_table.SetCell(rowId, entry.QualityIndex, value.Quality);
                result |= m_table.SetCell(rowId, entry.AggregateIndex, value.Aggregate);
                result |= m_table.SetCell(rowId, entry.ValueIndex, value.AsDouble);
            }

            return result;
        }

        /// <summary>
        /// Получить значение атрибута для указанной строки
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        private AttributeValue GetAttributeValueDouble(long rowId, ref AttributeEntry entry)
        {
            AttributeValue value = new AttributeValue(entry.TypeCode);

            using (new Lock(m_table.Synchronizer))
            {
                value.AsDouble = m_table.GetCellDouble(rowId, entry.ValueIndex);
                value.Quality = m_table.GetCellInt32(rowId, entry.QualityIndex);
                value.Aggregate = m_table.GetCellInt32(rowId, entry.AggregateIndex);
                value.LastChangingTime = m_table.GetCellDateTime(rowId, entry.DateIndex).Ticks;
            }

            return value;
        }

        /// <summary>
        /// Установить значение атрибута типа тега для указанной строки.
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="attribute"></param>
        /// <param name="value"></param>
        private bool SetAttributeValueBoolean(long rowId, ref AttributeEntry entry, ref AttributeValue value)
        {
            bool result;

            using (new Lock(m_table.Synchronizer))
            {
                m_table.SetCell(rowId, entry.DateIndex, new DateTime(value.LastChangingTime));
                result = m_table.SetCell(rowId, entry.QualityIndex, value.Quality);
                result |= m_table.SetCell(rowId, entry.AggregateIndex, value.Aggregate);
                // Boolean values use a Boolean column; the companion columns are the same as for
                // every other type.
                result |= m_table.SetCell(rowId, entry.ValueIndex, value.AsBoolean);
            }

            return result;
        }

        /// <summary>
        /// Получить значение атрибута для указанной строки
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        private AttributeValue GetAttributeValueBoolean(long rowId, ref AttributeEntry entry)
        {
            AttributeValue value = new AttributeValue(entry.TypeCode);

            using (new Lock(m_table.Synchronizer))
            {
                value.AsBoolean = m_table.GetCellBoolean(rowId, entry.ValueIndex);
                value.Quality = m_table.GetCellInt32(rowId, entry.QualityIndex);
                value.Aggregate = m_table.GetCellInt32(rowId, entry.AggregateIndex);
                value.LastChangingTime = m_table.GetCellDateTime(rowId, entry.DateIndex).Ticks;
            }

            return value;
        }

        /// <summary>
        /// Установить значение атрибута типа тега для указанной строки.
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="attribute"></param>
        /// <param name="value"></param>
        private bool SetAttributeValueDecimal(long rowId, ref AttributeEntry entry, ref AttributeValue value)
        {
            bool result;

            using (new Lock(m_table.Synchronizer))
            {
                m_table.SetCell(rowId, entry.DateIndex, new DateTime(value.LastChangingTime));
                result = m_table.SetCell(rowId, entry.QualityIndex, value.Quality);
                result |= m_table.SetCell(rowId, entry.AggregateIndex, value.Aggregate);
                // Decimal values keep their own Decimal column type and are not mapped to Double.
                result |= m_table.SetCell(rowId, entry.ValueIndex, value.AsDecimal);
            }

            return result;
        }

        /// <summary>
        /// Получить значение атрибута для указанной строки
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        private AttributeValue GetAttributeValueDecimal(long rowId, ref AttributeEntry entry)
        {
            AttributeValue value = new AttributeValue(entry.TypeCode);

            using (new Lock(m_table.Synchronizer))
            {
                value.AsDecimal = m_table.GetCellDecimal(rowId, entry.ValueIndex);
                value.Quality = m_table.GetCellInt32(rowId, entry.QualityIndex);
                value.Aggregate = m_table.GetCellInt32(rowId, entry.AggregateIndex);
                value.LastChangingTime = m_table.GetCellDateTime(rowId, entry.DateIndex).Ticks;
            }

            return value;
        }

        /// <summary>
        /// Установить значение атрибута типа тега для указанной строки.
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="attribute"></param>
        /// <param name="value"></param>
        private bool SetAttributeValueDateTime(long rowId, ref AttributeEntry entry, ref AttributeValue value)
        {
            bool result;

            using (new Lock(m_table.Synchronizer))
            {
                m_table.SetCell(rowId, entry.DateIndex, new DateTime(value.LastChangingTime));
                result = m_table.SetCell(rowId, entry.QualityIndex, value.Quality);
                result |= m_table.SetCell(rowId, entry.AggregateIndex, value.Aggregate);
                // The value itself is a DateTime cell written through AsDateTime. It is separate
                // from the date companion column, which holds the change time built from ticks.
                result |= m_table.SetCell(rowId, entry.ValueIndex, value.AsDateTime);
            }

            return result;
        }

        /// <summary>
        /// Получить значение атрибута для указанной строки
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        private AttributeValue GetAttributeValueDateTime(long rowId, ref AttributeEntry entry)
        {
            AttributeValue value = new AttributeValue(entry.TypeCode);

            using (new Lock(m_table.Synchronizer))
            {
                // The stored DateTime value goes into AsDateTime, and the change time is read
                // separately from the date column as ticks.
                value.AsDateTime = m_table.GetCellDateTime(rowId, entry.ValueIndex);
                value.Quality = m_table.GetCellInt32(rowId, entry.QualityIndex);
                value.Aggregate = m_table.GetCellInt32(rowId, entry.AggregateIndex);
                value.LastChangingTime = m_table.GetCellDateTime(rowId, entry.DateIndex).Ticks;
            }

            return value;
        }

        #endregion

        #region Conditions

        /// <summary>
        /// Устанавливает, что состояние с указанным именем уже установлено.
        /// </summary>
        /// <param name="tagId">Идентификатор конфигурационной таблицы.</param>
        /// <param name="conditionTypeName">Имя состояния.</param>
        /// <returns>
        /// Возвращает <see langword="true"/>, если состояние существует.
        /// Возвращает <see langword="false"/>, если состояние не существует.
        /// </returns>
        public bool IsConditionExist(long tagId, string condition)
        {
            // Returns true only when a row exists for the tag and the condition name is in the
            // map. The map covers the whole table and not one row, so for an existing tag the
            // answer depends only on the name.
            long rowId;

            if (!m_table.Select((int) RuntimeReservedColumnIndexes.TagId, tagId, out rowId))
                return false;

            return m_conditionNameToColumns.ContainsKey(condition);
        }

        #region GetCondition

        /// <summary>
        /// Получить состояние тега
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public IAlarmCondition GetCondition(ObjectTreeNode treeNode, string tagName, long tagId, string condition)
        {
            // Returns null in both failure cases, after a warning is traced if the trace switch
            // allows warnings. The caller must handle null.
            long rowId;

            if (!m_table.Select((int)RuntimeReservedColumnIndexes.TagId, tagId, out rowId))
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, Ralvatix.ObjectModel.Resources.Strings.TagNotFoundInTable);

                return null;
            }

            ConditionEntry entry;

            if (m_conditionNameToColumns.TryGetValue(condition, out entry))
            {
                // The entry is passed by ref, so the private overload reads its column indexes
                // without copying the struct.
                return GetCondition(treeNode, tagName, rowId, ref entry);
            }
            else
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    if (m_tagDescriptorType != null)
                        ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                            StringUtilities.Format("Не удается найти состояние {1} у типа тега {0}", m_tagDescriptorType.Name, condition));
                    else
                        ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                            StringUtilities.Format("Не удается найти состояние {0} у типа тега", condition));
                }

                return null;
            }
        }

        /// <summary>
        /// Получить тип сигнального состояния по имени состояния.
        /// </summary>
        /// <param name="conditionTypeName">Имя сигнального состояния.</param>
        /// <returns>Тип сигнального состояния.</returns>
        public AlarmConditionType GetAlarmConditionType(string conditionTypeName)
        {
            // Returns null when UpdateMap has not registered a condition with this name.
            ConditionEntry conditionEntry;

            if (m_conditionNameToColumns.TryGetValue(conditionTypeName, out conditionEntry))
                return conditionEntry.ConditionType;

            return null;
        }

        #endregion

        /// <summary>
        /// Установить состояние тега.
        /// </summary>
        /// <param name="conditionAccess">Прямой доступ к сохранению состояний.</param>
        /// <param name="tagId">Идентификатор конфигурационной таблицы.</param>
        /// <param name="condition">Состояние тега.</param>
        /// <returns>
        /// Возвращает маску, указывающую, были ли изменены значения состояния тега и какие из есть.
        /// Если состояние не было изменено, возвращается значение <see cref="ChangeMask.None"/>.
        /// </returns>
        public ChangeMask SetCondition(IDirectConditionsAccess conditionAccess, long tagId, IAlarmCondition condition)
        {
            // The condition name is looked up before the row. An unknown condition is reported
            // through WriteWarning without touching the table, while a missing tag row returns
            // ChangeMask.None with its own warning.
            ConditionEntry entry;

            if (m_conditionNameToColumns.TryGetValue(condition.Name, out entry))
            {
                long rowId;

                if (!m_table.Select((int)RuntimeReservedColumnIndexes.TagId, tagId, out rowId))
                {
                    if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                        ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, Ralvatix.ObjectModel.Resources.Strings.TagNotFoundInTable);

                    return ChangeMask.None;
                }

                ChangeMask conditionChanged = SetCondition(rowId, ref entry, condition);
                return conditionChanged;
            }
            else
            {
                WriteWarning(condition.Name);
                return ChangeMask.None;
            }
        }

        /// <summary>
        /// Обработка добавления нового типа состояния.
        /// </summary>
        /// <param name="item">Тип сигнального состояния.</param>
        public void OnConditionAdded(AlarmConditionType item)
        {
            // Removes first, then adds. AddConditionColumn only adds columns that are missing, so
            // removing first makes all seventeen columns be recreated with their default values.
            // m_conditionNameToColumns is not changed here; its entries come from UpdateMap.
            Constraints.CheckNotNull(item, "item");
            ColumnDescription conditionColumn = CreateConditionColumn(item);
            RemoveConditionColumns(m_table.Owner, conditionColumn.Name);
            AddConditionColumn(m_table.Owner, conditionColumn);
        }

        /// <summary>
        /// Обработка удаления типа состояния.
        /// </summary>
        /// <param name="item">Тип сигнального состояния.</param>
        public void OnConditionRemoved(AlarmConditionType item)
        {
            // Drops all seventeen columns of the condition from the table description. The
            // name-to-index map keeps its entry until it is rebuilt.
            Constraints.CheckNotNull(item, "item");
            RemoveConditionColumns(m_table.Owner, item.Name);
        }

        /// <summary>
        /// Обработка изменения типа сигнального состояния.
        /// </summary>
        /// <param name="oldItem">Старый тип сигнального состояния.</param>
        /// <param name="newItem">Новый тип сигнального состояния.</param>
        public void OnConditionChanged(AlarmConditionType oldItem, AlarmConditionType newItem)
        {
            // Only a rename changes the table. Renaming changes just the column names, so the
            // stored data stays in place. Other changes to the condition type leave the columns
            // alone.
            Constraints.CheckNotNull(oldItem, "oldItem");
            Constraints.CheckNotNull(newItem, "newItem");

            if (oldItem.Name != newItem.Name)
            {
                RenameConditionColumns(oldItem.Name, newItem.Name);
            }
        }

        /// <summary>
        /// Событие запуска среды исполнения.
        /// </summary>
        /// <param name="dataAccess"></param>
        /// <param name="tagName"></param>
        /// <param name="tagId"></param>
        /// <param name="attributeName"></param>
        /// <param name="name"></param>
        internal void OnStartRuntime(ITaggedObjectDataAccess dataAccess, string tagName, long tagId, string attributeName, string projectName, string objectName)
        {
            // Runs the startup pass for one attribute. The stored value is read and passed as both
            // old and new value, so handler scripts and condition scripts run once with no change
            // between old and new.
            AttributeEntry entry;

            if (m_attributeNameToColumns.TryGetValue(attributeName, out entry))
            {
                long rowId;

                if (!m_table.Select((int)RuntimeReservedColumnIndexes.TagId, tagId, out rowId))
                {
                    if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                        ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, Ralvatix.ObjectModel.Resources.Strings.TagNotFoundInTable);

                    return;
                }

                AttributeValue value = entry.GetValueAccessor(rowId, ref entry);

                if (entry.Handlers != null)
                {
                    foreach (IHandlerScript script in entry.Handlers)
                    {
                        // The same value is passed as old and new, unlike SetAttributeValue, which
                        // passes the value read before the write.
                        script.Run(dataAccess, tagName, attributeName, projectName, objectName, value, value);
                    }
                }

                if (entry.Conditions != null)
                {
                    // Condition recalculation here goes through CalculateConditionsState, so it
                    // still depends on the project state in the same way as during normal writes.
                    CalculateConditionsState(dataAccess, rowId, tagName, attributeName, entry.Conditions, value, value);
                }
            }
            else
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    if (m_tagDescriptorType != null)
                        ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                            StringUtilities.Format("Не удается найти атрибут {1} у типа тега {0}", m_tagDescriptorType.Name, attributeName));
                    else
                        ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                            StringUtilities.Format("Не удается найти атрибут {0} у типа тега", attributeName));
                }
            }
        }

        #region ConditionColumn

        /// <summary>
        /// Добавление колонок состояния в таблицу тега.
        /// </summary>
        /// <param name="tableDescription"></param>
        /// <param name="columnDescriptor"></param>
        private static void AddConditionColumn(TableDescription tableDescription, ColumnDescription columnDescriptor)
        {
            // Each of the seventeen columns is added only if no column of that name exists. This
            // lets the method fill in a partial set, which CheckConditionsColumns relies on.
            // Defaults: sub-condition severity -1, sub-condition enabled false, and the base
            // column true from CreateConditionColumn; the remaining columns use their type's
            // default.
            if (tableDescription.ColumnDescriptions[columnDescriptor.Name + ActiveColumnNameSuffix] == null)
                tableDescription.ColumnDescriptions.Add(new ColumnDescription(columnDescriptor.Name + ActiveColumnNameSuffix,
                    new DataTypeBoolean()));

            if (tableDescription.ColumnDescriptions[columnDescriptor.Name + ActiveSubCondColumnNameSuffix] == null)
                tableDescription.ColumnDescriptions.Add(new ColumnDescription(columnDescriptor.Name + ActiveSubCondColumnNameSuffix,
                    new DataTypeString(ActiveSubCondLehgth)));

            if (tableDescription.ColumnDescriptions[columnDescriptor.Name + ActiveSubCondColumnSeveritySuffix] == null)
                tableDescription.ColumnDescriptions.Add(new ColumnDescription(columnDescriptor.Name + ActiveSubCondColumnSeveritySuffix,
                    new DataTypeInt32(-1)));

            if (tableDescription.ColumnDescriptions[columnDescriptor.Name + ActiveSubCondColumnEnabledSuffix] == null)
                tableDescription.ColumnDescriptions.Add(new ColumnDescription(columnDescriptor.Name + ActiveSubCondColumnEnabledSuffix,
                    new DataTypeBoolean(false)));

            if (tableDescription.ColumnDescriptions[columnDescriptor.Name + ActiveSubCondColumnDescriptionSuffix] == null)
                tableDescription.ColumnDescriptions.Add(new ColumnDescription(columnDescriptor.Name + ActiveSubCondColumnDescriptionSuffix,
                    new DataTypeString(ActiveSubCondLehgth)));

            if (tableDescription.ColumnDescriptions[columnDescriptor.Name + ActiveSubCondColumnDefinitionSuffix] == null)
                tableDescription.ColumnDescriptions.Add(new ColumnDescription(columnDescriptor.Name + ActiveSubCondColumnDefinitionSuffix,
                    new DataTypeString(ActiveSubCondLehgth)));

            if (tableDescription.ColumnDescriptions[columnDescriptor.Name + ConditinQualityColumnNameSuffix] == null)
                tableDescription.ColumnDescriptions.Add(new ColumnDescription(columnDescriptor.Name + ConditinQualityColumnNameSuffix,
                    new DataTypeInt32()));

            if (tableDescription.ColumnDescriptions[columnDescriptor.Name + AckedColumnNameSuffix] == null)
                tableDescription.ColumnDescriptions.Add(new ColumnDescription(columnDescriptor.Name + AckedColumnNameSuffix,
                    new DataTypeBoolean()));

            if (tableDescription.ColumnDescriptions[columnDescriptor.Name + LastAckTimeColumnNameSuffix] == null)
                tableDescription.ColumnDescriptions.Add(new ColumnDescription(columnDescriptor.Name + LastAckTimeColumnNameSuffix,
                    new DataTypeDateTime()));

            if (tableDescription.ColumnDescriptions[columnDescriptor.Name + SubCondLastActiveColumnNameSuffix] == null)
                tableDescription.ColumnDescriptions.Add(new ColumnDescription(columnDescriptor.Name + SubCondLastActiveColumnNameSuffix,
                    new DataTypeDateTime()));

            if (tableDescription.ColumnDescriptions[columnDescriptor.Name + CondLastActiveColumnNameSuffix] == null)
                tableDescription.ColumnDescriptions.Add(new ColumnDescription(columnDescriptor.Name + CondLastActiveColumnNameSuffix,
                    new DataTypeDateTime()));

            if (tableDescription.ColumnDescriptions[columnDescriptor.Name + LastInactiveColumnNameSuffix] == null)
                tableDescription.ColumnDescriptions.Add(new ColumnDescription(columnDescriptor.Name + LastInactiveColumnNameSuffix,
                    new DataTypeDateTime()));

            if (tableDescription.ColumnDescriptions[columnDescriptor.Name + AcknowledgerIdColumnNameSuffix] == null)
                tableDescription.ColumnDescriptions.Add(new ColumnDescription(columnDescriptor.Name + AcknowledgerIdColumnNameSuffix,
                    new DataTypeString(AcknowledgerIdLehgth)));

            if (tableDescription.ColumnDescriptions[columnDescriptor.Name + CommentColumnNameSuffix] == null)
                tableDescription.ColumnDescriptions.Add(new ColumnDescription(columnDescriptor.Name + CommentColumnNameSuffix,
                    new DataTypeString(CommentLehgth)));

            if (tableDescription.ColumnDescriptions[columnDescriptor.Name + LastChangingTimeColumnNameSuffix] == null)
                tableDescription.ColumnDescriptions.Add(new ColumnDescription(columnDescriptor.Name + LastChangingTimeColumnNameSuffix,
                    new DataTypeDateTime()));

            // The base column named after the condition is the condition's enabled flag.
            // UpdateConditionsMap maps it as EnabledIndex through an empty suffix, and
            // SetConditionDefault writes conditionType.Enabled into it. It is added between the
            // last-changing-time and message columns.
            if (tableDescription.ColumnDescriptions[columnDescriptor.Name] == null)
                tableDescription.ColumnDescriptions.Add(columnDescriptor);
            if (tableDescription.ColumnDescriptions[columnDescriptor.Name + MessageColumnNameSuffix] == null)
                tableDescription.ColumnDescriptions.Add(new ColumnDescription(columnDescriptor.Name + MessageColumnNameSuffix,
                    new DataTypeString(MessageLength)));
        }

        /// <summary>
        /// Обработка типа состояния.
        /// </summary>
        /// <param name="conditionType">Тип состояния.</param>
        /// <returns>Колонка, описывающая состояние в таблице тега.</returns>
        private static ColumnDescription CreateConditionColumn(Ralvatix.Tools.INamed conditionType)
        {
            // Only the name is used, so any INamed will do. The Boolean column defaults to true,
            // which makes a condition enabled in rows that have not been written.
            return new ColumnDescription(conditionType.Name, new DataTypeBoolean(true));
        }

        /// <summary>
        /// Переименование колонок, связанных с атрибутом.
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        private void RenameConditionColumns(string oldName, string newName)
        {
            // Renames all seventeen columns. TryRenameColumn skips names that do not exist, so a
            // partial set is renamed as far as it exists. Column positions do not change, but
            // m_conditionNameToColumns is still keyed by the old name until it is rebuilt.
            TryRenameColumn(oldName, newName);
            TryRenameColumn(oldName + ActiveColumnNameSuffix, newName + ActiveColumnNameSuffix);
            TryRenameColumn(oldName + ActiveSubCondColumnNameSuffix, newName + ActiveSubCondColumnNameSuffix);
            TryRenameColumn(oldName + ActiveSubCondColumnSeveritySuffix, newName + ActiveSubCondColumnSeveritySuffix);
            TryRenameColumn(oldName + ActiveSubCondColumnEnabledSuffix, newName + ActiveSubCondColumnEnabledSuffix);
            TryRenameColumn(oldName + ActiveSubCondColumnDescriptionSuffix, newName + ActiveSubCondColumnDescriptionSuffix);
            TryRenameColumn(oldName + ActiveSubCondColumnDefinitionSuffix, newName + ActiveSubCondColumnDefinitionSuffix);
            TryRenameColumn(oldName + ConditinQualityColumnNameSuffix, newName + ConditinQualityColumnNameSuffix);
            TryRenameColumn(oldName + AckedColumnNameSuffix, newName + AckedColumnNameSuffix);
            TryRenameColumn(oldName + LastAckTimeColumnNameSuffix, newName + LastAckTimeColumnNameSuffix);
            TryRenameColumn(oldName + SubCondLastActiveColumnNameSuffix, newName + SubCondLastActiveColumnNameSuffix);
            TryRenameColumn(oldName + CondLastActiveColumnNameSuffix, newName + CondLastActiveColumnNameSuffix);
            TryRenameColumn(oldName + LastInactiveColumnNameSuffix, newName + LastInactiveColumnNameSuffix);
            TryRenameColumn(oldName + AcknowledgerIdColumnNameSuffix, newName + AcknowledgerIdColumnNameSuffix);
            TryRenameColumn(oldName + CommentColumnNameSuffix, newName + CommentColumnNameSuffix);
            TryRenameColumn(oldName + LastChangingTimeColumnNameSuffix, newName + LastChangingTimeColumnNameSuffix);
            TryRenameColumn(oldName + MessageColumnNameSuffix, newName + MessageColumnNameSuffix);
        }

        #endregion

        #region SetCondition

        /// <summary>
        /// Установить состояние тега.
        /// </summary>
        /// <param name="rowId">Идентификатор строки таблицы конфигурации.</param>
        /// <param name="entry">Описатель состояния тега.</param>
        /// <param name="condition">Состояние тега.</param>
        /// <returns>
        /// Возвращает маску, указывающую, были ли изменены значения состояния тега и какие из есть.
        /// Если состояние не было изменено, возвращается значение <see cref="ChangeMask.None"/>.
        /// </returns>
        private ChangeMask SetCondition(long rowId, ref ConditionEntry entry, IAlarmCondition condition)
        {
            // Flags are collected inside the lock and turned into a mask after it is released. The
            // mask then describes exactly the writes made in this one locked step.
            bool changeActive, changeSubCond, changeQuality, changeEnabled, changeAcked, changeLastAckTime,
                changeSubCondLastActive, changeCondLastActive, changeLastInactive, changeAcknowledgerId, changeComment,
                changeMessage;

            using (new Lock(m_table.Synchronizer))
            {
                // Событие отключенного тега не может быть вкл.
                if (!m_table.GetCellBoolean(rowId, entry.EnabledIndex) && !condition.Enabled)
                {
                    // None is returned only when both the stored enabled flag and the incoming one
                    // are false. If the stored flag is false and the incoming one is true, or the
                    // other way round, the write goes ahead, so switching a condition on or off is
                    // recorded.
                    return ChangeMask.None;
                }

                changeActive = m_table.SetCell(rowId, entry.ActiveIndex, condition.Active);
                // With an active sub-condition, all five sub-condition cells are written and any
                // change among them counts. Without one, those cells keep their previous contents,
                // and changeSubCond copies changeActive, so a change in activation is still
                // reported as a sub-condition change.
                if (condition.ActiveSubCondition != null)
                {
                    bool changeActiveSubCond = m_table.SetCell(rowId, entry.ActiveSubCondIndex, condition.ActiveSubCondition.Name);
                    bool changeActiveSubCondSeverity = m_table.SetCell(rowId, entry.ActiveSubCondSeverityIndex,
                        condition.ActiveSubCondition.Severity);
                    bool changeActiveSubCondEnabled = m_table.SetCell(rowId, entry.ActiveSubCondEnabledIndex,
                        condition.ActiveSubCondition.Enabled);
                    bool changeActiveSubCondDescription = m_table.SetCell(rowId, entry.ActiveSubCondDescriptionIndex,
                        condition.ActiveSubCondition.Description);
                    bool changeActiveSubCondDefinition = m_table.SetCell(rowId, entry.ActiveSubCondDefinitionIndex,
                        condition.ActiveSubCondition.Definition);
                    changeSubCond = changeActiveSubCond | changeActiveSubCondSeverity | changeActiveSubCondEnabled |
                        changeActiveSubCondDescription | changeActiveSubCondDefinition;
                }
                else
                {
                    changeSubCond = changeActive;
                }

                // These cells are written whatever the sub-condition branch did. Each result
                // becomes one flag of the mask.
                changeQuality = m_table.SetCell(rowId, entry.QualityIndex, condition.Quality);
                changeEnabled = m_table.SetCell(rowId, entry.EnabledIndex, condition.Enabled);
                changeAcked = m_table.SetCell(rowId, entry.AckedIndex, condition.Acked);
                changeLastAckTime = m_table.SetCell(rowId, entry.LastAckTimeIndex, condition.LastAckTime);
                changeSubCondLastActive = m_table.SetCell(rowId, entry.SubCondLastActiveIndex, condition.SubCondLastActive);
                changeCondLastActive = m_table.SetCell(rowId, entry.CondLastActiveIndex, condition.CondLastActive);
                changeLastInactive = m_table.SetCell(rowId, entry.LastInactiveIndex, condition.LastInactive);
                changeAcknowledgerId = m_table.SetCell(rowId, entry.AcknowledgerIDIndex, condition.AcknowledgerID);
                changeComment = m_table.SetCell(rowId, entry.CommentIndex, condition.Comment);
                // The result of the last-changing-time write is not kept, so an update that only
                // moves this timestamp leaves the mask at None.
                m_table.SetCell(rowId, entry.LastChangingTimeIndex, condition.LastChangingTime);
                changeMessage = m_table.SetCell(rowId, entry.MessageIndex, condition.Message);
            }

            // The twelve flags are positional arguments. Keep their order in line with
            // PropertyChangeMaskHelper.CreateChangeMask when adding or removing a column.
            return PropertyChangeMaskHelper.CreateChangeMask(changeActive, changeSubCond, changeQuality, changeEnabled, changeAcked,
                changeLastAckTime, changeSubCondLastActive, changeCondLastActive, changeLastInactive, changeAcknowledgerId, changeComment, 
                changeMessage);
        }

        #endregion

        #region GetCondition

        /// <summary>
        /// Получить состояние тега.
        /// </summary>
        /// <param name="treeNode">Узел дерева тегов.</param>
        /// <param name="tagName">Имя тега.</param>
        /// <param name="rowId">Идентификатор строки таблицы конфигурации.</param>
        /// <param name="entry">Описатель состояния тега.</param>
        /// <returns>Состояние тега.</returns>
        private AlarmCondition GetCondition(ObjectTreeNode treeNode, string tagName, long rowId, ref ConditionEntry entry)
        {
            AlarmCondition condition;

            using (new Lock(m_table.Synchronizer))
            {
                // Enabled and quality go to the constructor, and Active is set in the initializer.
                // That has to happen before SetActiveSubConditionInternal, which receives
                // condition.Active. Every cell is read under the table lock, so a SetCondition
                // running at the same time cannot mix its values into this snapshot.
                condition = new AlarmCondition(entry.ConditionType, treeNode, tagName, 
                    m_table.GetCellBoolean(rowId, entry.EnabledIndex), m_table.GetCellInt32(rowId, entry.QualityIndex)) 
                    { Active = m_table.GetCellBoolean(rowId, entry.ActiveIndex) };
                condition.SetActiveSubConditionInternal(condition.Active,
                    m_table.GetCellString(rowId, entry.ActiveSubCondIndex),
                    m_table.GetCellInt32(rowId, entry.ActiveSubCondSeverityIndex),
                    m_table.GetCellBoolean(rowId, entry.ActiveSubCondEnabledIndex),
                    m_table.GetCellString(rowId, entry.ActiveSubCondDescriptionIndex),
                    m_table.GetCellString(rowId, entry.ActiveSubCondDefinitionIndex));
                condition.Acked = m_table.GetCellBoolean(rowId, entry.AckedIndex);
                condition.LastAckTime = m_table.GetCellDateTime(rowId, entry.LastAckTimeIndex);
                condition.SubCondLastActive = m_table.GetCellDateTime(rowId, entry.SubCondLastActiveIndex);
                condition.CondLastActive = m_table.GetCellDateTime(rowId, entry.CondLastActiveIndex);
                condition.LastInactive = m_table.GetCellDateTime(rowId, entry.LastInactiveIndex);
                condition.AcknowledgerID = m_table.GetCellString(rowId, entry.AcknowledgerIDIndex);
                condition.Comment = m_table.GetCellString(rowId, entry.CommentIndex);
                condition.LastChangingTime = m_table.GetCellDateTime(rowId, entry.LastChangingTimeIndex);
                condition.Message = m_table.GetCellString(rowId, entry.MessageIndex);
            }

            return condition;
        }

        /// <summary>
        /// Получить имена состояний. события которых рассчитываются, 
        /// при изменении значения указанного атрибута.
        /// </summary>
        /// <param name="tagDescriptorType">Тип тега.</param>
        /// <param name="attribute">Атрибут, по значению которого рассчитывается событие состояния.</param>
        /// <returns></returns>
        private static string[] GetConditionsForAttribute(TagDescriptorType type, AttributeDescriptor attribute)
        {
            // Collects the names of the tag type's condition types whose active script marks this
            // attribute as a start argument. The result is an empty array, never null, when no
            // condition qualifies.
            List<string> conditions = new List<string>();

            foreach (AlarmConditionType acType in type.AlarmConditionTypes)
            {
                if (IsStart(acType, attribute.Name))
                {
                    conditions.Add(acType.Name);
                }
            }

            return conditions.ToArray();
        }

        /// <summary>
        /// Определить, что указанный атрибут найден в скрптах, расчитывающих состояния.
        /// </summary>
        /// <param name="conditionType">Тип сигнального состояния.</param>
        /// <param name="attribute">Имя атрибута.</param>
        /// <returns></returns>
        private static bool IsStart(AlarmConditionType conditionType, string attribute)
        {
            // Non-attribute condition types never start on an attribute. Neither do types with no
            // active handler, or whose active handler key finds no handler. The result is true
            // only when the active handler's script has an argument named after the attribute and
            // that argument has IsStartScript set.
            AttributeAlarmConditionType aaType = conditionType as AttributeAlarmConditionType;

            if (aaType == null)
                return false;

            if (aaType.ActiveScriptHandler == null)
                return false;

            ConditionScriptHandler conditionScriptHandler = aaType.ScriptHandlers[aaType.ActiveScriptHandler];

            if (conditionScriptHandler == null)
                return false;

            bool start = false;

            // Arguments is cast to INamedItemCollection so it can be indexed by name; the null
            // check that follows covers a name with no argument.
            Argument argument = (Argument)((INamedItemCollection)conditionScriptHandler.ScriptModule.ArgumentEngine.Arguments)[attribute];

            if (argument != null && argument.IsStartScript)
            {
                start = true;
            }

            return start;
        }

        #endregion

        /// <summary>
        /// Вычислить состояния тега.
        /// </summary>
        /// <param name="dataAccess"></param>
        /// <param name="tagName"></param>
        /// <param name="rowId"></param>
        /// <param name="conditions"></param>
        /// <param name="command"></param>
        private void CalculateConditionsState(ITaggedObjectDataAccess dataAccess, long rowId, string tagName,
            string attributeName, IEnumerable<string> conditions, AttributeValue oldValue, AttributeValue value)
        {
            // dataAccess must also implement IObjectTreeNodeProvider, or the cast throws.
            // Conditions are calculated in the Runtime state. In the Binding or Starting state
            // they are calculated only for a LocalProjectItem whose
            // RecalculateConditionsByStartProject is set. In any other state nothing is
            // calculated. The two branches test different states, so at most one of them runs for
            // a given state.
            ObjectTreeNode objectTreeNode = ((IObjectTreeNodeProvider)dataAccess).ObjectTreeNode;

            if (objectTreeNode.ProjectItem.ProjectItemState == ProjectItemState.Runtime)
            {
                CalculateConditionsInternal(dataAccess, rowId, tagName, attributeName, conditions, oldValue, value, objectTreeNode);
            }

            ProjectManaging.LocalProjectItem localProject = objectTreeNode.ProjectItem as ProjectManaging.LocalProjectItem;

            if (localProject != null)
            {
                if (objectTreeNode.ProjectItem.ProjectItemState == ProjectItemState.Binding
                    || objectTreeNode.ProjectItem.ProjectItemState == ProjectItemState.Starting)
                {
                    if (localProject.RecalculateConditionsByStartProject)
                    {
                        CalculateConditionsInternal(dataAccess, rowId, tagName, attributeName, conditions, oldValue, value, objectTreeNode);
                    }
                }
            }
        }

        /// <summary>
        /// Вычислить состояния тега
        /// </summary>
        /// <param name="dataAccess"></param>
        /// <param name="tagName"></param>
        /// <param name="rowId"></param>
        /// <param name="conditions"></param>
        /// <param name="command"></param>
        private void CalculateConditionsInternal(ITaggedObjectDataAccess dataAccess, long rowId, string tagName,
            string attributeName, IEnumerable<string> conditions, AttributeValue oldValue, AttributeValue value, ObjectTreeNode objectTreeNode)
        {
            // Each name is looked up again, because the list holds names and not entries. Unknown
            // names log WriteWarning, and conditions without a script log WriteScriptNullWarning.
            // Disabled conditions are read but neither evaluated nor written.
            foreach (string condition in conditions)
            {
                ConditionEntry entry;

                if (m_conditionNameToColumns.TryGetValue(condition, out entry))
                {
                    if (entry.ConditionScript != null)
                    {
                        AlarmCondition cond = GetCondition(objectTreeNode, tagName, rowId, ref entry);

                        if (cond.Enabled)
                        {
                            // The script changes cond in place, so the old Active and Acked flags
                            // and a full clone are taken before it runs. The log items below are
                            // built from that earlier state.
                            bool oldActive = cond.Active;
                            bool oldAcked = cond.Acked;
                            AlarmCondition oldAlarmCondition = (AlarmCondition) cond.Clone();
                            entry.ConditionScript.CheckConditionState(dataAccess, tagName, attributeName, oldValue, value, cond);

                            // dataAccess must also implement IDirectConditionsAccess. The
                            // evaluated condition is written through it and not directly into this
                            // table.
                            IDirectConditionsAccess directCondAccess = (IDirectConditionsAccess)dataAccess;

                            directCondAccess.SetCondition(tagName, cond);

                            // First log case: the condition was active and unacknowledged, both
                            // old and new states have an active sub-condition, the names differ,
                            // and the old state requires acknowledgement. For example, an
                            // unacknowledged alarm moving from sub-condition "Hi" to "HiHi" saves
                            // a log item for the old "Hi" state.
                            if (oldActive && !oldAcked && oldAlarmCondition.ActiveSubCondition != null && cond.ActiveSubCondition != null &&
                                oldAlarmCondition.ActiveSubCondition.Name != cond.ActiveSubCondition.Name &&
                                oldAlarmCondition.AcknowledgeRequired)
                            {
                                AlarmLogItem conditionLogItem = ConvertAlarmConditionToAlarmLogItem(objectTreeNode.FullName, tagName, oldAlarmCondition, oldValue);
                                directCondAccess.SaveLastCondition(tagName, conditionLogItem);
                            }

                            // This test is true only when Acked was false before and is still
                            // false after the script. Within it, a condition going from active to
                            // inactive while still requiring acknowledgement saves its last active
                            // state.
                            if (!oldAcked && oldAcked == cond.Acked)
                            {
                                if (oldActive && !cond.Active && oldAlarmCondition.AcknowledgeRequired)
                                {
                                    AlarmLogItem conditionLogItem = ConvertAlarmConditionToAlarmLogItem(objectTreeNode.FullName, tagName, oldAlarmCondition, oldValue);
                                    directCondAccess.SaveLastCondition(tagName, conditionLogItem);
                                }

                            }
                        }
                    }
                    else
                    {
                        WriteScriptNullWarning(condition);
                    }
                }
                else
                {
                    WriteWarning(condition);
                }
            }
        }


        /// <summary>
        /// Builds an inactive, unacknowledged log item from the given, earlier condition. It gets a
        /// new Guid, an empty acknowledger and comment, LastAckTime set to DateTime.MinValue, the
        /// message taken from SubCondLastActiveDescription, and the attribute value from before the
        /// change. condition.ActiveSubCondition.Name is read, so the condition must have an active
        /// sub-condition.
        /// </summary>
        private AlarmLogItem ConvertAlarmConditionToAlarmLogItem(string nodeName, string tagName, AlarmCondition condition, AttributeValue oldValue)
        {
            AlarmLogItem conditionLogItem = new AlarmLogItem();

            conditionLogItem.TagName = tagName;
            conditionLogItem.TreeNodeId = nodeName;
            conditionLogItem.LastChangingTime = condition.LastChangingTime;
            conditionLogItem.LastAckTime = DateTime.MinValue;
            conditionLogItem.SourceId = condition.GetSourceId();
            conditionLogItem.Message = condition.SubCondLastActiveDescription;
            conditionLogItem.Active = false;
            conditionLogItem.Acked = false;
            conditionLogItem.Category = condition.GetCategoryId();
            conditionLogItem.GroupId = condition.GetGroupId();
            conditionLogItem.AlarmParameterValue = oldValue;
            conditionLogItem.AcknowledgerId = string.Empty;
            conditionLogItem.Comment = string.Empty;
            conditionLogItem.Id = Guid.NewGuid();
            conditionLogItem.ActiveSubCondition = condition.ActiveSubCondition.Name;
            conditionLogItem.ConditionTypeName = condition.ConditionType.Name;

            return conditionLogItem;
        }

        /// <summary>
        /// Обновить состояния в соответствии с типом описателя тега.
        /// </summary>        
        private void UpdateConditionsMap(TagDescriptorType tagDescriptorType)
        {
            // Builds the map for the first time. For each condition type all seventeen column
            // indexes are looked up, and GetColumnIndex throws ObjectModelException if any column
            // is missing, so Update has to have created them. The script comes from the
            // ConditionScriptHandlersManager service when there is one; otherwise ConditionScript
            // stays null.
            IDictionary<string, IConditionScript> conditionScripts = null;

            ConditionScriptHandlersManager conditionScriptHandlersManager =
                (ConditionScriptHandlersManager)tagDescriptorType.GetService(typeof(ConditionScriptHandlersManager));

            if (conditionScriptHandlersManager != null)
            {
                conditionScripts = conditionScriptHandlersManager.GetConditionScripts(tagDescriptorType);
            }

            foreach (AlarmConditionType conditionType in tagDescriptorType.AlarmConditionTypes)
            {
                int activeColumnIndex = GetColumnIndex(conditionType.Name, ActiveColumnNameSuffix);
                int activeSubCondColumnIndex = GetColumnIndex(conditionType.Name, ActiveSubCondColumnNameSuffix);
                int activeSubCondSeverityColumnIndex = GetColumnIndex(conditionType.Name, ActiveSubCondColumnSeveritySuffix);
                int activeSubCondEnabledColumnIndex = GetColumnIndex(conditionType.Name, ActiveSubCondColumnEnabledSuffix);
                int activeSubCondDescriptionColumnIndex = GetColumnIndex(conditionType.Name, ActiveSubCondColumnDescriptionSuffix);
                int activeSubCondDefinitionColumnIndex = GetColumnIndex(conditionType.Name, ActiveSubCondColumnDefinitionSuffix);
                int qualityColumnIndex = GetColumnIndex(conditionType.Name, ConditinQualityColumnNameSuffix);
                // An empty suffix selects the base column named after the condition, which holds
                // its enabled flag.
                int enabledColumnIndex = GetColumnIndex(conditionType.Name, string.Empty);
                int ackedColumnIndex = GetColumnIndex(conditionType.Name, AckedColumnNameSuffix);
                int lastAckTimeColumnIndex = GetColumnIndex(conditionType.Name, LastAckTimeColumnNameSuffix);
                int subCondLastActiveColumnIndex = GetColumnIndex(conditionType.Name, SubCondLastActiveColumnNameSuffix);
                int condLastActiveColumnIndex = GetColumnIndex(conditionType.Name, CondLastActiveColumnNameSuffix);
                int lastInactiveColumnIndex = GetColumnIndex(conditionType.Name, LastInactiveColumnNameSuffix);
                int acknowledgerIdColumnIndex = GetColumnIndex(conditionType.Name, AcknowledgerIdColumnNameSuffix);
                int commentColumnIndex = GetColumnIndex(conditionType.Name, CommentColumnNameSuffix);
                int lastChangingTimeColumnIndex = GetColumnIndex(conditionType.Name, LastChangingTimeColumnNameSuffix);
                int messageColumnIndex = GetColumnIndex(conditionType.Name, MessageColumnNameSuffix);

                IConditionScript scripts = null;
                // When the manager has no script for this name, TryGetValue leaves scripts null.
                // CalculateConditionsInternal then logs WriteScriptNullWarning for the condition.
                if (conditionScripts != null)
                    conditionScripts.TryGetValue(conditionType.Name, out scripts);

                m_conditionNameToColumns[conditionType.Name] =
                    new ConditionEntry(conditionType, activeColumnIndex, activeSubCondColumnIndex, activeSubCondSeverityColumnIndex,
                        activeSubCondEnabledColumnIndex, activeSubCondDescriptionColumnIndex, activeSubCondDefinitionColumnIndex,
                        qualityColumnIndex, enabledColumnIndex, ackedColumnIndex, lastAckTimeColumnIndex, subCondLastActiveColumnIndex,
                        condLastActiveColumnIndex, lastInactiveColumnIndex, acknowledgerIdColumnIndex, commentColumnIndex, lastChangingTimeColumnIndex,
                        messageColumnIndex, scripts);
            }
        }

        /// <summary>
        /// Used once the map is filled. Only the script of each existing entry is refreshed, and
        /// the stored condition type and column indexes are kept. Condition types not yet in the
        /// map are skipped, and entries whose type has been removed stay in the map.
        /// </summary>
        private void UpdateConditionsMapRuntime(TagDescriptorType tagDescriptorType)
        {
            IDictionary<string, IConditionScript> conditionScripts = null;

            ConditionScriptHandlersManager conditionScriptHandlersManager =
                (ConditionScriptHandlersManager)tagDescriptorType.GetService(typeof(ConditionScriptHandlersManager));

            if (conditionScriptHandlersManager != null)
            {
                conditionScripts = conditionScriptHandlersManager.GetConditionScripts(tagDescriptorType);
            }

            foreach (AlarmConditionType conditionType in tagDescriptorType.AlarmConditionTypes)
            {
                ConditionEntry entry;

                if (m_conditionNameToColumns.TryGetValue(conditionType.Name, out entry))
                {
                    IConditionScript scripts = null;
                    if (conditionScripts != null)
                        conditionScripts.TryGetValue(conditionType.Name, out scripts);

                    m_conditionNameToColumns[conditionType.Name] =
                        new ConditionEntry(entry.ConditionType, entry. ActiveIndex, entry.ActiveSubCondIndex, entry.ActiveSubCondSeverityIndex,
                            entry.ActiveSubCondEnabledIndex, entry.ActiveSubCondDescriptionIndex, entry.ActiveSubCondDefinitionIndex,
                            entry.QualityIndex, entry.EnabledIndex, entry.AckedIndex, entry.LastAckTimeIndex, entry.SubCondLastActiveIndex,
                            entry.CondLastActiveIndex, entry.LastInactiveIndex, entry.AcknowledgerIDIndex, entry.CommentIndex, entry.LastChangingTimeIndex,
                            entry.MessageIndex, scripts);
                }
            }
        }

        /// <summary>
        /// Holds one condition's column indexes and its script. It is immutable, and methods take
        /// it by ref so it is not copied on each call. The constructor's parameter order differs
        /// from the field order: active comes second, quality eighth and enabled ninth. Both call
        /// sites follow that order.
        /// </summary>
        private struct ConditionEntry
        {
            public readonly AlarmConditionType ConditionType;
            public readonly int QualityIndex;
            public readonly int ActiveIndex;
            public readonly int EnabledIndex;
            public readonly int AckedIndex;
            public readonly int LastAckTimeIndex;
            public readonly int SubCondLastActiveIndex;
            public readonly int CondLastActiveIndex;
            public readonly int LastInactiveIndex;
            public readonly int AcknowledgerIDIndex;
            public readonly int CommentIndex;
            public readonly int MessageIndex;
            public readonly int ActiveSubCondIndex;
            public readonly int ActiveSubCondSeverityIndex;
            public readonly int ActiveSubCondEnabledIndex;
            public readonly int ActiveSubCondDescriptionIndex;
            public readonly int ActiveSubCondDefinitionIndex;
            public readonly IConditionScript ConditionScript;
            public readonly int LastChangingTimeIndex;


            public ConditionEntry(AlarmConditionType conditionType, int activeIndex,
                int activeSubCondIndex, int activeSubCondSeverityIndex, int activeSubCondEnabledIndex, int activeSubCondDescriptionIndex,
                int activeSubCondDefinitionIndex, int qualityIndex, int enabledIndex, int ackedIndex,
                int lastAckTimeIndex, int subCondLastActiveIndex, int condLastActiveIndex, int lastInactiveIndex, int acknowledgerIdIndex,
                int commentIndex, int lastChangingTimeIndex, int messageIndex, IConditionScript conditionScript)
            {
                ConditionType = conditionType;
                ActiveIndex = activeIndex;
                ActiveSubCondIndex = activeSubCondIndex;
                ActiveSubCondSeverityIndex = activeSubCondSeverityIndex;
                ActiveSubCondEnabledIndex = activeSubCondEnabledIndex;
                ActiveSubCondDescriptionIndex = activeSubCondDescriptionIndex;
                ActiveSubCondDefinitionIndex = activeSubCondDefinitionIndex;
                QualityIndex = qualityIndex;
                EnabledIndex = enabledIndex;
                AckedIndex = ackedIndex;
                LastAckTimeIndex = lastAckTimeIndex;
                SubCondLastActiveIndex = subCondLastActiveIndex;
                CondLastActiveIndex = condLastActiveIndex;
                LastInactiveIndex = lastInactiveIndex;
                AcknowledgerIDIndex = acknowledgerIdIndex;
                CommentIndex = commentIndex;
                ConditionScript = conditionScript;
                LastChangingTimeIndex = lastChangingTimeIndex;
                MessageIndex = messageIndex;
            }
        }

        /// <summary>
        /// Удалить колонки состояния из таблицы тега.
        /// </summary>        
        private static void RemoveConditionColumns(TableDescription tableDescription, string conditionTypeName)
        {
            // Removes the seventeen columns by name, with the same name-plus-suffix rule that
            // AddConditionColumn uses.
            tableDescription.ColumnDescriptions.Remove(tableDescription.ColumnDescriptions[conditionTypeName + ActiveColumnNameSuffix]);
            tableDescription.ColumnDescriptions.Remove(tableDescription.ColumnDescriptions[conditionTypeName + ActiveSubCondColumnNameSuffix]);
            tableDescription.ColumnDescriptions.Remove(tableDescription.ColumnDescriptions[conditionTypeName + ActiveSubCondColumnSeveritySuffix]);
            tableDescription.ColumnDescriptions.Remove(tableDescription.ColumnDescriptions[conditionTypeName + ActiveSubCondColumnEnabledSuffix]);
            tableDescription.ColumnDescriptions.Remove(tableDescription.ColumnDescriptions[conditionTypeName + ActiveSubCondColumnDescriptionSuffix]);
            tableDescription.ColumnDescriptions.Remove(tableDescription.ColumnDescriptions[conditionTypeName + ActiveSubCondColumnDefinitionSuffix]);
            tableDescription.ColumnDescriptions.Remove(tableDescription.ColumnDescriptions[conditionTypeName + ConditinQualityColumnNameSuffix]);
            tableDescription.ColumnDescriptions.Remove(tableDescription.ColumnDescriptions[conditionTypeName + AckedColumnNameSuffix]);
            tableDescription.ColumnDescriptions.Remove(tableDescription.ColumnDescriptions[conditionTypeName + LastAckTimeColumnNameSuffix]);
            tableDescription.ColumnDescriptions.Remove(tableDescription.ColumnDescriptions[conditionTypeName + SubCondLastActiveColumnNameSuffix]);
            tableDescription.ColumnDescriptions.Remove(tableDescription.ColumnDescriptions[conditionTypeName + CondLastActiveColumnNameSuffix]);
            tableDescription.ColumnDescriptions.Remove(tableDescription.ColumnDescriptions[conditionTypeName + LastInactiveColumnNameSuffix]);
            tableDescription.ColumnDescriptions.Remove(tableDescription.ColumnDescriptions[conditionTypeName + AcknowledgerIdColumnNameSuffix]);
            tableDescription.ColumnDescriptions.Remove(tableDescription.ColumnDescriptions[conditionTypeName + CommentColumnNameSuffix]);
            tableDescription.ColumnDescriptions.Remove(tableDescription.ColumnDescriptions[conditionTypeName + LastChangingTimeColumnNameSuffix]);
            tableDescription.ColumnDescriptions.Remove(tableDescription.ColumnDescriptions[conditionTypeName]);
            tableDescription.ColumnDescriptions.Remove(tableDescription.ColumnDescriptions[conditionTypeName + MessageColumnNameSuffix]);
        }        


        /// <summary>
        /// Получить идентификатор колонки состояния по его имени.
        /// </summary>
        /// <param name="conditionTypeName"></param>
        /// <returns></returns>
        private int GetColumnIndex(string conditionTypeName, string columnSuffix)
        {
            // Looks up a condition column by name plus suffix and throws ObjectModelException with
            // the table name and the full column name when it is missing. Callers never get -1.
            int columnIndex = m_table.Owner.ColumnDescriptions.IndexByName(conditionTypeName + columnSuffix);

            if (columnIndex == -1)
                throw new ObjectModelException(
                    StringUtilities.Format(Ralvatix.ObjectModel.Resources.Strings.ColumnNotFound, m_table.Name,
                        conditionTypeName + columnSuffix));

            return columnIndex;
        }

        /// <summary>
        /// Записать в журнал предупреждение.
        /// </summary>
        /// <param name="conditionName"></param>
        private void WriteWarning(string conditionName)
        {
            // A warning is written only if the trace switch allows warnings. The tag type's name
            // is included when one is known.
            if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
            {
                if (m_tagDescriptorType != null)
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format("Не удается найти состояние {1} у типа тега {0}", m_tagDescriptorType.Name, conditionName));
                else
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format("Не удается найти состояние {0} у типа тега", conditionName));
            }
        }

        /// <summary>
        /// Reports a condition that has a map entry but no script to evaluate it. It is only traced
        /// and does not stop the other conditions from being calculated.
        /// </summary>
        private void WriteScriptNullWarning(string conditionName)
        {
            if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
            {
                if (m_tagDescriptorType != null)
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format("Не найдена обработка алгоритма вычисления сигнального сотсояния {1} у типа тега {0}", m_tagDescriptorType.Name, conditionName));
                else
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format("Не найдена обработка алгоритма вычисления сигнального сотсояния {0} у типа тега", conditionName));
            }
        }

        /// <summary>
        /// Определить, что указанная колонка является колонкой состояния тега.
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private static bool IsConditionColumn(string columnName)
        {
            // Matches by substring, so any column whose name contains one of the sixteen condition
            // suffixes counts. The base condition column has no suffix and is not detected here;
            // Update recognises it by looking it up in AlarmConditionTypes.
            return columnName.Contains(ActiveColumnNameSuffix) ||
                columnName.Contains(ActiveSubCondColumnNameSuffix) ||
                columnName.Contains(ActiveSubCondColumnSeveritySuffix) ||
                columnName.Contains(ActiveSubCondColumnEnabledSuffix) ||
                columnName.Contains(ActiveSubCondColumnDescriptionSuffix) ||
                columnName.Contains(ActiveSubCondColumnDefinitionSuffix) ||
                columnName.Contains(ConditinQualityColumnNameSuffix) ||
                columnName.Contains(AckedColumnNameSuffix) ||
                columnName.Contains(LastAckTimeColumnNameSuffix) ||
                columnName.Contains(SubCondLastActiveColumnNameSuffix) ||
                columnName.Contains(CondLastActiveColumnNameSuffix) ||
                columnName.Contains(LastInactiveColumnNameSuffix) ||
                columnName.Contains(AcknowledgerIdColumnNameSuffix) ||
                columnName.Contains(CommentColumnNameSuffix) ||   
                columnName.Contains(LastChangingTimeColumnNameSuffix) ||
                columnName.Contains(MessageColumnNameSuffix);
        }

        /// <summary>
        /// Проверить наличие колонок состояния в таблице тега.
        /// </summary>
        private void CheckConditionsColumns(TableDescription tableDescription)
        {
            // If any of a condition's seventeen columns is missing, AddConditionColumn is called,
            // and it adds only the missing ones. m_tagDescriptorType must be set, which Update
            // checks before calling this.
            foreach (AlarmConditionType conditionType in m_tagDescriptorType.AlarmConditionTypes)
            {
                if (tableDescription.ColumnDescriptions[conditionType.Name] == null ||
                    tableDescription.ColumnDescriptions[conditionType.Name + ActiveColumnNameSuffix] == null ||
                    tableDescription.ColumnDescriptions[conditionType.Name + ActiveSubCondColumnNameSuffix] == null ||
                    tableDescription.ColumnDescriptions[conditionType.Name + ActiveSubCondColumnSeveritySuffix] == null ||
                    tableDescription.ColumnDescriptions[conditionType.Name + ActiveSubCondColumnEnabledSuffix] == null ||
                    tableDescription.ColumnDescriptions[conditionType.Name + ActiveSubCondColumnDescriptionSuffix] == null ||
                    tableDescription.ColumnDescriptions[conditionType.Name + ActiveSubCondColumnDefinitionSuffix] == null ||
                    tableDescription.ColumnDescriptions[conditionType.Name + ConditinQualityColumnNameSuffix] == null ||
                    tableDescription.ColumnDescriptions[conditionType.Name + AckedColumnNameSuffix] == null ||
                    tableDescription.ColumnDescriptions[conditionType.Name + LastAckTimeColumnNameSuffix] == null ||
                    tableDescription.ColumnDescriptions[conditionType.Name + SubCondLastActiveColumnNameSuffix] == null ||
                    tableDescription.ColumnDescriptions[conditionType.Name + CondLastActiveColumnNameSuffix] == null ||
                    tableDescription.ColumnDescriptions[conditionType.Name + LastInactiveColumnNameSuffix] == null ||
                    tableDescription.ColumnDescriptions[conditionType.Name + AcknowledgerIdColumnNameSuffix] == null ||
                    tableDescription.ColumnDescriptions[conditionType.Name + CommentColumnNameSuffix] == null ||
                    tableDescription.ColumnDescriptions[conditionType.Name + LastChangingTimeColumnNameSuffix] == null ||
                    tableDescription.ColumnDescriptions[conditionType.Name + MessageColumnNameSuffix] == null)
                    AddConditionColumn(tableDescription, CreateConditionColumn(conditionType));
            }
        }

        /// <summary>
        /// Initialises a new row: the enabled column gets the type's Enabled, Active is false and
        /// Acked is true. All other condition cells keep their column defaults, such as severity
        /// -1.
        /// </summary>
        private void SetConditionDefault(long id)
        {
            foreach (AlarmConditionType conditionType in m_tagDescriptorType.AlarmConditionTypes)
            {
                int ei = GetColumnIndex(conditionType.Name);
                m_table.SetCell(id, ei, conditionType.Enabled);

                int ai = GetColumnIndex(conditionType.Name + ActiveColumnNameSuffix);
                m_table.SetCell(id, ai, false);

                int aci = GetColumnIndex(conditionType.Name + AckedColumnNameSuffix);
                m_table.SetCell(id, aci, true);
            }
        }

        /// <summary>
        /// Получить индекс колонки таблицы.
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private int GetColumnIndex(string columnName)
        {
            // Looks up both the index and the description, throwing ObjectModelException if either
            // is missing, so the returned index is always a valid column.
            int columnIndex = m_table.Owner.ColumnDescriptions.IndexByName(columnName);

            if (columnIndex == -1)
                throw new ObjectModelException(Ralvatix.ObjectModel.Resources.Strings.ColumnNotFound);

            ColumnDescription columnDescription = m_table.Owner.ColumnDescriptions[columnName];

            if (columnDescription == null)
                throw new ObjectModelException(Ralvatix.ObjectModel.Resources.Strings.ColumnNotFound);

            return columnIndex;
        }

        /// <summary>
        /// Перезагрузка состояний.
        /// </summary>
        /// <param name="tagDescriptorType">Тип тега.</param>
        /// <param name="tagId">Идентификатор строки конфигурационной таблицы.</param>
        private void ReloadingConditions(TagDescriptorType tagDescriptorType, long tagId)
        {
            // Resets only each condition's enabled flag to its type's setting. Active,
            // acknowledgement and the other state cells keep their stored values.
            foreach (AlarmConditionType acType in tagDescriptorType.AlarmConditionTypes)
            {
                SetConditionEnabledPlain(tagId, acType.Name, acType.Enabled);
            }
        }

        /// <summary>
        /// Установить признак сигнального состояния.
        /// </summary>
        /// <param name="tagId">Идентификатор конфигурационной таблицы.</param>
        /// <param name="name">Имя колонки.</param>
        /// <param name="enabled">Признак разрешения сигнального состояния.</param>
        private void SetConditionEnabledPlain(long tagId, string name, bool enabled)
        {
            // Resolves the row and the column separately and only traces a warning when either is
            // missing, so reloading one condition does not throw.
            long rowId;

            if (!m_table.Select((int)RuntimeReservedColumnIndexes.TagId, tagId, out rowId))
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, Ralvatix.ObjectModel.Resources.Strings.TagNotFoundInTable);

                return;
            }

            int columnIndex = m_table.Owner.ColumnDescriptions.IndexByName(name);

            if (columnIndex == -1)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format(Ralvatix.ObjectModel.Resources.Strings.TagNotFoundInTable, name, m_table.Name));

                return;
            }

            m_table.SetCell(rowId, columnIndex, enabled);
        }

        #endregion Conditions

        /// <summary>
        /// Both maps are filled by UpdateMap. An empty map makes UpdateMap do a full build with
        /// index lookups; a non-empty one only gets its scripts refreshed.
        /// </summary>
        private readonly Dictionary<string, ConditionEntry> m_conditionNameToColumns = new Dictionary<string, ConditionEntry>();
        private readonly Dictionary<string, AttributeEntry> m_attributeNameToColumns = new Dictionary<string, AttributeEntry>();

        /// <summary>
        /// Holds the four column indexes, the accessor pair, the handler scripts, the names of the
        /// dependent conditions and the read-only flag of one attribute. The accessors take the
        /// entry by ref, so they read its indexes without copying it.
        /// </summary>
        private struct AttributeEntry
        {
            public readonly AttributeValue.TypeCode TypeCode;
            public readonly int DateIndex;
            public readonly int QualityIndex;
            public readonly int AggregateIndex;
            public readonly int ValueIndex;
            public readonly SetValueAccessor SetValueAccessor;
            public readonly GetValueAccessor GetValueAccessor;
            public readonly IHandlerScript[] Handlers;
            public readonly bool IsReadOnly;
            public readonly string[] Conditions;

            public AttributeEntry(AttributeValue.TypeCode typeCode, int dateIndex, int qualityIndex, int aggregateIndex, int valueIndex,
                SetValueAccessor setValueAccessor, GetValueAccessor getValueAccessor, IHandlerScript[] handlers,
                string[] conditions, bool readOnly)
            {
                TypeCode = typeCode;
                DateIndex = dateIndex;
                QualityIndex = qualityIndex;
                AggregateIndex = aggregateIndex;
                ValueIndex = valueIndex;
                SetValueAccessor = setValueAccessor;
                GetValueAccessor = getValueAccessor;
                IsReadOnly = readOnly;
                Handlers = handlers;
                Conditions = conditions;
            }
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="dataStore">Хранилище данных.</param>
        /// <param name="tagDescriptorTypeId">Идентификатор типа тега.</param>
        public TagTable(DataStore dataStore, Guid tagDescriptorTypeId)
        {
            // Only looks the table up by the id's string form. No tag type is stored, so Update
            // and AddTag later throw, and UpdateMap needs a tag type argument.
            Constraints.CheckNotNull(dataStore, "dataStore");

            string tableName = tagDescriptorTypeId.ToString();

            m_table = dataStore.Tables[tableName];
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="dataStore">Хранилище данных.</param>
        /// <param name="tagDescriptorType">Тип тега.</param>
        public TagTable(DataStore dataStore, TagDescriptorType tagDescriptorType)
        {
            Constraints.CheckNotNull(dataStore, "dataStore");
            Constraints.CheckNotNull(tagDescriptorType, "tagDescriptorType");

            m_tagDescriptorType = tagDescriptorType;

            Guid tagDescriptorId;

            // Обратите внимание - данные из базы конфигурации проекта.
            if (DataBaseUtilities.GetTagDescriptorTypeId(tagDescriptorType, out tagDescriptorId))
            {
                string tableName = tagDescriptorId.ToString();
                m_table = dataStore.Tables[tableName];

                if (m_table == null)
                {
                    // A new description starts with the tag-id column, then four columns for each
                    // attribute, then seventeen for each condition. The two true arguments of the
                    // tag-id column are passed to ColumnDescription as they are.
                    TableDescription tableDescription = new TableDescription(tableName);
                    tableDescription.ColumnDescriptions.Add(new ColumnDescription(TagIdColumnName, new DataTypeInt64(), true, true));

                    foreach (AttributeDescriptor attributeDescriptor in m_tagDescriptorType.AttributeDescriptors)
                    {
                        AddColumn(tableDescription, CreateColumn(attributeDescriptor));
                    }

                    foreach (AlarmConditionType conditionType in m_tagDescriptorType.AlarmConditionTypes)
                    {
                        AddConditionColumn(tableDescription, CreateConditionColumn(conditionType));
                    }

                    // After the description is added, the table is fetched again by name, so
                    // m_table refers to the table created for the new description.
                    dataStore.TableDescriptions.Add(tableDescription);
                    m_table = dataStore.Tables[tableName];
                }
            }
        }

        /// <summary>
        /// Обновить часть описателя таблица, соответстующую
        /// атрибутам типа объекта данных.
        /// </summary>
        public void Update()
        {
            // Brings the existing columns in line with the tag type. It needs both the table and
            // the tag type, so only the constructor that takes a TagDescriptorType makes this call
            // valid.
            if (m_table == null || m_tagDescriptorType == null)
                throw new InvalidOperationException(Ralvatix.ObjectModel.Resources.Strings.TagTableValidConstructorMustBeUsed);

            TableDescription tableDescription = m_table.Owner;

            List<ColumnDescription> addNewColumns = new List<ColumnDescription>(tableDescription.ColumnDescriptions.Count);
            List<ColumnDescription> deleteColumns = new List<ColumnDescription>(tableDescription.ColumnDescriptions.Count);
            List<ColumnDescription> deleteConditionColumns = new List<ColumnDescription>(tableDescription.ColumnDescriptions.Count);

            foreach (ColumnDescription columnDescriptor in tableDescription.ColumnDescriptions)
            {
                // Companion columns, the column named RecordId, the tag-id column and suffixed
                // condition columns are skipped. What remains are attribute value columns, base
                // condition columns, or columns left over from removed items.
                if (!columnDescriptor.Name.Contains(DateTimeColumnNameSuffix) &&
                    !columnDescriptor.Name.Contains(QualityColumnNameSuffix) &&
                    !columnDescriptor.Name.Contains(AggregateColumnNameSuffix) &&
                    columnDescriptor.Name != "RecordId" &&
                    columnDescriptor.Name != TagIdColumnName &&
                    !IsConditionColumn(columnDescriptor.Name))
                {
                    // An attribute whose column type no longer matches is queued for deletion and
                    // for recreation with the new type. A matching column is left with its data.
                    AttributeDescriptor attributeDescriptor = m_tagDescriptorType.AttributeDescriptors[columnDescriptor.Name];

                    if (attributeDescriptor != null)
                    {
                        if (!IsSameType(columnDescriptor, attributeDescriptor))
                        {
                            deleteColumns.Add(columnDescriptor);
                            addNewColumns.Add(CreateColumn(attributeDescriptor));
                        }
                    }
                    else if (m_tagDescriptorType.AlarmConditionTypes[columnDescriptor.Name] == null)
                    {
                        // A name that is neither an attribute nor a condition is treated as left
                        // over. Both RemoveColumn and RemoveConditionColumns are applied to it, so
                        // whichever set exists is dropped. For example, after attribute "Temp" is
                        // removed from the type, "Temp" and its three companion columns are
                        // removed.
                        deleteConditionColumns.Add(columnDescriptor);
                    }
                }
            }

            // Changes are collected during the loop and applied afterwards, so the column
            // collection is not changed while it is being enumerated.
            foreach (ColumnDescription columnDescriptor in deleteColumns)
            {
                // Only the value column is removed. Its companion columns stay and are kept when
                // AddColumn runs, because AddColumn adds only missing columns. The recreated
                // column starts at the type default, so the old values are lost; ChangeColumnType,
                // by contrast, copies data.
                tableDescription.ColumnDescriptions.Remove(columnDescriptor);
            }

            foreach (ColumnDescription columnDescriptor in deleteConditionColumns)
            {
                RemoveColumn(tableDescription, columnDescriptor.Name);
                RemoveConditionColumns(tableDescription, columnDescriptor.Name);
            }

            foreach (ColumnDescription columnDescriptor in addNewColumns)
            {
                AddColumn(tableDescription, columnDescriptor);
            }

            // Добавляем атрибуты, которых не хватает.
            foreach (AttributeDescriptor attributeDescriptor in m_tagDescriptorType.AttributeDescriptors)
            {
                // If any of an attribute's four columns is missing, AddColumn is called, and it
                // adds only the missing ones. This also covers attributes added to the type since
                // the table was created.
                if (tableDescription.ColumnDescriptions[attributeDescriptor.Name] == null ||
                    tableDescription.ColumnDescriptions[attributeDescriptor.Name + DateTimeColumnNameSuffix] == null ||
                    tableDescription.ColumnDescriptions[attributeDescriptor.Name + QualityColumnNameSuffix] == null ||
                    tableDescription.ColumnDescriptions[attributeDescriptor.Name + AggregateColumnNameSuffix] == null)
                    AddColumn(tableDescription, CreateColumn(attributeDescriptor));
            }

            // Проверяем наличие колонок состояний.
            CheckConditionsColumns(tableDescription);
        }


        /// <summary>
        /// Дополнить описатель таблицы данными типа объекта данных.
        /// </summary>
        /// <param name="tagDescriptorType"></param>
        public void UpdateMap(TagDescriptorType tagDescriptorType)
        {
            // An explicit tag type takes precedence over the stored one, and if both are null it
            // throws. The first call builds both maps from column indexes. Later calls only
            // refresh scripts and condition lists for names already in the maps, so an attribute
            // or condition added later gets no entry through this method.
            if (m_table == null)
                throw new InvalidOperationException(Ralvatix.ObjectModel.Resources.Strings.TagTableValidConstructorMustBeUsed);

            tagDescriptorType = tagDescriptorType ?? m_tagDescriptorType;

            if (tagDescriptorType == null)
                throw new InvalidOperationException(Ralvatix.ObjectModel.Resources.Strings.TagDescriptorTypeNotSpecified);

            if (m_attributeNameToColumns.Count == 0)
            {
                UpdateAttributesMap(tagDescriptorType);
            }
            else
            {
                UpdateAttributesMapRuntime(tagDescriptorType);
            }

            if (m_conditionNameToColumns.Count == 0)
            {
                UpdateConditionsMap(tagDescriptorType);
            }
            else
            {
                UpdateConditionsMapRuntime(tagDescriptorType);
            }
        }

        /// <summary>
        /// Добавить новый тег.
        /// </summary>
        /// <param name="tagId">Идентификатор нового тега.</param>
        /// <returns>Идентификатор строки в таблице конфигурации.</returns>
        public long AddTag(long tagId)
        {
            long rowId;

            // Requires a table and a tag type. It returns the row id, which differs from the tag
            // id used as the key.
            if (m_table == null || m_tagDescriptorType == null)
                throw new InvalidOperationException(Ralvatix.ObjectModel.Resources.Strings.TagTableValidConstructorMustBeUsed);

            bool rowDeleted = IsRowDeleted(tagId, out rowId);

            if (rowDeleted)
            {
                // A deleted row with this tag id is restored instead of a new row being added.
                // Every attribute value is reset to its default, because checkDefault is false,
                // and every condition's enabled flag is reset. The other condition cells keep what
                // the row held before.
                m_table.UndoRemoveRow(rowId);
                ReloadingAttributes(m_tagDescriptorType, tagId, false);
                ReloadingConditions(m_tagDescriptorType, tagId);
                return rowId;
            }

            // For a new row, the tag id is written first so that later lookups by Select find the
            // row.
            rowId = m_table.AddRow();
            m_table.SetCell(rowId, (int)RuntimeReservedColumnIndexes.TagId, tagId);

            foreach (AttributeDescriptor attribute in m_tagDescriptorType.AttributeDescriptors)
            {
                AttributeValue defaultValue = attribute.DefaultValue;
                // Only the value column gets the default. The date, quality and aggregate cells
                // keep their column defaults because this write goes straight to one column.
                DoSetAttributeValuePlainByRowId(rowId, attribute.Name, ref defaultValue);
            }

            SetConditionDefault(rowId);
            return rowId;
        }

        /// <summary>
        /// Проверяет наличие указанной строки в таблице конфигурации.
        /// </summary>
        /// <param name="key">Значение внешнего ключа.</param>
        /// <param name="recordId">Идентификатор строки</param>
        /// <returns></returns>
        public bool IsRowDeleted(long key, out long recordId)
        {
            // Looks up the key in the tag-id column, which must be a ColumnInt64 because of the
            // cast. recordId stays -1 unless a deleted row is found. The result is false both when
            // no row has the key and when the row is live. The record id is obtained from the row
            // index, because the two numbers are different.
            recordId = -1;
            ColumnInt64  column = (ColumnInt64)m_table.GetColumn((int)RuntimeReservedColumnIndexes.TagId);
            int rowIndex = column.FindIndexByValue(key);
            
            if (rowIndex != -1)
            {
                bool rowIsDeleted = m_table.IsRowDeleted(rowIndex);

                if(rowIsDeleted)
                    recordId = m_table.GetRecordIdByIndex(rowIndex);

                return rowIsDeleted;
            }

            return false;
        }

        /// <summary>
        /// Удалить тег.
        /// </summary>
        /// <param name="tagId">Идентификатор тега.</param>
        public void RemoveTag(long tagId)
        {
            long rowId;

            // Does nothing if there is no table or the tag has no row. The row is removed through
            // RemoveRow, and AddTag can later restore it with UndoRemoveRow.
            if (m_table != null && m_table.Select((int) RuntimeReservedColumnIndexes.TagId, tagId, out rowId))
            {
                m_table.RemoveRow(rowId);
            }
        }


        #region GetAttributeValue

        /// <summary>
        /// Проверяет наличие атрибута у типа объекта данных.
        /// </summary>
        /// <param name="dataObjectId">Идентификатор объекта данных.</param>
        /// <param name="attribute">Имя атрибута.</param>
        /// <returns></returns>
        public bool IsAttributeValueExist(long tagId, string attribute)
        {
            // Both checks must pass. Since the map belongs to the whole table, the row check only
            // confirms that the tag exists.
            long rowId;

            if (!m_table.Select((int)RuntimeReservedColumnIndexes.TagId, tagId, out rowId))
            {
                return false;
            }

            return m_attributeNameToColumns.ContainsKey(attribute);
        }

        /// <summary>
        /// Получить значение атрибута тега.
        /// </summary>
        /// <param name="tagId">Идентификатор тега.</param>
        /// <param name="attribute">Атрибут.</param>
        /// <returns></returns>
        public AttributeValue GetAttributeValue(long tagId, string attribute)
        {
            long rowId;

            if (!m_table.Select((int)RuntimeReservedColumnIndexes.TagId, tagId, out rowId))
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, Ralvatix.ObjectModel.Resources.Strings.TagNotFoundInTable);

                // A missing row or an unknown name returns an Object value with Quality 0 instead
                // of throwing, so callers must check quality or type to notice the miss.
                return new AttributeValue(AttributeValue.TypeCode.Object) { Quality = 0 };
            }

            AttributeEntry entry;

            if (m_attributeNameToColumns.TryGetValue(attribute, out entry))
            {
                // The getter stored for the attribute's type returns the value together with its
                // quality, aggregate and change time.
                return entry.GetValueAccessor(rowId, ref entry);
            }
            else
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    if (m_tagDescriptorType != null)
                        ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                            StringUtilities.Format("Не удается найти атрибут {1} у типа тега {0}", m_tagDescriptorType.Name, attribute));
                    else
                        ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                            StringUtilities.Format("Не удается найти атрибут {0} у типа тега", attribute));
                }

                return new AttributeValue(AttributeValue.TypeCode.Object) { Quality = 0 };
            }
        }

        /// <summary>
        /// Получить значение атрибута тега по имени колонки таблицы.
        /// </summary>
        /// <param name="tagId">Идентификатор тега.</param>
        /// <param name="attribute">Атрибут - имя колонки таблицы.</param>
        /// <returns></returns>
        public AttributeValue GetAttributeValuePlain(long tagId, string attribute)
        {
            // Reads one cell by column name, so it works for any column, including companion and
            // condition columns. Only the raw value is returned, with no quality, aggregate or
            // change time. The result's type follows the column type, so a Byte attribute comes
            // back through the Int32 constructor.
            long rowId;

            if (!m_table.Select((int)RuntimeReservedColumnIndexes.TagId, tagId, out rowId))
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, Ralvatix.ObjectModel.Resources.Strings.TagNotFoundInTable);

                return new AttributeValue(AttributeValue.TypeCode.Object) { Quality = 0 };
            }

            int index = m_table.Owner.ColumnDescriptions.IndexByName(attribute);

            if (index == -1)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, 
                        StringUtilities.Format(Ralvatix.ObjectModel.Resources.Strings.TagNotFoundInTable, attribute, m_table.Name));

                return new AttributeValue(AttributeValue.TypeCode.Object) { Quality = 0 };
            }

            // The description is fetched after the index check; the second null check covers a
            // name that gives an index but no description.
            ColumnDescription columnDescription = m_table.Owner.ColumnDescriptions[attribute];

            if (columnDescription == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format(Ralvatix.ObjectModel.Resources.Strings.TagNotFoundInTable, attribute, m_table.Name));

                return new AttributeValue(AttributeValue.TypeCode.Object) { Quality = 0 };
            }

            if (columnDescription.DataType.Id == DataTypeInt32.TypeId)
                return new AttributeValue(m_table.GetCellInt32(rowId, index));

            if (columnDescription.DataType.Id == DataTypeInt64.TypeId)
                return new AttributeValue(m_table.GetCellInt64(rowId, index));

            if (columnDescription.DataType.Id == DataTypeDouble.TypeId)
                return new AttributeValue(m_table.GetCellDouble(rowId, index));

            if (columnDescription.DataType.Id == DataTypeBoolean.TypeId)
                return new AttributeValue(m_table.GetCellBoolean(rowId, index));

            if (columnDescription.DataType.Id == DataTypeDecimal.TypeId)
                return new AttributeValue(m_table.GetCellDecimal(rowId, index));

            if (columnDescription.DataType.Id == DataTypeDateTime.TypeId)
                return new AttributeValue(m_table.GetCellDateTime(rowId, index));

            if (columnDescription.DataType.Id == DataTypeString.TypeId)
                return new AttributeValue(m_table.GetCellString(rowId, index));

            if (columnDescription.DataType.Id == DataTypeObject.TypeId)
                return new AttributeValue(m_table.GetCellObject(rowId, index));

            // A column type outside the eight handled types throws, unlike the missing-row and
            // missing-column cases above, which return a fallback value.
            throw new ObjectModelException(Ralvatix.ObjectModel.Resources.Strings.DataTypeNotSupported);
        }

        #endregion

        #region SetAttributeValue

        /// <summary>
        /// Установить значение атрибута тега.
        /// </summary>
        /// <param name="dataAccess">Доступ к объекту данных.</param>
        /// <param name="tagName">Имя тега.</param>
        /// <param name="tagId">Идентификатор тега.</param>
        /// <param name="attributeName">Имя атрибута.</param>
        /// <param name="projectName">Имя проекта.</param>
        /// <param name="objectName">Имя объекта.</param>
        /// <param name="value">Значение атрибута.</param>
        /// <param name="suppressReadonly"></param>
        /// <returns></returns>
        /// <remarks>Метод устанавливает значение атрибута тега через таблицы таблицы конфигурации.</remarks>
        public bool SetAttributeValue(ITaggedObjectDataAccess dataAccess, string tagName, long tagId, string attributeName,
            string projectName, string objectName, ref AttributeValue value, bool suppressReadonly)
        {
            // Order of steps: look up the name, reject read-only attributes unless
            // suppressReadonly is set, find the row, read the old value, write, then run scripts.
            // Handlers and condition recalculation run only when the write reports a change. For
            // example, writing 5 over a stored 5 with the same quality and aggregate returns false
            // and triggers nothing.
            AttributeEntry entry;

            if (m_attributeNameToColumns.TryGetValue(attributeName, out entry))
            {
                if (entry.IsReadOnly && !suppressReadonly)
                {
                    if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                        ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, Ralvatix.ObjectModel.Resources.Strings.AttributIsReadOnly);

                    return false;
                }

                long rowId;

                if (!m_table.Select((int)RuntimeReservedColumnIndexes.TagId, tagId, out rowId))
                {
                    if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                        ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, Ralvatix.ObjectModel.Resources.Strings.TagNotFoundInTable);

                    return false;
                }

                // The old value is read before the write so that handler scripts and condition
                // scripts can compare old and new values.
                AttributeValue oldValue = entry.GetValueAccessor(rowId, ref entry);
                bool result = entry.SetValueAccessor(rowId, ref entry, ref value);

                if (result && entry.Handlers != null)
                {
                    foreach (IHandlerScript script in entry.Handlers)
                    {
                        // Handlers run in array order. Each receives the previous value and the
                        // value passed in by ref.
                        script.Run(dataAccess, tagName, attributeName, projectName, objectName, oldValue, value);
                    }
                }

                if (result && entry.Conditions != null)
                {
                    // Only conditions listed for this attribute by GetConditionsForAttribute are
                    // recalculated, and only under the project states that
                    // CalculateConditionsState allows.
                    CalculateConditionsState(dataAccess, rowId, tagName, attributeName, entry.Conditions, oldValue, value);
                }

                return result;
            }
            else
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    if (m_tagDescriptorType != null)
                        ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                            StringUtilities.Format("Не удается найти атрибут {1} у типа тега {0}", m_tagDescriptorType.Name, attributeName));
                    else
                        ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                            StringUtilities.Format("Не удается найти атрибут {0} у типа тега", attributeName));
                }

                return false;
            }
        }

        /// <summary>
        /// Установить значение атрибута тега по имени колонки таблицы.
        /// </summary>
        /// <param name="tagId">Идентификатор тега.</param>
        /// <param name="attribute">Имя колонки таблицы.</param>
        /// <param name="value">Значение атрибута.</param>
        /// <remarks>Метод устанавливает значение атрибута тега через таблицы таблицы конфигурации.</remarks>
        public void SetAttributeValuePlain(long tagId, string attribute, ref AttributeValue value)
        {
            // Writes only the named column, converted to that column's type. It skips the
            // read-only check, the companion columns, handler scripts and condition recalculation.
            // A missing tag is only traced, but an unknown column name throws from
            // DoSetAttributeValuePlainByRowId.
            long rowId;

            if (!m_table.Select((int)RuntimeReservedColumnIndexes.TagId, tagId, out rowId))
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, Ralvatix.ObjectModel.Resources.Strings.TagNotFoundInTable);

                return;
            }

            DoSetAttributeValuePlainByRowId(rowId, attribute, ref value);
        }

        /// <summary>
        /// Установить значение атрибута тега по индексу колонки таблицы.
        /// </summary>
        /// <param name="tagId">Идентификатор тега.</param>
        /// <param name="columnIndex">Индекс колонки в таблице тега.</param>
        /// <param name="value">Значение атрибута.</param>
        public void SetAttributeValuePlain(long tagId, int columnIndex, ref AttributeValue value)
        {
            // Same as the overload that takes a name, but the caller supplies the column index
            // directly.
            long rowId;

            if (!m_table.Select((int)RuntimeReservedColumnIndexes.TagId, tagId, out rowId))
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, Ralvatix.ObjectModel.Resources.Strings.TagNotFoundInTable);

                return;
            }

            DoSetAttributeValuePlainByRowId(rowId, columnIndex, ref value);
        }

        #endregion

        #region OnAttribute(Added|Changed|Removed)

        /// <summary>
        /// Обработка добавления нового атрибута. 
        /// </summary>
        /// <param name="item">Новый атрибут.</param>
        public void OnAttributeAdded(AttributeDescriptor item)
        {
            // Removes and then re-adds, so all four columns are recreated from the new descriptor
            // with fresh defaults. The attribute map is not changed here.
            Constraints.CheckNotNull(item, "item");
            
            ColumnDescription column = CreateColumn(item);
            RemoveColumn(m_table.Owner, column.Name);
            AddColumn(m_table.Owner, column);
        }

        /// <summary>
        /// Обработка удаления атрибута. 
        /// </summary>
        /// <param name="item">Удаленный атрибут.</param>
        public void OnAttributeRemoved(AttributeDescriptor item)
        {
            // Drops the value column and its three companion columns. The attribute map keeps its
            // entry until UpdateMap rebuilds it.
            Constraints.CheckNotNull(item, "item");
            RemoveColumn(m_table.Owner, item.Name);
        }

        /// <summary>
        /// Обработка изменения атрибута.
        /// </summary>
        /// <param name="oldItem">Старый атрибут.</param>
        /// <param name="newItem">Новый атрибут.</param>
        public void OnAttributeChanged(AttributeDescriptor oldItem, AttributeDescriptor newItem)
        {
            // A rename is checked first, then a type change, then a change of string length. When
            // a rename and a type change arrive together, only the rename is applied in this call.
            Constraints.CheckNotNull(oldItem, "oldItem");
            Constraints.CheckNotNull(newItem, "newItem");

            if (oldItem.Name != newItem.Name)
            {
                RenameAttributeColumns(oldItem.Name, newItem.Name);
            }
            else if (oldItem.ValueType != newItem.ValueType)
            {
                ChangeColumnType(newItem.Name, newItem);
            }
            else if (newItem.ValueType == AttributeValue.TypeCode.String && oldItem.Size != newItem.Size)
            {
                ChangeColumnType(newItem.Name, newItem);
            }
        }

        #endregion

        /// <summary>
        /// Проверить существование тега.
        /// </summary>
        /// <param name="objectDataId">Идентификатор тега.</param>
        public void EnsureTagExists(long tagId)
        {
            // If the tag has no row, AddTag either restores a deleted row for this id or adds a
            // new one. Nothing happens when there is no table.
            long rowId;

            if (m_table != null && !m_table.Select((int) RuntimeReservedColumnIndexes.TagId, tagId, out rowId))
            {
                AddTag(tagId);
            }
        }

        #region UpdateMap

        /// <summary>
        /// проинициализировать описатель таблицы в соответствии с типом тега.
        /// </summary>
        private void UpdateAttributesMap(TagDescriptorType tagDescriptorType)
        {
            // First build of the attribute map. For each attribute the four column indexes are
            // looked up, and ObjectModelException is thrown if any of them is missing, so Update
            // must run first. Handler scripts come from the TagScriptHandlerManager service when
            // there is one.
            IDictionary<string, IHandlerScript[]> handlerScripts = null;

            TagScriptHandlerManager tagScriptHandlerManager = 
                (TagScriptHandlerManager)tagDescriptorType.GetService(typeof(TagScriptHandlerManager));

            if (tagScriptHandlerManager != null)
            {
                handlerScripts = tagScriptHandlerManager.GetHandlerScripts(tagDescriptorType);
            }

            foreach (AttributeDescriptor attribute in tagDescriptorType.AttributeDescriptors)
            {
                int dateColumnIndex = m_table.Owner.ColumnDescriptions.IndexByName(attribute.Name + DateTimeColumnNameSuffix);

                if (dateColumnIndex == -1)
                    throw new ObjectModelException(
                        StringUtilities.Format(Ralvatix.ObjectModel.Resources.Strings.ColumnNotFound, m_table.Name,
                        attribute.Name + DateTimeColumnNameSuffix));

                int qualityColumnIndex = m_table.Owner.ColumnDescriptions.IndexByName(attribute.Name + QualityColumnNameSuffix);

                if (qualityColumnIndex == -1)
                    throw new ObjectModelException(
                        StringUtilities.Format(Ralvatix.ObjectModel.Resources.Strings.ColumnNotFound, m_table.Name,
                        attribute.Name + QualityColumnNameSuffix));

                int aggregateColumnIndex = m_table.Owner.ColumnDescriptions.IndexByName(attribute.Name + AggregateColumnNameSuffix);

                if (aggregateColumnIndex == -1)
                    throw new ObjectModelException(
                        StringUtilities.Format(Ralvatix.ObjectModel.Resources.Strings.ColumnNotFound, m_table.Name,
                        attribute.Name + AggregateColumnNameSuffix));

                int valueColumnIndex = m_table.Owner.ColumnDescriptions.IndexByName(attribute.Name);

                if (valueColumnIndex == -1)
                    throw new ObjectModelException(
                        StringUtilities.Format(Ralvatix.ObjectModel.Resources.Strings.ColumnNotFound, m_table.Name,
                        attribute.Name));

                SetValueAccessor setAccessor;
                GetValueAccessor getAccessor;
                GetValueAccessors(attribute.ValueType, out setAccessor, out getAccessor);

                // TryGetValue overwrites scripts with null when the manager has no entry for this
                // attribute. The empty array therefore survives only when there is no manager,
                // which is why callers check Handlers for null.
                IHandlerScript[] scripts = new IHandlerScript[0];
                
                if (handlerScripts != null)
                    handlerScripts.TryGetValue(attribute.Name, out scripts);

                // The dependent condition names are computed once here, so SetAttributeValue does
                // not have to search the condition scripts on every write.
                string[] conditions = GetConditionsForAttribute(tagDescriptorType, attribute);

                m_attributeNameToColumns[attribute.Name] = new AttributeEntry(attribute.ValueType,
                    dateColumnIndex, qualityColumnIndex, aggregateColumnIndex, valueColumnIndex, setAccessor, getAccessor, scripts, conditions,
                    attribute.IsValueReadOnly);
            }
        }

        /// <summary>
        /// Инициализировать списки атрибутов и состояний.
        /// </summary>
        /// <remarks>Вызывается при повторном подключении на проект.</remarks>
        private void UpdateAttributesMapRuntime(TagDescriptorType tagDescriptorType)
        {
            // Refreshes only attributes already in the map. It takes new handler scripts and
            // dependent conditions, keeps the stored indexes, accessors and read-only flag, and
            // reads TypeCode again from the descriptor.
            IDictionary<string, IHandlerScript[]> handlerScripts = null;

            TagScriptHandlerManager tagScriptHandlerManager =
                (TagScriptHandlerManager)tagDescriptorType.GetService(typeof(TagScriptHandlerManager));

            if (tagScriptHandlerManager != null)
            {
                handlerScripts = tagScriptHandlerManager.GetHandlerScripts(tagDescriptorType);
            }

            foreach (AttributeDescriptor attribute in tagDescriptorType.AttributeDescriptors)
            {
                AttributeEntry entry;

                if (m_attributeNameToColumns.TryGetValue(attribute.Name, out entry))
                {
                    IHandlerScript[] scripts = new IHandlerScript[0];

                    if (handlerScripts != null)
                        handlerScripts.TryGetValue(attribute.Name, out scripts);

                    string[] conditions = GetConditionsForAttribute(tagDescriptorType, attribute);

                    m_attributeNameToColumns[attribute.Name] = new AttributeEntry(attribute.ValueType,
                        entry.DateIndex, entry.QualityIndex, entry.AggregateIndex, entry.ValueIndex, entry.SetValueAccessor,
                        entry.GetValueAccessor, scripts, conditions, entry.IsReadOnly);
                }
            }
        }

        /// <summary>
        /// Перезагрузить контекст атрибутов.
        /// </summary>
        /// <param name="tagDescriptorType">Тип тега</param>
        /// <param name="tagId">Идентификатор конфигурационной таблицы</param>
        /// <param name="checkDefault">Если параметр установлен, то контекст 
        /// атрибута перезагружается, только при условии, что атрибут не 
        /// содержит контекст (см. <see cref="AttributeValue.IsDefault"/>).</param>
        private void ReloadingAttributes(TagDescriptorType tagDescriptorType, long tagId, bool checkDefault)
        {
            // Each attribute's raw value is read by column name and compared with its default, and
            // the default is written to the value column only when they differ. With checkDefault
            // false, as AddTag passes, every differing value is reset. With true, as
            // OnTaggedObjectReloading passes, only values whose IsDefault is set are reset.
            foreach (AttributeDescriptor attribute in tagDescriptorType.AttributeDescriptors)
            {
                AttributeValue av = GetAttributeValuePlain(tagId, attribute.Name);
                AttributeValue v = attribute.DefaultValue;

                if (!checkDefault || av.IsDefault)
                {
                    if (av != v)
                    {
                        SetAttributeValuePlain(tagId, attribute.Name, ref v);
                    }
                }
            }
        }

        /// <summary>
        /// Обработка перезагрузки импортированного объекта тега.
        /// </summary>
        /// <param name="tagId">Идентификатор тега.</param>
        /// <param name="tagDescriptorType">Тип тега.</param>
        internal void OnTaggedObjectReloading(long tagId, TagDescriptorType tagDescriptorType)
        {
            // Reloading keeps attributes that have their own values, because checkDefault is true,
            // and resets every condition's enabled flag. It does nothing when there is no table.
            if (m_table != null)
            {
                ReloadingAttributes(tagDescriptorType, tagId, true);
                ReloadingConditions(tagDescriptorType, tagId);
            }
        }

        /// <summary>
        /// Изменить тип данных колонки.
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="attributeDescriptor"></param>
        private void ChangeColumnType(string columnName, AttributeDescriptor attributeDescriptor)
        {
            // The old Column object is captured before its description is removed, then a column
            // of the new type is added and each row is copied through its string form. The
            // conversion therefore depends on how the new column parses that string. Only the
            // value column changes; the companion columns stay as they are.
            ColumnDescription description = m_table.Owner.ColumnDescriptions[columnName];
            int index = m_table.Owner.ColumnDescriptions.IndexByName(columnName);
            Column oldColumn = m_table.GetColumn(index);
            m_table.Owner.ColumnDescriptions.Remove(description);
            m_table.Owner.ColumnDescriptions.Add(CreateColumn(attributeDescriptor));
            int newIndex = m_table.Owner.ColumnDescriptions.IndexByName(attributeDescriptor.Name);
            Column newColumn = m_table.GetColumn(newIndex);

            // Copies row positions 0 to Rows - 1 between the two columns by index, using GetString
            // and Set and not typed access.
            for (int i = 0; i < m_table.Rows; i++)
            {
                newColumn.Set(i, oldColumn.GetString(i));
            }
        }

        /// <summary>
        /// Переименование колонок, связанных с атрибутом.
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        private void RenameAttributeColumns(string oldName, string newName)
        {
            // Renames the value column and its three companion columns. The attribute map is keyed
            // by name and is not updated here.
            TryRenameColumn(oldName, newName);
            TryRenameColumn(oldName + DateTimeColumnNameSuffix, newName + DateTimeColumnNameSuffix);
            TryRenameColumn(oldName + QualityColumnNameSuffix, newName + QualityColumnNameSuffix);
            TryRenameColumn(oldName + AggregateColumnNameSuffix, newName + AggregateColumnNameSuffix);
        }

        /// <summary>
        /// Если колонка не существует, просто игнорируется.
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        private void TryRenameColumn(string oldName, string newName)
        {
            // Renames the description in place, so the column's data stays. A name that does not
            // exist is ignored, as the summary says.
            ColumnDescription oldDescription = m_table.Owner.ColumnDescriptions[oldName];

            if (oldDescription != null)
            {
                oldDescription.Name = newName;
            }
        }

        #endregion

        #region ColumnsOperation

        /// <summary>
        /// Добавление колонки в таблицу тега. 
        /// </summary>
        /// <param name="columnDescription"></param>
        private static void AddColumn(TableDescription tableDescription, ColumnDescription columnDescription)
        {
            // Companion columns are added first and the value column last, each only if absent, so
            // calling this on a partial set fills it in. The date column gets the DateTime
            // default, and the quality and aggregate columns get the Int32 default.
            if (tableDescription.ColumnDescriptions[columnDescription.Name + DateTimeColumnNameSuffix] == null)
                tableDescription.ColumnDescriptions.Add(new ColumnDescription(columnDescription.Name + DateTimeColumnNameSuffix,
                    new DataTypeDateTime()));

            if (tableDescription.ColumnDescriptions[columnDescription.Name + QualityColumnNameSuffix] == null)
                tableDescription.ColumnDescriptions.Add(new ColumnDescription(columnDescription.Name + QualityColumnNameSuffix,
                    new DataTypeInt32()));

            if (tableDescription.ColumnDescriptions[columnDescription.Name + AggregateColumnNameSuffix] == null)
                tableDescription.ColumnDescriptions.Add(new ColumnDescription(columnDescription.Name + AggregateColumnNameSuffix,
                    new DataTypeInt32()));

            if (tableDescription.ColumnDescriptions[columnDescription.Name] == null)
                tableDescription.ColumnDescriptions.Add(columnDescription);
        }

        /// <summary>
        /// Удалить колонки, соответствующие атрибуту, из описателя таблицы тега.
        /// </summary>
        /// <param name="tableDescriptor"></param>
        /// <param name="valueColumnName"></param> 
        private static void RemoveColumn(TableDescription tableDescription, string valueColumnName)
        {
            // Removes the three companion columns and the value column by looking up each name.
            tableDescription.ColumnDescriptions.Remove(tableDescription.ColumnDescriptions[valueColumnName + DateTimeColumnNameSuffix]);
            tableDescription.ColumnDescriptions.Remove(tableDescription.ColumnDescriptions[valueColumnName + QualityColumnNameSuffix]);
            tableDescription.ColumnDescriptions.Remove(tableDescription.ColumnDescriptions[valueColumnName + AggregateColumnNameSuffix]);
            tableDescription.ColumnDescriptions.Remove(tableDescription.ColumnDescriptions[valueColumnName]);
        }

        #endregion

        /// <summary>
        /// Установить значение атрибута тега по идентификатору строки в таблице конфигурации.
        /// </summary>
        /// <param name="tagId">Идентификатор конфигурационной таблицы</param>
        /// <param name="rowId">Идентификатор строки.</param>
        /// <param name="attribute">Имя колонки.</param>
        /// <param name="value">Устанавливаемое значение атрибута.</param>        
        private void DoSetAttributeValuePlainByRowId(long rowId, string attribute, ref AttributeValue value)
        {
            // Turns a column name into an index and throws ObjectModelException with the name and
            // table when the column is missing.
            int index = m_table.Owner.ColumnDescriptions.IndexByName(attribute);

            if (index == -1)
                throw new ObjectModelException(string.Format(Ralvatix.ObjectModel.Resources.Strings.ColumnNotFound, attribute, m_table.Name));

            DoSetAttributeValuePlainByRowId(rowId, index, ref value);
        }

        /// <summary>
        /// Установить значение атрибута тега по идентификатору строки в таблице конфигурации.
        /// </summary>
        /// <param name="tagId">Идентификатор конфигурационной таблицы</param>
        /// <param name="rowId">Идентификатор строки конфигурационной таблицы.</param>
        /// <param name="columnIndex">Индекс колонки таблицы тега.</param>
        /// <param name="value">Устанавливаемое значение атрибута.</param>
        private void DoSetAttributeValuePlainByRowId(long rowId, int columnIndex, ref AttributeValue value)
        {
            // The conversion follows the column's type and not the value's type code. For example,
            // a Byte value written to an Int32 column goes through AsInt32, and a Single written
            // to a Double column goes through AsDouble.
            ColumnDescription column = m_table.Owner.ColumnDescriptions[columnIndex];

            if (column == null)
                throw new ObjectModelException(Ralvatix.ObjectModel.Resources.Strings.ColumnNotFound);

            if (column.DataType.Id == DataTypeInt32.TypeId)
            {
                m_table.SetCell(rowId, columnIndex, value.AsInt32);
            }
            else if (column.DataType.Id == DataTypeInt64.TypeId)
            {
                m_table.SetCell(rowId, columnIndex, value.AsInt64);
            }
            else if (column.DataType.Id == DataTypeDouble.TypeId)
            {
                m_table.SetCell(rowId, columnIndex, value.AsDouble);
            }
            else if (column.DataType.Id == DataTypeBoolean.TypeId)
            {
                m_table.SetCell(rowId, columnIndex, value.AsBoolean);
            }
            else if (column.DataType.Id == DataTypeDecimal.TypeId)
            {
                m_table.SetCell(rowId, columnIndex, value.AsDecimal);
            }
            else if (column.DataType.Id == DataTypeDateTime.TypeId)
            {
                m_table.SetCell(rowId, columnIndex, value.AsDateTime);
            }
            else if (column.DataType.Id == DataTypeString.TypeId)
            {
                m_table.SetCell(rowId, columnIndex, value.AsString);
            }
            else if (column.DataType.Id == DataTypeObject.TypeId)
            {
                m_table.SetCell(rowId, columnIndex, value.AsObject);
            }
            else
            {
                // A column type outside the eight handled types throws instead of being skipped.
                throw new ObjectModelException(Ralvatix.ObjectModel.Resources.Strings.DataTypeNotSupported);
            }
        }

        #region SetAttributeValue

        /// <summary>
        /// Установить значение атрибута для указанной строки.
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="attribute"></param>
        /// <param name="value"></param>
        private bool SetAttributeValueString(long rowId, ref AttributeEntry entry, ref AttributeValue value)
        {
            // Like the other setters, it writes four cells under one lock and reports a change
            // from quality, aggregate or value only. The value goes through AsString into a column
            // whose maximum length was set from the attribute's Size.
            bool result;

            using (new Lock(m_table.Synchronizer))
            {
                m_table.SetCell(rowId, entry.DateIndex, new DateTime(value.LastChangingTime));
                result = m_table.SetCell(rowId, entry.QualityIndex, value.Quality);
                result |= m_table.SetCell(rowId, entry.AggregateIndex, value.Aggregate);
                result |= m_table.SetCell(rowId, entry.ValueIndex, value.AsString);
            }

            return result;
        }

        /// <summary>
        /// Object values go through AsObject into a DataTypeObject column. Change detection follows
        /// whatever SetCell does for objects.
        /// </summary>
        private bool SetAttributeValueObject(long rowId, ref AttributeEntry entry, ref AttributeValue value)
        {
            bool result;

            using (new Lock(m_table.Synchronizer))
            {
                m_table.SetCell(rowId, entry.DateIndex, new DateTime(value.LastChangingTime));
                result = m_table.SetCell(rowId, entry.QualityIndex, value.Quality);
                result |= m_table.SetCell(rowId, entry.AggregateIndex, value.Aggregate);
                result |= m_table.SetCell(rowId, entry.ValueIndex, value.AsObject);
            }

            return result;
        }

        #endregion

        #region GetAttributeValue

        /// <summary>
        /// Получить значение атрибута для указанной строки.
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        private AttributeValue GetAttributeValueString(long rowId, ref AttributeEntry entry)
        {
            // The read order differs from the other getters, but all four reads happen under the
            // same lock, so the order has no effect on the result.
            AttributeValue value = new AttributeValue(entry.TypeCode);

            using (new Lock(m_table.Synchronizer))
            {
                value.LastChangingTime = m_table.GetCellDateTime(rowId, entry.DateIndex).Ticks;
                value.Quality = m_table.GetCellInt32(rowId, entry.QualityIndex);
                value.Aggregate = m_table.GetCellInt32(rowId, entry.AggregateIndex);
                value.AsString = m_table.GetCellString(rowId, entry.ValueIndex);
            }

            return value;
        }

        /// <summary>
        /// Получить значение атрибута для указанной строки.
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        private AttributeValue GetAttributeValueObject(long rowId, ref AttributeEntry entry)
        {
            // Returns the stored object together with its quality, aggregate and change time, and
            // keeps the Object type code from the entry.
            AttributeValue value = new AttributeValue(entry.TypeCode);

            using (new Lock(m_table.Synchronizer))
            {
                value.LastChangingTime = m_table.GetCellDateTime(rowId, entry.DateIndex).Ticks;
                value.Quality = m_table.GetCellInt32(rowId, entry.QualityIndex);
                value.Aggregate = m_table.GetCellInt32(rowId, entry.AggregateIndex);
                value.AsObject = m_table.GetCellObject(rowId, entry.ValueIndex);
            }

            return value;
        }

        #endregion
    }
}
