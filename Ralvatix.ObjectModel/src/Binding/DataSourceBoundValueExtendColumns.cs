/*
 * Turns a bound data source into a label/value table. GetValue takes the runtime data source's
 * query result, or else the descriptor's schema, copies it and passes the copy through
 * PrepareTable. PrepareTable drops every column except the binder's value and label columns and
 * renames them to "Value" and "Label", with the label first. When the binder asks for the value to
 * serve as the label, PrepareTable builds the label column from the value column. If neither
 * source yields a table, an error is traced and an empty AttributeValue is returned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data;

using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Binding
{
    public sealed class DataSourceBoundValueExtendColumns : DataSourceBoundValue
    {
        public const string DefaultLabelColName = "Label";
        public const string DefaultValueColName = "Value";

        private readonly DataSourceBinderExtendColumns _binder;

        public DataSourceBoundValueExtendColumns(DataSourceBinderExtendColumns binder, Guid id, IDataSourcesAndParametersRuntimeProvider runtimeProvider, IDataSourcesAndParametersDescriptorsProvider descriptorsProvider)
            : base(binder, id, runtimeProvider, descriptorsProvider)
        {
            _binder = binder;
        }

        public override AttributeValue GetValue()
        {
            var runtimeDataSource = GetDataSource();

            if (runtimeDataSource != null)
            {
                var resultTable = runtimeDataSource.QueryTable();
                if (resultTable != null)
                {
                    // Work on a copy so removing and renaming columns leaves the data source's own
                    // table untouched.
                    var result = resultTable.Copy();
                    PrepareTable(result);

                    return new AttributeValue(result);
                }
            }

            var descriptor = GetDataSourceDescriptor();
            if (descriptor != null)
            {
                var schema = descriptor.QuerySchema();
                if (schema != null)
                {
                    var result = schema.Copy();
                    PrepareTable(result);

                    return new AttributeValue(result);
                }
            }

            ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, string.Format(Strings.DataSourceNotFound, m_id));
            return new AttributeValue();
        }

        /// <summary>
        /// Order matters: removal matches the binder's original column names, so it must run before
        /// renaming. The label column is only added when exactly one column is left, which happens
        /// when UseValueForLabel kept the value column; if that column was missing, nothing is left
        /// and no label is added. Example: columns A, B, C with LabelColumn A, ValueColumn B and
        /// UseValueForLabel false end as Label (from A), Value (from B).
        /// </summary>
        private void PrepareTable(DataTable resultTable)
        {
            RemoveNotUsedColumns(resultTable);
            RenameColumns(resultTable);
            if (_binder.UseValueForLabel && resultTable.Columns.Count == 1)
                AddLabelColumn(resultTable);
        }

        private static void AddLabelColumn(DataTable resultTable)
        {
            resultTable.Columns.Add(new DataColumn(DefaultLabelColName, typeof(string)));
            foreach (DataRow row in resultTable.Rows)
                row[DefaultLabelColName] = row[DefaultValueColName].ToString();
            resultTable.Columns[DefaultLabelColName].SetOrdinal(0);
        }

        private void RenameColumns(DataTable resultTable)
        {
            if (resultTable.Columns.Contains(_binder.ValueColumn))
                resultTable.Columns[_binder.ValueColumn].ColumnName = DefaultValueColName;
            if (resultTable.Columns.Contains(_binder.LabelColumn))
            {
                resultTable.Columns[_binder.LabelColumn].SetOrdinal(0);
                resultTable.Columns[_binder.LabelColumn].ColumnName = DefaultLabelColName;
            }
        }

        private void RemoveNotUsedColumns(DataTable resultTable)
        {
            // Names are gathered first and removed afterwards, since removing from Columns while
            // enumerating it would break the foreach.
            var removedColumns = new List<string>();
            foreach (DataColumn col in resultTable.Columns)
            {
                if (_binder.UseValueForLabel)
                {
                    if (!String.Equals(col.ColumnName, _binder.ValueColumn))
                        removedColumns.Add(col.ColumnName);
                }
                else
                {
                    if (!String.Equals(col.ColumnName, _binder.LabelColumn) && !String.Equals(col.ColumnName, _binder.ValueColumn))
                        removedColumns.Add(col.ColumnName);
                }
            }

            foreach (var removedColumn in removedColumns)
                resultTable.Columns.Remove(removedColumn);
        }
    }
}
