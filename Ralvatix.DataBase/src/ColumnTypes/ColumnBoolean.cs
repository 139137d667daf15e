namespace Ralvatix.DataBase.ColumnTypes {

  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Globalization;
  using System.IO;
  using Ralvatix.DataBase.Resources;
  using Ralvatix.Tools;

  /// <summary>
  /// Represent a column fullfilled with bools.
  /// </summary>
  public class ColumnBoolean: Column {
    /// <summary>
    /// One cell per row, indexed by the global row index.
    /// </summary>
    List<bool> m_strip;
    /// <summary>
    /// Tracks which sections of 512 rows changed since the last save, so SaveDataImpl can write
    /// only those.
    /// </summary>
    DescriptorDirtySections m_descSections;
    /// <summary>
    /// Optional unique-value index mapping each value to its row; null when the description asks
    /// for no index.
    /// </summary>
    Dictionary<bool, int> m_valueToIndexMap;


    /// <summary>
    /// Initializes a new instance of the <see cref="ColumnBoolean"/> class.
    /// </summary>
    /// <param name="table">The parent/table of the column.</param>
    /// <param name="description">The description of the column.</param>
    /// <param name="defaultValue">Default value.</param>
    public ColumnBoolean(Table table, ColumnDescription description, bool defaultValue)
      : base(table, description) {
      // The strip is built to Table.Rows cells, each holding the default value.
      m_strip = new List<bool>(Table.Rows);
      m_descSections = new DescriptorDirtySections(Table.Rows);
      if (description.IsCreateIndex) {
        // As a unique index over bools, it can hold at most two keys, one row for true and one for
        // false.
        m_valueToIndexMap = new Dictionary<bool, int>(Table.Rows);
      }
      for (var i = 0; i < Table.Rows; i++) {
        m_strip.Add(defaultValue);
      }
    }

    public List<bool> Strip {
      get { return m_strip; }
    }

    /// <summary>
    /// Add an extra cells to the column for the each new row.
    /// </summary>
    public override void AddCell() {
      // New cells always start as false, not the column default.
      m_strip.Add(false);
      IsDirty = true;
      m_descSections.AddCellToColumn();
    }

    /// <summary>
    /// Must change the rows of the column.
    /// </summary>
    /// <param name="value">The new amount of rows.</param>
    public override void ChangeRows(int value) {
      // An unchanged count returns early, leaving dirty state and sections as they are.
      if (value == m_strip.Count) {
        return;
      }

      if (value > m_strip.Count) {
        for (var i = m_strip.Count; i < value; i++) {
          m_strip.Add(false);
        }
      } else if (value < m_strip.Count) {
        m_strip.RemoveRange(value, m_strip.Count - value);
        // Shrinking can drop rows the index points to, so the index is rebuilt; growing adds false
        // cells without indexing them.
        BuildValueToIndexMap();
      }

      // Section layout depends on the row count, so it is rebuilt whenever the count changes.
      m_descSections.Init(m_strip.Count);
      IsDirty = true;
    }

    void BuildValueToIndexMap() {
      if (m_valueToIndexMap == null) {
        return;
      }
      var count = m_strip.Count;
      // Rebuilt from scratch; a second row holding the same value throws in AddKeyValue.
      m_valueToIndexMap.Clear();
      for (var i = 0; i < count; i++) {
        AddKeyValue(m_strip[i], i);
      }
    }

    /// <summary>
    /// Must set the value to a cell, returns true if the data changed, other wise false.
    /// </summary>
    /// <param name="index">Global index of the cell, goes from StartIndex to EndIndex+1.</param>
    /// <param name="value">The value to set.</param>
    public override bool Set(int index, bool value) {

      //Convert the value
      var newValue = value;

      //if we have index and the value not yet exist - do a short path
      if (m_valueToIndexMap != null && !ValueExistInHashtable(newValue)) {
        // The value is new to the index, so it is stored without comparing against the old cell.
        SetStripValue(newValue, index);
        return true;
      }

      // An unchanged value returns false and leaves the dirty flags alone.
      if (m_strip[index] != newValue) {
        SetStripValue(newValue, index);
        return true;
      }
      return false;
    }


    /// <summary>
    /// Must get the value and return it as <see cref="System.Boolean"/>.
    /// </summary>
    /// <param name="index">The global index.</param>
    public override bool GetBoolean(int index) {
      return m_strip[index];
    }

    /// <summary>
    /// Must set the value to a cell, returns true if the data changed, other wise false.
    /// </summary>
    /// <param name="index">Global index of the cell, goes from StartIndex to EndIndex+1.</param>
    /// <param name="value">The value to set.</param>
    public override bool Set(int index, DateTime value) {

      //Convert the value
      var newValue = false;

      //if we have index and the value not yet exist - do a short path
      if (m_valueToIndexMap != null && !ValueExistInHashtable(newValue)) {
        SetStripValue(newValue, index);
        return true;
      }

      if (m_strip[index] != newValue) {
        SetStripValue(newValue, index);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Must get the value and return it as <see cref="System.DateTime"/>.
    /// </summary>
    /// <param name="index">The global index.</param>
    public override DateTime GetDateTime(int index) {
      // Bools have no date form; MinValue is returned for every cell.
      return DateTime.MinValue;
    }

    /// <summary>
    /// Must set the value to a cell, returns true if the data changed, other wise false.
    /// </summary>
    /// <param name="index">Global index of the cell, goes from StartIndex to EndIndex+1.</param>
    /// <param name="value">The value to set.</param>
    public override bool Set(int index, decimal value) {

      //Convert the value
      var newValue = value != decimal.Zero;

      //if we have index and the value not yet exist - do a short path
      if (m_valueToIndexMap != null && !ValueExistInHashtable(newValue)) {
        SetStripValue(newValue, index);
        return true;
      }

      if (m_strip[index] != newValue) {
        SetStripValue(newValue, index);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Must get the value and return it as <see cref="System.Decimal"/>.
    /// </summary>
    /// <param name="index">The global index.</param>
    public override decimal GetDecimal(int index) {
      var newValue = m_strip[index];
      // true reads back as 1 and false as 0.
      return newValue ? decimal.One : decimal.Zero;
    }

    /// <summary>
    /// Must set the value to a cell, returns true if the data changed, other wise false.
    /// </summary>
    /// <param name="index">Global index of the cell, goes from StartIndex to EndIndex+1.</param>
    /// <param name="value">The value to set.</param>
    public override bool Set(int index, double value) {

      //Convert the value
      var newValue = value != 0;

      //if we have index and the value not yet exist - do a short path
      if (m_valueToIndexMap != null && !ValueExistInHashtable(newValue)) {
        SetStripValue(newValue, index);
        return true;
      }

      if (m_strip[index] != newValue) {
        SetStripValue(newValue, index);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Must get the value and return it as <see cref="System.Double"/>.
    /// </summary>
    /// <param name="index">The global index.</param>
    public override double GetDouble(int index) {
      var newValue = m_strip[index];
      return newValue ? 1 : 0;
    }

    /// <summary>
    /// Must set the value to a cell, returns true if the data changed, other wise false.
    /// </summary>
    /// <param name="index">Global index of the cell, goes from StartIndex to EndIndex+1.</param>
    /// <param name="value">The value to set.</param>
    public override bool Set(int index, Guid value) {

      //Convert the value
      var newValue = false;

      //if we have index and the value not yet exist - do a short path
      if (m_valueToIndexMap != null && !ValueExistInHashtable(newValue)) {
        SetStripValue(newValue, index);
        return true;
      }

      if (m_strip[index] != newValue) {
        SetStripValue(newValue, index);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Must get the value and return it as <see cref="System.Guid"/>.
    /// </summary>
    /// <param name="index">The global index.</param>
    public override Guid GetGuid(int index) {
      // Bools have no Guid form; Empty is returned for every cell.
      return Guid.Empty;
    }

    /// <summary>
    /// Must set the value to a cell, returns true if the data changed, other wise false.
    /// </summary>
    /// <param name="index">Global index of the cell, goes from StartIndex to EndIndex+1.</param>
    /// <param name="value">The value to set.</param>
    public override bool Set(int index, int value) {

      //Convert the value
      var newValue = value != 0;

      //if we have index and the value not yet exist - do a short path
      if (m_valueToIndexMap != null && !ValueExistInHashtable(newValue)) {
        SetStripValue(newValue, index);
        return true;
      }

      if (m_strip[index] != newValue) {
        SetStripValue(newValue, index);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Must get the value and return it as <see cref="System.Int32"/>.
    /// </summary>
    /// <param name="index">The global index.</param>
    public override int GetInt32(int index) {
      var newValue = m_strip[index];
      return newValue ? 1 : 0;
    }

    /// <summary>
    /// Must set the value to a cell, returns true if the data changed, other wise false.
    /// </summary>
    /// <param name="index">Global index of the cell, goes from StartIndex to EndIndex+1.</param>
    /// <param name="value">The value to set.</param>
    public override bool Set(int index, long value) {

      //Convert the value
      var newValue = value != 0;

      //if we have index and the value not yet exist - do a short path
      if (m_valueToIndexMap != null && !ValueExistInHashtable(newValue)) {
        SetStripValue(newValue, index);
        return true;
      }

      if (m_strip[index] != newValue) {
        SetStripValue(newValue, index);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Must get the value and return it as <see cref="System.Int64"/>.
    /// </summary>
    /// <param name="index">The global index.</param>
    public override long GetInt64(int index) {
      var newValue = m_strip[index];
      return newValue ? 1 : 0;
    }

    /// <summary>
    /// Must set the value to a cell, returns true if the data changed, other wise false.
    /// </summary>
    /// <param name="index">Global index of the cell, goes from StartIndex to EndIndex+1.</param>
    /// <param name="value">The value to set.</param>
    public override bool Set(int index, string value) {

      //Convert the value
      var newValue = "true".Equals(value);

      //if we have index and the value not yet exist - do a short path
      if (m_valueToIndexMap != null && !ValueExistInHashtable(newValue)) {
        SetStripValue(newValue, index);
        return true;
      }

      if (m_strip[index] != newValue) {
        SetStripValue(newValue, index);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Must get the value and return it as <see cref="System.String"/>.
    /// </summary>
    /// <param name="index">The global index.</param>
    public override string GetString(int index) {
      var newValue = m_strip[index];
      // Writes lower-case text, which the string Set reads back to the same value.
      return newValue ? "true" : "false";
    }

    /// <summary>
    /// Must set the value to a cell, returns true if the data changed, other wise false.
    /// </summary>
    /// <param name="index">Global index of the cell, goes from StartIndex to EndIndex+1.</param>
    /// <param name="value">The value to set.</param>
    public override bool Set(int index, object value) {
      // Values that are not IConvertible, or that fail to convert, become false.
      var newValue = false;
      var convertible = value as IConvertible;
      if (convertible != null) {
        try {
          newValue = convertible.ToBoolean(CultureInfo.InvariantCulture);
        } catch (System.Exception e) {
          // A failed conversion is only traced and the cell falls back to false.
          DataBaseLog.Trace.TraceData(TraceEventType.Warning, 0, e);
        }
      }
      if (!newValue && value is bool) {
        newValue = (bool)value;
      }

      // Like the typed overloads, this path writes through SetStripValue and keeps the unique index.
      if (m_strip[index] != newValue) {
        SetStripValue(newValue, index);

        return true;
      }
      return false;
    }

    /// <summary>
    /// Must get the value and return it as <see cref="System.Object"/>.
    /// </summary>
    /// <param name="index">The global index.</param>
    public override object GetObject(int index) {
      return m_strip[index];
    }

    /// <summary>
    /// Must clone changes from another column.
    /// </summary>
    /// <param name="deleteStates">The states in which the row changed (should be deleted or not.).</param>
    /// <returns>The cloned columns.</returns>
    public override Column CloneChanges(List<bool> deleteStates) {
      // The base class makes the clone; here the strip drops deleted rows and the section state is
      // copied.
      var clone = (ColumnBoolean)base.CloneChanges(deleteStates);

      var prevLength = clone.m_strip.Count;
      clone.m_strip = Utilities.CloneStrip(m_strip, deleteStates);
      // Copied before Reset below, so the clone keeps the dirty sections this column had.
      clone.m_descSections = clone.m_descSections.Clone();

      //Important to have reset happen after the clone
      m_descSections.Reset();

      //Reset desk sections if length is different
      if (clone.m_strip.Count != prevLength) {
        // A changed row count makes the old section layout wrong, so it starts over at the new
        // length.
        clone.m_descSections.Init(clone.m_strip.Count);
      }

      if (m_valueToIndexMap != null) {
        // The clone's index is rebuilt from the compacted strip so it maps to the new row numbers.
        clone.m_valueToIndexMap = new Dictionary<bool, int>(clone.m_strip.Count);
        clone.BuildValueToIndexMap();
      }

      return clone;
    }

    /// <summary>
    /// Must import data for a column from another.
    /// </summary>
    /// <param name="sourceColumn">The column to import data from.</param>
    public override void ImportData(Column sourceColumn) {
      //Cast to the ColumnBoolean
      var blCol = sourceColumn as ColumnBoolean;

      //If it cannot be casted - then what?
      if (blCol == null) {
        // Only another ColumnBoolean is accepted; any other column type throws.
        throw new ArgumentException(
          Ralvatix.Tools.Utilities.StringUtilities.Format(Strings.SourceMustBeValidColumnType, GetType().FullName),
          nameof(sourceColumn));
      }

      //Copy the data
      m_strip = new List<bool>(blCol.m_strip);

      // Every section is set up again for the new length after the copy.
      m_descSections.Init(m_strip.Count);

      //build value map if need
      BuildValueToIndexMap();
    }

    /// <summary>
    /// Must load the data from the specified stream into the column object.
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="version"></param>
    protected override void LoadDataImpl(BinaryReader reader, int version) {
      // Reads exactly one byte per row for Table.Rows rows, matching what SaveDataImpl writes.
      var total = Table.Rows;
      m_strip = new List<bool>(total);

      for (var i = 0; i < total; i++) {
        m_strip.Add(reader.ReadBoolean());
        BuildValueToIndexMap();
        m_descSections.Init(total);
        m_descSections.Reset();
      }
    }

    /// <summary>
    /// Must get the column serialized to the specified stream.
    /// </summary>
    /// <param name="writer"></param>
    protected override void SaveDataImpl(BinaryWriter writer) {
      // When every section is dirty, all cells are written in one pass with no seeking.
      if (m_descSections.AllDirty) {
        for (var i = 0; i < m_strip.Count; i++) {
          writer.Write(m_strip[i]);
        }
      } else {
        //Not dirty or dirty sections, write the dirty ones only.
        for (var i = 0; i < m_descSections.SectionCount; i++) {
          if (m_descSections.IsDirtySection(i)) {
            WriteSection(writer, i);
          } else {
            // Clean sections are skipped by seeking past them, so the stream must already hold the
            // previously saved bytes at those positions.
            SeekToNextSection(writer, i);
          }
        }
      }

      // After a save, every section counts as clean again.
      m_descSections.Reset();
    }

    void SetStripValue(bool value, int index) {
      // The index is updated first, so a duplicate throws before the cell changes.
      AddKeyValue(value, index);
      m_strip[index] = value;
      m_descSections.SetSectionDirtyByCellIndex(index);
      IsDirty = true;
    }

    void WriteSection(BinaryWriter writer, int index) {
      // Sections span 512 rows; the last one may be shorter, so with 1,100 rows section 2 holds
      // 76.
      var start = (index * 512);
      var sectionsLength = m_strip.Count - start;
      var rowsToWrite = Math.Min(512, sectionsLength);
      for (var offsetStart = 0; offsetStart < rowsToWrite; offsetStart++) {
        var curIndex = start + offsetStart;
        writer.Write(m_strip[curIndex]);
      }
    }

    void SeekToNextSection(BinaryWriter writer, int index) {
      var start = (index * 512);
      var sectionsLength = m_strip.Count - start;
      var rowsToWrite = Math.Min(512, sectionsLength);
      // Skips the same byte count WriteSection would write: Size, here one byte, times the rows in
      // the section.
      var sectionLength = DataType.Size * rowsToWrite;
      writer.Seek(sectionLength, SeekOrigin.Current);
    }


    void AddKeyValue(bool key, int index) {
      if (m_valueToIndexMap != null) {
        var inHash = m_valueToIndexMap.TryGetValue(key, out var olgdIndex);
        // Finding the same key at another row breaks uniqueness; setting the same row again is
        // allowed.
        if (inHash &&
          olgdIndex != index) {
          throw new DataBaseException(Utilities.PrepareColumnTraceEvent(this, Strings.NotUniqKeyAdded));
        }
        // The cell's previous value no longer maps to this row.
        if (m_strip[index] != key && m_valueToIndexMap.TryGetValue(m_strip[index], out var oldIndex) && oldIndex == index) {
          m_valueToIndexMap.Remove(m_strip[index]);
        }
        m_valueToIndexMap[key] = index;
      }
    }

    /// <summary>
    /// Finds the row index that holds the specified value, or -1 if there is none.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public int FindIndexByValue(bool value) {
      if (m_valueToIndexMap == null) {
        // Lookups need the index, so a column made without IsCreateIndex throws.
        throw new InvalidOperationException(Strings.ColumnIsNotIndexed);
      }
      var isExist = m_valueToIndexMap.TryGetValue(value, out var foundedIndex);
      return isExist ? foundedIndex : -1;
    }

    bool ValueExistInHashtable(bool value) {
      var isExist = false;
      // Without an index, every value counts as absent.
      if (m_valueToIndexMap == null) {
        return isExist;
      }
      isExist = m_valueToIndexMap.ContainsKey(value);
      return isExist;
    }
  }
}
