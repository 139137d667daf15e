/*
 * Buffers incoming values in one DataTable per archive table, keyed by the table name that
 * EnergyCityTables resolves. It raises TableOverflow once a buffer holds the configured number of
 * rows. A writer drains a buffer with GetTableForWrite and, if the write fails, can put the rows
 * back with ReturnDataForWriteIntoTable. m_sync guards every access to the dictionary and its
 * tables, and enumeration passes that same object to the synchronized wrapper.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;

using Ralvatix.TDS.Tools;
using Ralvatix.Tools.Utilities;


namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
  internal class EnergyCityTrendDataContainer : IEnumerable<KeyValuePair<string, DataTable>>
  {
    #region Delegates

    public delegate void TableOverflowedEventHandler(TableOverflowEventArgs args);

    #endregion Delegates

    #region Events and invokes

    public event TableOverflowedEventHandler TableOverflow;

    #endregion Events and invokes
    #region Fields

    private readonly EnergyCityTables m_tables;
    /// <summary>
    /// Row count at which a buffer is reported as overflowing.
    /// </summary>
    private readonly int m_recordsCount;
    private readonly Dictionary<string, DataTable> m_dataContainer = new Dictionary<string, DataTable>();

    private readonly object m_sync = new object();

    #endregion Fields

    public EnergyCityTrendDataContainer(EnergyCityTables tables, int recordsCount)
    {
      m_tables = tables;
      m_recordsCount = recordsCount;
    }

    #region Private Statics Methods
    IEnumerator IEnumerable.GetEnumerator()
    {
      return ((IEnumerable<KeyValuePair<string, DataTable>>)this).GetEnumerator();
    }

    IEnumerator<KeyValuePair<string, DataTable>> IEnumerable<KeyValuePair<string, DataTable>>.GetEnumerator()
    {
      lock (m_sync)
      {
        return new ThreadSynchronizedCollection<KeyValuePair<string, DataTable>>(m_dataContainer.GetEnumerator(),
                                                                                 m_sync);
      }
    }

    private string GetTableNameForData(EnergyCityData data)
    {
      return m_tables.GetTableName(data);
    }

    private void AddNewDataTable(string name, long idDataType)
    {
      var dataTable = new DataTable(name);

      var dataType = GetTypeByIdDataType(idDataType);
      AddColumnsInDataTable(dataTable, dataType);

      // Dictionary.Add throws on a repeated name; GetDataTable checks ContainsKey under m_sync
      // first.
      m_dataContainer.Add(name, dataTable);
    }

    /// <summary>
    /// Column order matters because ReturnDataForWriteIntoTable copies values by index. Value and
    /// SourceValue share the type chosen from the data type id.
    /// </summary>
    private static void AddColumnsInDataTable(DataTable dataTable, Type type)
    {
      dataTable.Columns.Add("IdTag", typeof(long));
      dataTable.Columns.Add("Value", type);
      dataTable.Columns.Add("TimeStamp", typeof(DateTime));
      dataTable.Columns.Add("TimeStampWt", typeof(DateTime));
      dataTable.Columns.Add("Quality", typeof(int));
      dataTable.Columns.Add("Veracious", typeof(int));
      dataTable.Columns.Add("SourceValue", type);
      dataTable.Columns.Add("ValidationTimeStamp", typeof(DateTime));
      dataTable.Columns.Add("ValidationAlgorithm", typeof(int));
    }

    /// <summary>
    /// Ids 1, 2 and 3 map to double, int and DateTime; 4 and any other id, such as 7, fall back to
    /// string.
    /// </summary>
    private static Type GetTypeByIdDataType(long idDataType)
    {
      switch (idDataType)
      {
        case 1:
          return typeof(double);
        case 2:
          return typeof(int);
        case 3:
          return typeof(DateTime);
        case 4:
          return typeof(string);
        default:
          return typeof(string);
      }
    }

    private bool CheckTablesForWriteData(EnergyCityData data)
    {
      return m_tables.IsExistOrCreateTable(data);
    }

    private void AddDataInTable(DataTable table, EnergyCityData data)
    {
      Constraints.CheckNotNull(table, "Table");
      Constraints.CheckNotNull(data, "EnergyCityData");

      lock (m_sync)
      {
        // A row with a null Value or SourceValue is dropped; AddDataToContainer rejects such data
        // beforehand and returns false.
        if ((data.Value == null) || (data.SourceValue == null)) return;

        var newRow = table.NewRow();

        newRow["IdTag"] = data.IdTag;
        newRow["Value"] = data.Value;
        newRow["TimeStamp"] = data.TimeStamp;
        newRow["TimeStampWt"] = data.TimeStampWt;
        newRow["Quality"] = data.Quality;
        newRow["Veracious"] = data.State;
        newRow["SourceValue"] = data.SourceValue;
        newRow["ValidationTimeStamp"] = data.ValidationSourceTime;
        newRow["ValidationAlgorithm"] = data.ValidationAlgorithm;

        table.Rows.Add(newRow);

        // The check is >= and runs inside m_sync, so with a limit of 1000 the event fires on the
        // 1000th row and again on each later row until the buffer is drained, and handlers run
        // while the lock is held.
        if (table.Rows.Count >= m_recordsCount)
          OnTableOverflow(table.TableName);
      }
    }

    private void OnTableOverflow(string tableName)
    {
      var temp = TableOverflow;

      if (temp != null)
      {
        temp(new TableOverflowEventArgs(tableName));
      }
    }
    #endregion Private Statics Methods

    #region Private Methods

    private DataTable GetDataTable(EnergyCityData data)
    {
      // The name is resolved outside m_sync; EnergyCityTables guards its list with its own lock.
      var tableName = GetTableNameForData(data);

      lock (m_sync)
      {
        // A buffer is created on the first value for its table.
        if (!m_dataContainer.ContainsKey(tableName))
        {
          AddNewDataTable(tableName, data.IdDataType);
        }

        return m_dataContainer[tableName];
      }
    }

    #endregion Private Methods

    #region Public Methods

    public bool AddDataToContainer(EnergyCityData data)
    {
      // The archive table is ensured first, so a value later rejected for a null Value or
      // SourceValue may still have caused a new table to be created in the database.
      if (!CheckTablesForWriteData(data))
        return false;

      if ((data.Value == null) || (data.SourceValue == null))
        return false;

      var dataTable = GetDataTable(data);

      AddDataInTable(dataTable, data);
      return true;
    }

    public DataTable GetTableForWrite(string name)
    {
      // The buffered rows are merged into a new table of the same name, and the buffer is cleared
      // under the same lock, so no row added between copy and clear is lost; an unknown name
      // throws KeyNotFoundException.
      var resultTable = new DataTable(name);
      lock (m_sync)
      {
        var storageTable = m_dataContainer[name];
        resultTable.Merge(storageTable);
        storageTable.Rows.Clear();
      }

      return resultTable;
    }

    public void ReturnDataForWriteIntoTable(DataTable dataTable)
    {
      lock (m_sync)
      {
        // Rows are appended after any added since the drain and copied column by column by index,
        // so the incoming table must keep the buffer's column order; no overflow is raised here.
        var storageTable = m_dataContainer[dataTable.TableName];

        foreach (DataRow row in dataTable.Rows)
        {
          var newRow = storageTable.NewRow();

          for (var i = 0; i < storageTable.Columns.Count; ++i)
          {
            newRow[i] = row[i];
          }

          storageTable.Rows.Add(newRow);
        }
      }
    }

    #endregion Public Methods
  }
}
