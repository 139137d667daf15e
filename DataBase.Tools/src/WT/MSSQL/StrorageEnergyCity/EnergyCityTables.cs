/*
 * Keeps an in-memory list of the archive tables registered in [dbo].[ArchiveTables]. It maps each
 * incoming value to the table whose group, data type and time range cover it, and creates a new
 * table in the database when none does. The constructor loads the list, a timer reloads it after
 * running the old-table removal procedure, and IsExistOrCreateTable extends it. Every read or
 * change happens under a lock on the list itself, and database errors are logged or sent through
 * DbException rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Synchronization;
using Ralvatix.DataBase;

namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
  internal class EnergyCityTables : IDisposable
  {
    #region Constants

    /// <summary>
    /// Positions of the columns in each row of the GetArchiveTables query, which selects Name,
    /// StartDateTime, EndDateTime, IdDataType and IdGroupTag in that order.
    /// </summary>
    private const int ColumnTableNameIndex = 0;
    private const int ColumnTableStartDateTimeIndex = 1;
    private const int ColumnTableEndDateTimeIndex = 2;

    private const int ColumnTableIdDataTypeIndex = 3;
    private const int ColumnTableIdGroupTagIndex = 4;

    #endregion Constants

    #region Fields

    /// <summary>
    /// Reloaded from the database after each hourly cleanup, so tables dropped by the procedure leave this list.
    /// </summary>
    private readonly List<ArchiveTable> _mTables = new List<ArchiveTable>();
    private readonly MsSqlDbHelper _mSqlHeleper = new MsSqlDbHelper();

    private readonly TimerThread _threadRemoveOldArchiveTables;

    #endregion Fields

    #region Constructors
    public EnergyCityTables(string connectionString)
    {
      // The cache is filled before the timer starts, so the first tick cannot race with the
      // initial load.
      _mSqlHeleper.Initialize(connectionString);
      InitializeTables();

      ConnectionString = connectionString;

      const int threadRemoveOldArchiveTablesPeriod = 60000 * 60;
      _threadRemoveOldArchiveTables = new TimerThread(0, threadRemoveOldArchiveTablesPeriod, "RemoveOldArchiveTables");
      _threadRemoveOldArchiveTables.Tick += TimerThreadTick;

      _threadRemoveOldArchiveTables.Start();
    }
    #endregion

    #region Properties
    private string ConnectionString { get; set; }
    #endregion Properties

    /// <summary>
    /// One cached row of [dbo].[ArchiveTables]; the constructor unboxes by column index, so a row
    /// whose Name is not a string, dates not DateTime or ids not long throws InvalidCastException,
    /// which TryCreateArchiveTableObject catches.
    /// </summary>
    private class ArchiveTable
    {
      #region Constructors
      public ArchiveTable(object[] data)
      {
        _mName = (string)data[ColumnTableNameIndex];

        _mStartDataTime = (DateTime)data[ColumnTableStartDateTimeIndex];
        _mEndDataTime = (DateTime)data[ColumnTableEndDateTimeIndex];

        _mIdDataType = (long) data[ColumnTableIdDataTypeIndex];
        _mIdGroup = (long) data[ColumnTableIdGroupTagIndex];
      }
      #endregion

      #region Fields

      private readonly string _mName;
      private readonly long _mIdGroup;
      private readonly long _mIdDataType;
      private readonly DateTime _mStartDataTime;
      private readonly DateTime _mEndDataTime;

      #endregion


      #region Methods

      /// <summary>
      /// Both range ends are inclusive: with Start S and End S plus 30 days, a time stamp exactly
      /// at S plus 30 days still matches, and on a boundary shared by two tables the one earlier in
      /// the list wins.
      /// </summary>
      public bool IsDataInRangeTable(EnergyCityData data)
      {
        if (data.IdGroup != _mIdGroup) return false;
        if (data.IdDataType != _mIdDataType) return false;
        if (data.TimeStamp < _mStartDataTime || data.TimeStamp > _mEndDataTime) return false;

        return true;
      }
      #endregion Methods

      #region Properties

      public string Name
      {
        get { return _mName; }
      }

      #endregion Properties
    }

    public void Dispose()
    {
      // Stops the periodic cleanup; the cached list and the shared helper are left as they are.
      _threadRemoveOldArchiveTables.Stop();
      _threadRemoveOldArchiveTables.Dispose();
    }

    #region Events and invokes

    public event DbExceptionEventHandler DbException;

    #endregion Events and invokes

    #region TimerThreadTick
    private void TimerThreadTick(object sender, EventArgs e)
    {
      try
      {
        // The database name is taken from the Initial Catalog of the connection string, so the USE
        // statement targets it before the procedure runs.
        string databaseName = new System.Data.SqlClient.SqlConnectionStringBuilder(ConnectionString).InitialCatalog;
        
        string useDB = string.Format(EnergyCityQuery.UseDataBase, databaseName);
        var commands = new List<string>
                         {
                           useDB,
                           EnergyCityQuery.RunRemoveOldArchiveTables
                         };

        MsSqlDbHelper sqlHelper = new MsSqlDbHelper();
        sqlHelper.Initialize(ConnectionString);

        sqlHelper.ExecuteNonQuery(false, commands, null);

        lock (_mTables)
        {
          // The fresh rows are read into a list before Clear, so if the query throws, the old
          // cache stays intact and the error goes to DbException.
          var currentTables = new List<object[]>(sqlHelper.ExecuteReader(EnergyCityQuery.GetArchiveTables, null));
          _mTables.Clear();
          // Rows that fail to convert are logged and skipped, so one bad row does not empty the
          // cache.
          TryCreateArchiveTableObject(currentTables, false);
        }
      }
      catch (Exception exc)
      {
        OnDbExceptionEvent(new DbExceptionEventArgs(exc));
      }
    }
    #endregion TimerThreadTick

    #region Nonpublic Methods

    #region IsExistOrCreateTable
    /// <summary>
    /// A failed read yields an empty list from GetTablesFromDb, so construction still succeeds and
    /// tables are then created on demand by IsExistOrCreateTable.
    /// </summary>
    private void InitializeTables()
    {
      var newTables = GetTablesFromDb();
      var tablesInfo = new List<object[]>(newTables);

      string tablesInfoString = PrintArchiveTables(tablesInfo);
      var exc = new Exception(tablesInfoString);
      OnDbExceptionEvent(new DbExceptionEventArgs(exc));

      TryCreateArchiveTableObject(tablesInfo, false);
    }

    private string PrintArchiveTables(IEnumerable<object[]> paramsArchiveTables)
    {
      var sb = new StringBuilder();
      foreach (var paramsArchiveTable in paramsArchiveTables)
      {
        sb.AppendFormat("Id:{0}, Name:{1}, StartDateTime:{2}, EndDateTime:{3}, DeleteDateTime:{4}, IdDataType:{5}, IdGroupTag:{6}",
          paramsArchiveTable[5], paramsArchiveTable[0], paramsArchiveTable[1], paramsArchiveTable[2], paramsArchiveTable[6], paramsArchiveTable[3], paramsArchiveTable[4]);
        sb.AppendLine();
      }

      return sb.ToString();
    }

    /// <summary>
    /// Each record becomes an ArchiveTable appended to _mTables; when throwException is true, the
    /// first failure is logged and rethrown, and the records before it stay appended.
    /// </summary>
    private void TryCreateArchiveTableObject(IEnumerable<object[]> infoTables, bool throwException)
    {
      foreach (object[] record in infoTables)
      {
        try
        {
          var archieveTable = new ArchiveTable(record);
          _mTables.Add(archieveTable);
        }
        catch (Exception exc)
        {
          DataBaseLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, "TryCreateArchiveTableObject", exc);

          if (throwException)
            throw;
        }
      }
    }

    private IEnumerable<object[]> GetTablesFromDb()
    {
      try
      {
        return _mSqlHeleper.ExecuteReader(EnergyCityQuery.GetArchiveTables, null);
      }
      catch (Exception exc)
      {
        DataBaseLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, "GetTablesFromDb", exc);
        return new List<object[]>();
      }
    }

    /// <summary>
    /// The scan and any creation happen under one lock, so two threads with values for the same
    /// uncovered range cannot both create a table. Returns false only when the create or the
    /// read-back fails.
    /// </summary>
    public bool IsExistOrCreateTable(EnergyCityData data)
    {
      lock (_mTables)
      {
        foreach (var archiveTable in _mTables)
        {
          if (archiveTable.IsDataInRangeTable(data))
            return true;
        }

        if (!InitializeNewArchiveTable(data))
          return false;

        return true;
      }
    }

    /// <summary>
    /// Returns string.Empty when no cached table covers the value; only IsExistOrCreateTable adds a
    /// covering table.
    /// </summary>
    public string GetTableName(EnergyCityData data)
    {
      lock (_mTables)
      {
        foreach (var archiveTable in _mTables)
        {
          if (archiveTable.IsDataInRangeTable(data))
            return archiveTable.Name;
        }
      }

      return string.Empty;
    }

    /// <summary>
    /// After the table is created, its registry row is read back by the same group, data type and
    /// time stamp, so the cache gets the name and range the database assigned. A conversion failure
    /// returns false, while an empty read-back appends nothing and still returns true.
    /// </summary>
    private bool InitializeNewArchiveTable(EnergyCityData data)
    {
      if (!CreateArchiveTableInDb(data))
        return false;

      var newTables = GetTableFromDb(data);
      if (newTables == null)
        return false;

      try
      {
        TryCreateArchiveTableObject(newTables, true);
      }
      catch (Exception exc)
      {
        DataBaseLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, "InitializeNewArchiveTable", exc);
        return false;
      }

      return true;
    }

    private bool CreateArchiveTableInDb(EnergyCityData data)
    {
      // Only parameter names are formatted into the template; the group, time stamp and data type
      // values are bound as typed SqlParameterInfo entries.
      string query =
        string.Format(EnergyCityQuery.CreateArchiveTable, "@IdGroup", "@TimeStamp", "@IdDataType");

      var queryParams = new List<SqlParameterInfo>
      {
        new SqlParameterInfo("@IdGroup", System.Data.SqlDbType.BigInt, data.IdGroup),

        new SqlParameterInfo("@TimeStamp", System.Data.SqlDbType.DateTime, data.TimeStamp),

        new SqlParameterInfo("@IdDataType", System.Data.SqlDbType.BigInt, data.IdDataType),
      };

      try
      {
        _mSqlHeleper.ExecuteNonQuery(query, queryParams);
      }
      catch (Exception exc)
      {
        DataBaseLog.Trace.TraceData(
          System.Diagnostics.TraceEventType.Error,
          0,
          "CreateArchiveTableInDb",
          exc,
          query,
          data.IdGroup,
          data.TimeStamp,
          data.IdDataType);

        // A failure is logged with the query and the three values and reported as false, not
        // thrown.
        return false;
      }

      return true;
    }

    private IEnumerable<object[]> GetTableFromDb(EnergyCityData data)
    {
      // Placeholders {0}, {1} and {2} become @TimeStamp, @IdDataType and @IdGroup, giving the
      // filter StartDateTime <= ts <= EndDateTime, which matches the inclusive test in
      // IsDataInRangeTable.
      var query =
        string.Format(EnergyCityQuery.GetArchiveTable, "@TimeStamp", "@IdDataType", "@IdGroup");

      var queryParams = new List<SqlParameterInfo>
      {
        new SqlParameterInfo("@IdGroup", System.Data.SqlDbType.BigInt, data.IdGroup),

        new SqlParameterInfo("@TimeStamp", System.Data.SqlDbType.DateTime, data.TimeStamp),

        new SqlParameterInfo("@IdDataType", System.Data.SqlDbType.BigInt, data.IdDataType),
      };

      try
      {
        return _mSqlHeleper.ExecuteReader(query, queryParams);
      }
      catch (Exception exc)
      {
        DataBaseLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, "GetTableFromDb", exc);
        // Null, unlike the empty list from GetTablesFromDb, lets InitializeNewArchiveTable tell a
        // failed read from an empty result.
        return null;
      }
    }
    #endregion IsExistOrCreateTable

    #endregion Nonpublic Methods

    #region Invokes Methods

    private void OnDbExceptionEvent(DbExceptionEventArgs e)
    {
      if (DbException != null)
        DbException(this, e);
    }

    #endregion Invokes Methods
  }
}
