/*
 * Carries the name of the buffered table whose row count reached the container's limit.
 */
using System;

namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
  public class TableOverflowEventArgs : EventArgs
  {
    private readonly string _tableName;

    public TableOverflowEventArgs(string tableName)
    {
      _tableName = tableName;
    }

    public string TableName
    {
      get { return _tableName; }
    }
  }
}
