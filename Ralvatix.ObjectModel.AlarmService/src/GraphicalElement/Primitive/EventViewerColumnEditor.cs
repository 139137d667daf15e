/*
 * Registers the column types that the event viewer table's column editor can offer, each paired
 * with a display name and a factory. InitializeInfo calls Add once per column type. Add takes the
 * name from the type's DisplayNameAttribute, or else from the type's full name. It then adds a
 * TableItemInfo to ItemTypes between a begin and a commit of an edit on the table's columns, and
 * refreshes the table. Each factory builds a new column bound to the editor's Table, with the
 * table's ColumnWidth as its starting width.
 */
using System;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Resources;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard;
using System.ComponentModel.Design;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Primitive
{
    // Editor for columns
    class EventViewerColumnEditor : TableColumnCollectionEditor
    {
        #region ITableItemCollectionEditor Members

        /// <summary>
        /// Fourteen column types are added to ItemTypes in the order listed here. Each Add call
        /// runs its own begin, commit and Table.Update, so that cycle repeats once per type.
        /// </summary>
        public override void InitializeInfo()
        {
            Add(typeof(EventPrimitiveColumnTime), new CreateTableItem(CreateEventPrimitiveColumnTime));
            Add(typeof(EventPrimitiveColumnMessage), new CreateTableItem(CreateEventPrimitiveColumnMessage));
            // The factory named for a group ID builds an EventPrimitiveColumnEventsGroup, the same
            // type it is registered under.
            Add(typeof(EventPrimitiveColumnEventsGroup), new CreateTableItem(CreateEventPrimitiveColumnGroupID));
            Add(typeof(EventPrimitiveColumnEventCategory), new CreateTableItem(CreateEventPrimitiveColumnEventCategory));
            Add(typeof(EventPrimitiveColumnEventType), new CreateTableItem(CreateEventPrimitiveColumnEventType));
            Add(typeof(EventPrimitiveColumnSeverity), new CreateTableItem(CreateEventPrimitiveColumnSeverity));
            Add(typeof(EventPrimitiveColumnSeverityName), new CreateTableItem(CreateEventPrimitiveColumnSeverityName));
            Add(typeof(EventPrimitiveColumnSourceID), new CreateTableItem(CreateEventPrimitiveColumSourceID));
            Add(typeof(EventPrimitiveColumnQuality), new CreateTableItem(CreateEventPrimitiveColumnQuality));
            Add(typeof(EventPrimitiveColumnConditionName), new CreateTableItem(CreateEventPrimitiveColumnConditionName));
            Add(typeof(EventPrimitiveColumnSubConditionName), new CreateTableItem(CreateEventPrimitiveColumnSubConditionName));
            Add(typeof(EventPrimitiveColumnAckRequired), new CreateTableItem(CreateEventPrimitiveColumnAckRequired));
            Add(typeof(EventPrimitiveColumnActiveTime), new CreateTableItem(CreateEventPrimitiveColumnActiveTime));
            Add(typeof(EventPrimitiveColumnActorID), new CreateTableItem(CreateEventPrimitiveColumnActorID));
        }

        #endregion

        #region private create members

        /// <summary>
        /// Every factory below follows one pattern: create the column for the editor's Table and
        /// set Width from Table.ColumnWidth. As a result, each new column starts at the table's
        /// configured width.
        /// </summary>
        TableItem CreateEventPrimitiveColumnGroupID()
        {
            return new EventPrimitiveColumnEventsGroup(Table) { Width = Table.ColumnWidth };
        }
        TableItem CreateEventPrimitiveColumnActorID()
        {
            return new EventPrimitiveColumnActorID(Table) { Width = Table.ColumnWidth };
        }
        TableItem CreateEventPrimitiveColumnActiveTime()
        {
            return new EventPrimitiveColumnActiveTime(Table) { Width = Table.ColumnWidth };
        }
        TableItem CreateEventPrimitiveColumnAckRequired()
        {
            return new EventPrimitiveColumnAckRequired(Table) { Width = Table.ColumnWidth };
        }
        TableItem CreateEventPrimitiveColumnSubConditionName()
        {
            return new EventPrimitiveColumnSubConditionName(Table) { Width = Table.ColumnWidth };
        }
        TableItem CreateEventPrimitiveColumnConditionName()
        {
            return new EventPrimitiveColumnConditionName(Table) { Width = Table.ColumnWidth };
        }
        TableItem CreateEventPrimitiveColumnSeverity()
        {
            return new EventPrimitiveColumnSeverity(Table) { Width = Table.ColumnWidth };
        }
        TableItem CreateEventPrimitiveColumnSeverityName()
        {
            return new EventPrimitiveColumnSeverityName(Table) { Width = Table.ColumnWidth };
        }
        TableItem CreateEventPrimitiveColumnEventType()
        {
            return new EventPrimitiveColumnEventType(Table) { Width = Table.ColumnWidth };
        }
        TableItem CreateEventPrimitiveColumnQuality()
        {
            return new EventPrimitiveColumnQuality(Table) { Width = Table.ColumnWidth };
        }
        TableItem CreateEventPrimitiveColumnEventCategory()
        {
            return new EventPrimitiveColumnEventCategory(Table) { Width = Table.ColumnWidth };
        }

        TableItem CreateEventPrimitiveColumnMessage()
        {
            return new EventPrimitiveColumnMessage(Table) { Width = Table.ColumnWidth };
        }

        TableItem CreateEventPrimitiveColumnTime()
        {
            return new EventPrimitiveColumnTime(Table) { Width = Table.ColumnWidth };
        }

        TableItem CreateEventPrimitiveColumSourceID()
        {
            return new EventPrimitiveColumnSourceID(Table) { Width = Table.ColumnWidth };
        }

        #endregion

        /// <summary>
        /// The display name defaults to type.ToString(), the namespace-qualified type name.
        /// TypeDescriptor.GetAttributes also returns attributes inherited from base types. For
        /// example, a column class marked with DisplayName("Time") is listed as "Time", while an
        /// unmarked one is listed under its full type name.
        /// </summary>
        private void Add(Type type, CreateTableItem item)
        {
            AttributeCollection attr = TypeDescriptor.GetAttributes(type);
            string name = type.ToString();
            // The loop stops at the first DisplayNameAttribute found, so any later one is ignored.
            foreach (System.Attribute attrib in attr)
            {
                if (attrib is DisplayNameAttribute)
                {
                    DisplayNameAttribute dnAttrib = attrib as DisplayNameAttribute;
                    name = dnAttrib.DisplayName;
                    break;
                }
            }
            // The registration is bracketed by BeginCollectionEdit under ActionName and
            // CommitCollectionEdit on Table.Columns. Keep these two calls paired so that no edit
            // is left open if lines are added between them.
            Table.BeginCollectionEdit(ActionName, Table.Columns);
            ItemTypes.Add(new TableItemCollectionEditor.TableItemInfo(Table, type, name, item));
            Table.CommitCollectionEdit(Table.Columns);
            // The table is refreshed after every single registration, not once at the end of
            // InitializeInfo.
            Table.Update();
        }

    }
}
