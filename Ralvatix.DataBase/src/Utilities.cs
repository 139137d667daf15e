/*
 * Helpers for the column and table code. They copy a column's values while dropping rows flagged
 * for deletion, build error text that names a column or table, and copy one row's cells from one
 * table to another.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.Tools.CompoundFile;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.DataBase.DataTypes;

namespace Ralvatix.DataBase {
  static class Utilities {
    /// <summary>
    /// Keeps strip[i] only where deleteStates[i] is false, so deleteStates needs at least
    /// strip.Count entries. The result is shorter by the number of true flags.
    /// </summary>
    public static List<T> CloneStrip<T>(List<T> strip, List<bool> deleteStates) {
      var newStrip = new List<T>(strip.Count);
      for (var i = 0; i < strip.Count; i++) {
        if (!deleteStates[i]) {
          newStrip.Add(strip[i]);
        }
      }
      return newStrip;
    }

    public static List<char> CloneCharStrip(
      List<char> strip, List<bool> deleteStates, DataType dataType) {
      var curDataTypeSize = dataType.Size;
      var newStrip = new List<char>(strip.Count);
      // Each row holds dataType.Size chars, so row i starts at i * Size. With Size 4 and 12 chars
      // there are 3 rows.
      var rows = strip.Count / curDataTypeSize;
      for (var i = 0; i < rows; i++) {
        if (!deleteStates[i]) {
          var offset = i * curDataTypeSize;
          newStrip.AddRange(strip.GetRange(offset, curDataTypeSize));
        }
      }
      return newStrip;
    }

    public static string PrepareColumnTraceEvent(Column column, string error) {
      if (column == null) {
        return string.Empty;
      }
      return string.Format(
        "Error: {0} - in Table {1} : {2} : Column Id: {3} Table Id {4}.",
        error,
        column.Name,
        column.Table.Name,
        column.Id,
        column.Table.Id);
    }

    public static string PrepareTableTraceEvent(Table table, string error) {
      if (table == null) {
        return string.Empty;
      }
      return string.Format(
        "Error: {0} - in Table {1} : Id {2}.",
        error,
        table.Name,
        table.Id);
    }

    public static void ImportRow(this Table table, long rowId, Table srctable, long srcrowId, int startColumn) {
      Ralvatix.Tools.Utilities.Constraints.ParameterNotNull(table, nameof(table));
      Ralvatix.Tools.Utilities.Constraints.ParameterNotNull(srctable, nameof(srctable));

      // Copies only up to the smaller column count, so extra columns in either table are left
      // unchanged.
      for (var i = startColumn; i < Math.Min(table.m_columns.Count, srctable.m_columns.Count); i++) {
        table.SetCell(rowId, i, srctable.GetCellObject(srcrowId, i));
      }
    }


  }
}
