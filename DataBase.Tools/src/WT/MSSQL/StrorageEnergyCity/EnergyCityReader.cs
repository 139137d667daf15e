/*
 * Reads a tag's time stamp from the EnergyCity database. It uses one SqlConnection, which is
 * opened when the reader is built and held until Dispose. Callers get instances only through
 * GetEnergyCityReader, run lookups, then dispose the reader to close the connection.
 */
using System;
using System.Diagnostics;
using System.Data.SqlClient;
using Ralvatix.DataBase;

namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
  public class EnergyCityReader : IDisposable
  {
    private readonly string m_connectionString;
    private readonly SqlConnection m_sqlConnection;

    /// <summary>
    /// Opens the connection immediately, so a bad connection string or unreachable server throws
    /// from GetEnergyCityReader rather than from a later query.
    /// </summary>
    private EnergyCityReader(string connectionString)
    {
      m_connectionString = connectionString;
      m_sqlConnection = new SqlConnection(m_connectionString);

      m_sqlConnection.Open();
    }

    #region Public Methods

    public static EnergyCityReader GetEnergyCityReader(string connectionString)
    {
      return new EnergyCityReader(connectionString);
    }

    public DateTime GetTagTimeStamp(string name)
    {
      var result = new DateTime();

      try
      {
        // Single quotes are doubled because the name is formatted into a quoted literal of the
        // query text; a'b becomes a''b.
        var escapedName = name == null ? null : name.Replace("'", "''");

        using (var command = new SqlCommand(string.Format(EnergyCityQuery.GetTagTimeStamp, escapedName), m_sqlConnection))
        {
          var timeStamp = command.ExecuteScalar();

          // No row leaves the default DateTime, which equals DateTime.MinValue, so a missing tag
          // and a failed query both return MinValue.
          if (timeStamp != null)
            result = (DateTime) timeStamp;
        }
      }
      catch (Exception exc)
      {
        result = DateTime.MinValue;
        DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, "EnergyCityReader_GetTagTimeStamp", exc);
      }

      return result;
    }
    #endregion

    public void Dispose()
    {
      try
      {
        m_sqlConnection.Close();
        m_sqlConnection.Dispose();
      }
      catch (Exception exc)
      {
        DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, "EnergyCityReader_Dispose", exc);
      }
    }
  }
}
