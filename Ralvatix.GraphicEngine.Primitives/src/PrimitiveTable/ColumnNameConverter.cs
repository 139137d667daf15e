/*
 * Offers a drop-down of column names for a table item's property in a property grid. The table is
 * reached through the wrapped context instance. Its DataSource names an argument whose object
 * binder is connected to read the current value. When that value is a DataTable, its column names
 * become the list; other input can still be typed because the list is not exclusive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.Tools;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable {
    public class ColumnNameConverter : StringConverter {

        public override Boolean GetStandardValuesSupported(ITypeDescriptorContext context) {
            return true;
        }
        public override Boolean GetStandardValuesExclusive(ITypeDescriptorContext context) {
            return false;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
            List<String> list = new List<string>();
            // context.Instance must be an IObjectWrapper whose Unwrap is a TableItem, or the cast
            // throws before any lookup.
            Table table = ((TableItem)((IObjectWrapper)context.Instance).Unwrap).Table;
           
            var argument =
                (Ralvatix.Tools.Scripting.Arguments.Argument)
                    ((INamedItemCollection)table.ArgumentEngine.Arguments)[table.DataSource];

            // With no argument of that name, or no binder on it, nothing is read and an empty list
            // is returned.
            if (argument != null && argument.ObjectBinder != null) {
                var bv = argument.ObjectBinder.ConnectToBindManager(table);
                if (bv != null) {
                    try {
                        var table2 =
                            (bv.GetValue().AsObject as System.Data.DataTable);
                        if (table2 != null) {
                            foreach (System.Data.DataColumn column in table2.Columns) {
                                list.Add(column.ColumnName);
                            }
                        }
                    }
                    catch (Exception tableAsyncException) {
                        if (GraphicEngineLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning)) {
                            GraphicEngineLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, tableAsyncException.Message);
                        }
                    }
                    finally {
                        // Runs even when reading throws, so each successful ConnectToBindManager
                        // is matched by one DisconnectFromBindManager.
                        argument.ObjectBinder.DisconnectFromBindManager(table);
                    }
                }
            }
            return new StandardValuesCollection(list.ToArray());
        }
    }
}
