/*
 * Stores and reads time-stamped trend values in a PostgreSQL database through Npgsql, keeping one
 * shared connection that CheckConnection opens lazily in ReadWrite mode and rebuilds when it is
 * null or broken. Writes convert each point through a caller-supplied formatter into one of the
 * composite types mapped in OpenInternal, pick the composite array type from the tag's stored type
 * id (1–10) and send all points as one array value. Reads call GetHistory and turn the composite
 * rows back into points through the same formatter. ReadRaw, AppendRange and the count and
 * first/last time stamp getters retry their Internal counterparts after a
 * HistoryDataBaseStorageException, with a one-second pause between passes. A background timer,
 * started when the first connection is built, pings the host and rebuilds the connection after
 * failures, while the bulk delete and retype methods work on a separate short-lived connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading;
using System.Xml;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Npgsql;
using Npgsql.NameTranslation;
using NpgsqlTypes;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage
{
    public class PostgreSqlDataBaseStorage : ITrendStorageContainer, IDisposable, IDataBaseTrendStorage
    {
        #region Fields
        
        /// <summary>
        /// Time of the last tick that found the connection usable. The tick compares it with
        /// DateTime.UtcNow and does nothing until at least m_checkConnectionPeriod seconds lie
        /// between the two, so a healthy connection is probed at most once per period.
        /// </summary>
        private DateTime m_lastConnectionStatusTime = DateTime.Now;
        /// <summary>
        /// Period in seconds. It gates the tick's probe, sets the minimum spacing between two
        /// recorded failures before the tick closes and reopens the connection, and, multiplied by
        /// AttemptTimeout, gives the 30000 handed to the timer thread (1000 * 30).
        /// </summary>
        private int m_checkConnectionPeriod = 30;
    
        /// <summary>
        /// Created at most once, by InitCheckConnectionTimer, which OpenInternal calls at the end
        /// of each call that builds a new connection.
        /// </summary>
        private TimerThread m_connectionTimerThread;
        private string m_connectionString;
        private string m_storageId;
        private TraceSource m_trace;
        /// <summary>
        /// The one connection shared by all data methods through GetConnection. OpenInternal and
        /// CheckConnection replace it, and CloseInternal and the broken-state path dispose it and
        /// set it to null, which makes the next CheckConnection open a fresh one in ReadWrite mode.
        /// </summary>
        private NpgsqlConnection m_connection;
        /// <summary>
        /// Time of the last failed probe, or DateTime.MinValue when none is recorded. The tick only
        /// rebuilds the connection when a failure was already recorded at least
        /// m_checkConnectionPeriod seconds earlier.
        /// </summary>
        private DateTime m_lastFailConnectionTime;
        /// <summary>
        /// Guards only the one-time creation of the timer thread in InitCheckConnectionTimer.
        /// </summary>
        private readonly object m_syncObject;
        /// <summary>
        /// Serialises the replacement of m_connection in OpenInternal and CheckConnection. C# lock
        /// is reentrant for the same thread, so CheckConnection can call OpenInternal while it
        /// already holds this lock without deadlocking.
        /// </summary>
        private readonly object m_openLock = new object();

        /// <summary>
        /// Mode the current connection was opened for. OpenInternal sets it, the close paths reset
        /// it to None, and the data methods compare it with Read, Write or ReadWrite before
        /// touching tables. Every OpenInternal call in this class passes ReadWrite, so both reads
        /// and writes pass after any automatic reopen.
        /// </summary>
        private AccessMode m_accessMode;

        /// <summary>
        /// Largest number of points written into one verbose XML dump. Longer lists are split into
        /// chunks of this size; for example 1030 points give Math.DivRem 2 remainder 6, and so
        /// three dump passes.
        /// </summary>
        private const int MaxDumpLogValuesCount = 512;
        private int m_stopWatchCount;
        /// <summary>
        /// Bound of the retry loops in the public wrappers. Their counter is incremented before the
        /// check operationAttempts &lt; MaxOperationAttempts, so with 3 the Internal call runs on
        /// passes 1 and 2, and the third pass only ends the loop.
        /// </summary>
        private const int MaxOperationAttempts = 3;
        /// <summary>
        /// Milliseconds that Thread.Sleep waits between retry passes. It is also the factor that
        /// turns m_checkConnectionPeriod into the timer's 30000.
        /// </summary>
        private const int AttemptTimeout = 1000;
        private DateTime m_nextStopWatch = DateTime.Now.AddHours(1);
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Stores settings only; no connection is opened here. The first data call reaches
        /// CheckConnection, which sees m_connection null and opens it in ReadWrite mode, and that
        /// in turn starts the check timer. A null or empty connection string or storage id fails
        /// through Constraints before any field is set. The trace is not checked and is used
        /// without null tests throughout.
        /// </summary>
        public PostgreSqlDataBaseStorage(string connectionString, string storageId, TraceSource trace)
        {
            Constraints.CheckNotNullOrEmpty(connectionString, nameof(connectionString));
            Constraints.CheckNotNullOrEmpty(storageId, nameof(storageId));
            
            m_connectionString = connectionString;
            m_storageId = storageId;
            m_trace = trace;
            m_syncObject = new object();
            
        }

        /// <summary>
        /// Double-checked creation. The unlocked null test keeps the common path lock-free, and the
        /// second test inside m_syncObject stops two threads that both passed the first test from
        /// starting two timers.
        /// </summary>
        private void InitCheckConnectionTimer()
        {
            if (m_connectionTimerThread == null)
            {
                lock (m_syncObject)
                {
                    if (m_connectionTimerThread == null)
                    {
                        // A fresh timer starts with no failure recorded, so its first failed probe
                        // only records the time and does not yet force a reconnect.
                        m_lastFailConnectionTime = DateTime.MinValue;
                        // The arguments are 0 and AttemptTimeout * m_checkConnectionPeriod = 1000
                        // * 30 = 30000, and the thread name includes the storage id.
                        m_connectionTimerThread
                            = new TimerThread(0, AttemptTimeout
                                                 * m_checkConnectionPeriod,
                                $"CheckConnectionTimetThread[{m_storageId}]");
                        m_connectionTimerThread.Tick += OnConnectionTimerThreadTick;   
                        m_connectionTimerThread.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Periodic health check. Once the period has passed, it pings the database host and then
        /// asks CheckConnection, which itself rebuilds a null or broken connection. Success
        /// refreshes m_lastConnectionStatusTime. A failure is traced, and when an earlier failure
        /// is at least one period old, the connection is closed and reopened in ReadWrite mode. A
        /// failed ping only records the failure time, and any exception is traced and swallowed, so
        /// none leaves the handler.
        /// </summary>
        private void OnConnectionTimerThreadTick(object sender, EventArgs e)
        {
            try
            {
                var timeNow = DateTime.UtcNow;
                // Math.Abs makes the gate symmetric, so a status time lying ahead of the current
                // time by a period or more also lets the probe run.
                if ((Math.Abs((timeNow - m_lastConnectionStatusTime).TotalSeconds) >=  m_checkConnectionPeriod))
                {
                    // The using block around Send below disposes this Ping, so each tick creates
                    // its own.
                    Ping pingSender = new Ping();
                    var builder = new NpgsqlConnectionStringBuilder(m_connectionString);
                    // Host comes from the connection string; when no Host is set, the tick skips
                    // probing entirely.
                    if (builder.Host != null)
                    {
                        string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
                        // Convert the string data to byte data using ASCII encoding.
                        byte[] buffer = System.Text.Encoding.ASCII.GetBytes(data);

                        // Ping timeout of 500 ms; the 32-character ASCII string gives a 32-byte
                        // echo payload.
                        int timeout = (int) (Math.Round(500.00));
                        // With TTL 16, a host more than 16 hops away does not reply with Success,
                        // and the tick handles it in the ping-failure branch.
                        PingOptions options = new PingOptions { Ttl = 16, DontFragment = true };
                        PingReply reply;
                        using (pingSender)
                            reply = pingSender.Send(builder.Host, timeout, buffer, options);
                        if (reply != null && reply.Status == IPStatus.Success)
                        {
                            // CheckConnection has side effects here: a null or broken connection
                            // is rebuilt before the state is tested, so false means even that
                            // rebuild did not leave an open connection. An exception from that
                            // rebuild skips the rest and reaches the outer catch.
                            if (!CheckConnection())
                            {
                                var errorConnectionSubject =
                                    string.Format(Strings.PostrgreSQLDataBaseConnectionFailed, builder.Database, builder.Host);
                                m_trace.TraceData(TraceEventType.Error, 0, errorConnectionSubject);

                                // The first failure only records its time at the end of this
                                // block. A later failing tick rebuilds when that recorded time is
                                // at least m_checkConnectionPeriod seconds old; for example, with
                                // failures at 0 s and 30 s, the second one closes and reopens.
                                if ( m_lastFailConnectionTime != DateTime.MinValue )
                                {
                                    if (Math.Abs((timeNow - m_lastFailConnectionTime).TotalSeconds) >=
                                        m_checkConnectionPeriod)
                                    {
                                        try
                                        {
                                            // Close comes before open because OpenInternal returns
                                            // early for a connection that is already Open in the
                                            // same mode. CloseInternal nulls the field and resets
                                            // the mode, so OpenInternal then builds a new
                                            // connection object.
                                            CloseInternal();
                                            OpenInternal(AccessMode.ReadWrite);
                                            m_lastFailConnectionTime = DateTime.MinValue;
                                        }
                                        catch (System.Net.Sockets.SocketException ex)
                                        {
                                            // Only SocketException is handled here. OpenInternal
                                            // wraps its own failures in
                                            // HistoryDataBaseStorageException, so those pass this
                                            // catch, are traced by the outer one, and also skip
                                            // the failure-time update below.
                                            m_trace.TraceData(TraceEventType.Error, 0, ex);
                                        }

                                    }
                                }
                                // Recorded on every failing probe, including right after a rebuild
                                // attempt, so the next rebuild needs another full period.
                                m_lastFailConnectionTime = DateTime.Now;
                            }
                            else
                            {
                                // Only a successful check advances the status time, so after a
                                // failure the gate at the top stays open and each following tick
                                // probes again.
                                m_lastConnectionStatusTime = timeNow;
                                m_trace.TraceData(TraceEventType.Information, 0, "Connection Opened");
                            }
                        }
                        else
                        {
                            // не получили ответ от хоста
                            m_lastFailConnectionTime = DateTime.Now;
                            // A ping failure is traced at Information level with the host and
                            // reply status, and no connection check is made on this tick.
                            string errorConnectionSubject =
                                string.Format(Strings.PingStatusFailed, builder.Host, reply.Status);

                            m_trace.TraceData(TraceEventType.Information, 0, errorConnectionSubject);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other failure, including a wrapped OpenInternal error from CheckConnection,
                // is traced and not rethrown, so nothing escapes the timer callback.
                m_trace.TraceData(TraceEventType.Error, 0, ex);
            }
        }
        #endregion Constructors
        public bool IsNew { get; set; }
        /// <summary>
        /// True only for a connection that is exactly Open, with no Executing or Fetching flag, and
        /// a mode other than None. Unlike CheckConnection(), it never reopens.
        /// </summary>
        public bool IsOpen => m_connection != null && m_connection.FullState == ConnectionState.Open && m_accessMode != AccessMode.None;

        /// <summary>
        /// Builds and opens the shared connection for the requested mode. Quick unlocked returns
        /// cover a connection still connecting, or already open (idle or executing) in the same
        /// mode, and a closed one in the same mode has its pool cleared and is dropped. Under
        /// m_openLock the state is checked again, then a new connection is built with fixed pool
        /// and timeout settings, opened unless the mode is None, and given the composite type
        /// mappings. Every failure is rethrown as HistoryDataBaseStorageException, the type the
        /// retry wrappers catch.
        /// </summary>
        public void OpenInternal(AccessMode accessMode)
        {

            try
            {
                // A connection still in Connecting is left alone in any mode. The caller then sees
                // a connection that is not yet Open, and CheckConnection returns false for it.
                if (m_connection != null && m_connection.FullState == ConnectionState.Connecting ) 
                {
                    return;
                }
                    
                // Already open for this mode, so there is nothing to do; an open connection in
                // another mode falls through and is replaced by a new one.
                if (m_connection != null && m_connection.FullState == ConnectionState.Open && m_accessMode == accessMode)
                    return;
          
                // Open with a command running also counts as usable, so a call from another thread
                // during a query does not build a second connection.
                if (m_connection != null && m_connection.FullState == (ConnectionState.Open | ConnectionState.Executing) && m_accessMode == accessMode)
                    return;
                
                // ClearPool drops the idle physical connections pooled under this connection's
                // string. The field is then nulled, so the locked section builds a new connection.
                if (m_connection != null && m_connection.FullState == ConnectionState.Closed && m_accessMode == accessMode)
                {
                    NpgsqlConnection.ClearPool(m_connection);
                    m_connection = null;
                }

                lock (m_openLock)
                {
                    // Another thread may have opened the connection while this one waited here.
                    if (CheckConnection(m_connection) && m_accessMode == accessMode)
                        return;
                    // The caller's string is the base, with pooling forced on (0 to 100
                    // connections), TCP keepalive every 300 s, a 300 s command timeout and a 30 s
                    // connect timeout. Any values the configured string sets for these are
                    // overridden.
                    var connectionStringBuilder = new NpgsqlConnectionStringBuilder(m_connectionString)
                    {
                        Pooling = true,
                        MinPoolSize = 0,
                        MaxPoolSize = 100,
                        KeepAlive = 300,
                        CommandTimeout = 300,
                        Timeout = 30
                    };
                    // The storage id and the current short time are appended to the application
                    // name. Npgsql keeps one pool per distinct connection string, so connections
                    // built in different minutes, or for different storages, land in different
                    // pools. The name also shows on the server which storage opened the session
                    // and when.
                    connectionStringBuilder.ApplicationName = $"{connectionStringBuilder.ApplicationName}{m_storageId.ToString()}{DateTime.Now.ToShortTimeString()}";

                    m_connection = new NpgsqlConnection(connectionStringBuilder.ConnectionString);
                    
                    m_accessMode = accessMode;
                    // Only Read, Write and ReadWrite actually open the connection. Any other mode,
                    // such as None, leaves a constructed but closed connection with that mode
                    // recorded, which CheckConnection and IsOpen then report as unusable.
                    if (accessMode == AccessMode.ReadWrite || accessMode == AccessMode.Write || accessMode == AccessMode.Read)
                    {
                        m_connection.Open();
                        var date = DateTime.Now;
                        string currentTime = date.ToString("dd.MM.yyyy HH:mm:ss.fff") + @" LocalTime:" + date.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss.fff");
                        string trace = $"Connection is OpenInternal {m_connection.Database} {m_accessMode.ToString()} " + currentTime;
                        m_trace.TraceInformation(trace);
                    }

                    // The composites are mapped per connection, and only once it is open. Without
                    // them, GetHistory rows could not be read back as ValInt, ValFloat and the
                    // rest, and the composite-array parameter in AppendRangeInternal could not be
                    // written. NpgsqlSnakeCaseNameTranslator maps the CLR member names to the
                    // snake_case field names of the PostgreSQL composites.
                    if (m_connection.FullState == ConnectionState.Open)
                    {
                        m_connection.TypeMapper.MapComposite<ValFloat>("valfloat", new NpgsqlSnakeCaseNameTranslator());
                        m_connection.TypeMapper.MapComposite<ValBigInt>("valbigint", new NpgsqlSnakeCaseNameTranslator());
                        m_connection.TypeMapper.MapComposite<ValInt>("valint", new NpgsqlSnakeCaseNameTranslator());
                        m_connection.TypeMapper.MapComposite<ValBoolean>("valboolean", new NpgsqlSnakeCaseNameTranslator());
                        m_connection.TypeMapper.MapComposite<ValDecimal>("valdecimal", new NpgsqlSnakeCaseNameTranslator());
                        m_connection.TypeMapper.MapComposite<ValString>("valstring", new NpgsqlSnakeCaseNameTranslator());
                        m_connection.TypeMapper.MapComposite<ValDateTime>("valdatetime", new NpgsqlSnakeCaseNameTranslator());
                    }
                }
                // Reached only when a new connection was built. The timer is created once, so
                // later reopens reuse it.
                InitCheckConnectionTimer();
            }
            catch (Exception e)
            {
                // Every error, including a plain NpgsqlException or SocketException from Open, is
                // wrapped into HistoryDataBaseStorageException. That is what lets ReadRaw,
                // AppendRange and the other wrappers retry a failed reconnect.
                throw new HistoryDataBaseStorageException("OpenInternalError", e);
            }
        }
        public void Open(AccessMode accessMode)
        {
        }

        /// <summary>
        /// Closes, disposes and forgets the shared connection, but only when it is exactly Open or
        /// Broken. A closed, connecting or executing connection is left as it is, with its mode
        /// untouched. After a real close, m_connection is null and m_accessMode is None, so the
        /// next CheckConnection reopens in ReadWrite mode.
        /// </summary>
        public void CloseInternal()
        {
            try
            {
                if (m_connection != null)
                {                    
                    if (m_connection.FullState == ConnectionState.Open || m_connection.FullState == ConnectionState.Broken)
                    {
                        m_connection.Close();
                        m_accessMode = AccessMode.None;
                        m_connection.Dispose();
                        m_connection = null;
                        var date = DateTime.Now;
                        string currentTime = date.ToString("dd.MM.yyyy HH:mm:ss.fff") + @" LocalTime:" + date.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss.fff");
                        string trace =  $"Connection is Close " + currentTime;
                        m_trace.TraceInformation(trace);
                    }
                }
              
            }
            catch (Exception e)
            {
                // Unlike in OpenInternal, the exception is traced as Critical and rethrown
                // unchanged rather than wrapped in HistoryDataBaseStorageException.
                m_trace.TraceData(TraceEventType.Critical, 0, e);
                throw;
            }
        }

        public void Close()
        {
        }
        
        /// <summary>
        /// Looks up idtag in public.tags by tag name on the given connection. It returns -1 when
        /// the connection is neither Open nor Open with Executing, or when the name matches no row
        /// or more than one; errors are traced Critical and rethrown. ClearPoints,
        /// GetTrendPointsCountInternal and ChangeTrendCapacity act only on a positive id, while
        /// DeleteTag and UpdateTagDataTypeWithDeleteHistory pass the value on as it is.
        /// </summary>
        private long GetTagBaseId(string tagId, NpgsqlConnection connection)
        {
            Constraints.CheckNotNullOrEmpty(tagId, nameof(tagId));
            long tagIndex = -1;
            try
            {
                if (CheckConnection(connection))
                {
                    List<long> result = new List<long>();
                    var selecTagId =
                        $@"SELECT idtag FROM public.tags WHERE name = @p";
                    using (NpgsqlCommand getCommand = new NpgsqlCommand(selecTagId, connection))
                    {
                        getCommand.Parameters.AddWithValue("p", tagId);
                        using (var data = getCommand.ExecuteReader())
                        {
                            while (data.Read())
                            {
                                result.Add(data.GetInt64(0));
                            }
                        }
                    }
                    // All rows are collected and only a count of one is accepted, so a name stored
                    // twice yields -1. For example, two rows with ids 5 and 9 give -1 rather than
                    // either id.
                    if (result.Count == 1)
                    {
                        tagIndex = result[0];
                    }
                    
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Critical, 0, e);
                throw;
            }
            return tagIndex;
        }

        /// <summary>
        /// Uses the shared connection as it is, without CheckConnection, so a null, closed or
        /// broken connection simply gives -1.
        /// </summary>
        private long GetTagBaseId(string tagId)
        {
            Constraints.CheckNotNullOrEmpty(tagId, nameof(tagId));
            
            var postgreSqlConnection = GetConnection();
            if (postgreSqlConnection != null && postgreSqlConnection.FullState == ConnectionState.Open)
            {
                return GetTagBaseId(tagId, postgreSqlConnection);
            }
            return -1;
        }

        /// <summary>
        /// Turns caller points into composite values for one tag type. The formatter splits each
        /// item into value, quality and timestamp, and GetBaseFormatValue wraps them. The list
        /// keeps one entry per point, in order; an id outside 1–10, such as -1 from a failed
        /// lookup, makes each entry null, so the count still equals points.Count.
        /// </summary>
        private List<object> ConvertTrendValueToBaseValue<T>(IList<T> points, IDataBaseTrendValueFormatter<T> formatter, long idTagType)
        {
            Constraints.CheckNotNull(points, nameof(points));
            
            List<object> result = new List<object>();
        
            foreach (var item in points)
            {
                object value;
                int quality;
                DateTime timestamp;
                formatter.Convert(item, out value, out quality, out timestamp);
                object convertedValue = GetBaseFormatValue(value, quality, timestamp, idTagType);
                result.Add(convertedValue);
            }
            
            return result;
        }

        /// <summary>
        /// Builds the composite for a type id. Ids 1–3 and 5 go through Convert, which accepts any
        /// IConvertible and throws OverflowException for values out of range: a boxed short 7 for
        /// id 2 gives ValInt 7, and a boxed float 1.5f for id 5 gives ValFloat 1.5. The other ids
        /// unbox directly, so the boxed value must be exactly long, double, bool, decimal, DateTime
        /// or string; a boxed int for id 4 throws InvalidCastException.
        /// </summary>
        private object GetBaseFormatValue(object value, int quality, DateTime timestamp, long idTagType)
        {
            switch (idTagType)
            {
            // Нумерация константы типов во временной таблице
                case 1: // tbyte - int16
                    int byteValue = Convert.ToInt32(value);
                    return new ValInt(byteValue, timestamp, quality);
                case 2:// tint16 - int
                    int int16Value = Convert.ToInt32(value);
                    return new ValInt(int16Value, timestamp, quality);
                case 3:// tint32 - int
                    int int32Value = Convert.ToInt32(value);
                    return new ValInt(int32Value, timestamp, quality);
                case 4: // tint64- bigint
                    return new ValBigInt((long)value, timestamp, quality);
                case 5: // tfloat - real
                    double floatValue = Convert.ToDouble(value);
                    return new ValFloat(floatValue, timestamp, quality);
                case 6:// tdouble - real
                    return new ValFloat((double)value, timestamp, quality);
                case 7:// tbool - bool
                    return new ValBoolean((bool)value, timestamp, quality);
                case 8:// tdecimal - numeric
                    return new ValDecimal((decimal)value, timestamp, quality);
                case 9:// tdatetime - timestamp
                    return new ValDateTime((DateTime)value, timestamp, quality);
                case 10:// tstring - string
                    return new ValString((string)value, timestamp, quality);
            }
            
            // Ids outside 1–10 give null, which the caller still adds to its list.
            return null;
        }

        /// <summary>
        /// Maps an attribute type code to the numeric type id that CreateTag stores in
        /// public.tags.iddatatype. The numbering 1–10 is the same one every type switch in this
        /// class decodes. Codes not listed give -1, which CreateTag writes as it is.
        /// </summary>
        private long GetTagDataType(AttributeValue.TypeCode tagAttributeType)
        {
            switch (tagAttributeType)
            {
                case AttributeValue.TypeCode.Byte:
                    return 1;
                case AttributeValue.TypeCode.Int16:
                    return 2;
                case AttributeValue.TypeCode.Int32:
                    return 3;
                case AttributeValue.TypeCode.Int64:
                    return 4;
                case AttributeValue.TypeCode.Single:
                    return 5;
                case AttributeValue.TypeCode.Double:
                    return 6;
                case AttributeValue.TypeCode.Boolean:
                    return 7;
                case AttributeValue.TypeCode.Decimal:
                    return 8;
                case AttributeValue.TypeCode.DateTime:
                    return 9;
                case AttributeValue.TypeCode.String:
                    return 10;
            }
            return -1;
        }
        
        /// <summary>
        /// Returns the suffix of the public.historyvalues table that holds a tag's history. All
        /// integer, floating and boolean ids share the float table, while decimal, datetime and
        /// string each have their own. For example, id 7 gives "float" and so
        /// public.historyvaluesfloat; an unknown id gives an empty suffix.
        /// </summary>
        private string ConvertBaseTypeToTypeName(long idTagType)
        {
            switch (idTagType)
            {
                // Нумерация константы типов во временной таблице
                case 1: // tbyte - int16
                    return "float";
                case 2:// tint16 - int
                    return "float";
                case 3:// tint32 - int
                    return "float";
                case 4: // tint64- bigint
                    return "float";
                case 5: // tfloat - real
                    return "float";
                case 6:// tdouble - real
                    return "float";
                case 7:// tbool - bool
                    return "float";
                case 8:// tdecimal - numeric
                    return "decimal";
                case 9:// tdatetime - timestamp
                    return "datetime";
                case 10:// tstring - string
                    return "string";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Makes the same suffix choice as ConvertBaseTypeToTypeName, but is keyed by the caller's
        /// attribute type code instead of the stored type id. GetTrendPointsCountInternal uses it,
        /// so the counted table follows the type the caller passes, not what public.tags stores.
        /// </summary>
        private string GetTagType(AttributeValue.TypeCode type )
        {
            switch (type)
            {
                // Нумерация константы типов во временной таблице
                case AttributeValue.TypeCode.Byte: // tbyte - int16
                    return "float";
                case AttributeValue.TypeCode.Int16:// tint16 - int
                    return "float";
                case AttributeValue.TypeCode.Int32:// tint32 - int
                    return "float";
                case AttributeValue.TypeCode.Int64: // tint64- bigint
                    return "float";
                case AttributeValue.TypeCode.Single: // tfloat - real
                    return "float";
                case AttributeValue.TypeCode.Double:// tdouble - real
                    return "float";
                case AttributeValue.TypeCode.Boolean:// tbool - bool
                    return "float";
                case AttributeValue.TypeCode.Decimal:// tdecimal - numeric
                    return "decimal";
                case AttributeValue.TypeCode.DateTime:// tdatetime - timestamp
                    return "datetime";
                case AttributeValue.TypeCode.String:// tstring - string
                    return "string";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Gives the name of the composite type used in the column definition list of GetHistory
        /// reads. Ids 1–3 share valint and 5–6 share valfloat, matching the wrappers
        /// GetBaseFormatValue builds, and an unknown id gives an empty name.
        /// </summary>
        private string GetSQLType(long typeId)
        {
            Constraints.CheckNotNull(typeId, nameof(typeId));

            switch (typeId)
            {
                // Нумерация константы типов во временной таблице
                case 1: // tbyte - int16
                    return "valint";
                case 2:// tint16 - int
                    return "valint";
                case 3:// tint32 - int
                    return "valint";
                case 4: // tint64- bigint
                    return "valbigint";
                case 5: // tfloat - real
                    return "valfloat";
                case 6:// tdouble - real
                    return "valfloat";
                case 7:// tbool - bool
                    return "valboolean";
                case 8:// tdecimal - numeric
                    return "valdecimal";
                case 9:// tdatetime - timestamp
                    return "valdatetime";
                case 10:// tstring - string
                    return "valstring";
            }
            
            return string.Empty;
        }
        /// <summary>
        /// Reads one Int64 for a tag name, using the query text from
        /// PostgreSQLTrendStorageQueres.SelectIdTags with parameter p, on the shared connection
        /// after CheckConnection. AppendRangeInternal uses the result as the tag's type id, both
        /// for conversion and for choosing the array type. It returns -1 unless the query yields
        /// exactly one row, and errors are traced and rethrown unchanged.
        /// </summary>
        private long GetTagTypeId(string tagId)
        {
            try
            {
                Constraints.CheckNotNullOrEmpty(tagId, nameof(tagId));
                
                long tagIndex = -1;
                if(CheckConnection())
                {
                    List<long> result = new List<long>();
                    string selecTagId = PostgreSQLTrendStorageQueres.SelectIdTags;
                    var postgreSqlConnection = GetConnection();
                    if(postgreSqlConnection != null && postgreSqlConnection.FullState == ConnectionState.Open) 
                    {
                        using (NpgsqlCommand getCommand = new NpgsqlCommand(selecTagId, postgreSqlConnection))
                        {
                            getCommand.Parameters.AddWithValue("p", tagId);
                            using (var data = getCommand.ExecuteReader())
                            {
                                while (data.Read())
                                {
                                    result.Add(data.GetInt64(0));
                                }
                            }
                        }
                        if (result.Count == 1)
                        {
                            tagIndex = result[0];
                        }
                    }
                }
                return tagIndex;
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Error, 0, e);
                throw;
            }
        }
       
        /// <summary>
        /// Array type name given as DataTypeName for the write's p2 parameter; for example, id 2
        /// gives valint[]. It tells Npgsql to send the object[] of composites as a PostgreSQL array
        /// of that composite. Unknown ids give an empty name.
        /// </summary>
        private string ConvertBaseTypeToDataTypeNameForWrite(long idTagType)
        {
            switch (idTagType)
            {
                // Нумерация константы типов во временной таблице
                case 1: // tbyte - int16
                    return "valint[]";
                case 2:// tint16 - int
                    return "valint[]";
                case 3:// tint32 - int
                    return "valint[]";
                case 4: // tint64- bigint
                    return "valbigint[]";
                case 5: // tfloat - real
                    return "valfloat[]";
                case 6:// tdouble - real
                    return "valfloat[]";
                case 7:// tbool - bool
                    return "valboolean[]";
                case 8:// tdecimal - numeric
                    return "valdecimal[]";
                case 9:// tdatetime - timestamp
                    return "valdatetime[]";
                case 10:// tstring - string
                    return "valstring[]";
                default:
                    return string.Empty;
            }
        }
        
        /// <summary>
        /// Uses the same 1–10 numbering as GetTagDataType. CheckTags and UpdateTagsDataTypes use it
        /// to compare or set the type id a tag should have.
        /// </summary>
        private long ConvertAttributeValueTypeCodeToTypeId(AttributeValue.TypeCode type)
        {
            switch (type)
            {
                // Нумерация константы типов во временной таблице
                case AttributeValue.TypeCode.Byte: // tbyte - int16
                    return 1;
                case AttributeValue.TypeCode.Int16:// tint16 - int
                    return 2;
                case AttributeValue.TypeCode.Int32:// tint32 - int
                    return 3;
                case AttributeValue.TypeCode.Int64: // tint64- bigint
                    return 4;
                case AttributeValue.TypeCode.Single: // tfloat - real
                    return 5;
                case AttributeValue.TypeCode.Double:// tdouble - real
                    return 6;
                case AttributeValue.TypeCode.Boolean:// tbool - bool
                    return 7;
                case AttributeValue.TypeCode.Decimal:// tdecimal - numeric
                    return 8;
                case AttributeValue.TypeCode.DateTime:// tdatetime - timestamp
                    return 9;
                case AttributeValue.TypeCode.String:// tstring - string
                    return 10;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// A connection counts as usable when its full state is Open alone or Open with Executing.
        /// Null and every other combination, such as Broken, Connecting, or Open with Fetching
        /// while a reader is being read, return false. It never reopens anything.
        /// </summary>
        private bool CheckConnection(NpgsqlConnection connection)
        {
            if ((connection != null && connection.FullState == ConnectionState.Open) || (connection != null && connection.FullState == (ConnectionState.Open | ConnectionState.Executing)))
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Makes the shared connection usable if it can and reports the result. A Broken connection
        /// is closed, disposed and replaced under m_openLock, and a null one is opened directly;
        /// both paths use ReadWrite. OpenInternal errors escape as HistoryDataBaseStorageException,
        /// so callers inside a retry wrapper get another attempt. A connection that is Closed but
        /// not null is not reopened here and yields false.
        /// </summary>
        private bool CheckConnection()
        {
            if ((m_connection != null && m_connection.FullState == ConnectionState.Broken))
            {
                // Rechecked under the lock: another thread may have replaced it already.
                lock (m_openLock)
                {
                    if (m_connection != null && m_connection.FullState == ConnectionState.Broken)
                    {
                        m_connection.Close();
                        m_accessMode = AccessMode.None;
                        m_connection.Dispose();
                        m_connection = null;
                        // OpenInternal takes m_openLock again. C# locks are reentrant, so this
                        // nested acquisition on the same thread does not block.
                        OpenInternal(AccessMode.ReadWrite);
                    }
                }
            }                
            
            // This path runs without the lock. OpenInternal serialises the build itself and
            // rechecks under its lock, so two threads arriving here together still end with one
            // connection.
            if (m_connection == null)
            {
                OpenInternal(AccessMode.ReadWrite);
            }
            
            return CheckConnection(m_connection);
        }

        /// <summary>
        /// Reads the externalname column for a tag name; in this class it serves only as the pen
        /// name of the verbose dumps. It returns an empty string when the connection check fails or
        /// the name does not match exactly one row, and it traces and rethrows errors.
        /// </summary>
        private string GetTagExternalName(string tagId)
        {
            Constraints.CheckNotNullOrEmpty(tagId, nameof(tagId));

            var penName = string.Empty;
            try
            {
                if (CheckConnection())
                {
                    List<string> result = new List<string>();
                    string selecTagId =
                        $@"SELECT externalname FROM public.tags WHERE name = @p";
                    var postgreSqlConnection = GetConnection();
                    if (postgreSqlConnection != null && postgreSqlConnection.FullState == ConnectionState.Open)
                    {
                        using (NpgsqlCommand getCommand = new NpgsqlCommand(selecTagId, postgreSqlConnection))
                        {
                            getCommand.Parameters.AddWithValue("p", tagId);
                            using (var data = getCommand.ExecuteReader())
                            {
                                while (data.Read())
                                {
                                    result.Add(data.GetString(0));
                                }
                            }
                        }
                        if (result.Count == 1)
                        {
                            penName = result[0];
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Critical, 0, e);
                throw;
            }
            return penName;
        }

        /// <summary>
        /// Writes read results to the verbose trace as XML, in chunks of at most
        /// MaxDumpLogValuesCount points. It first queries the tag's external name and writes
        /// nothing when that is empty, so each non-empty read costs one extra query whatever the
        /// trace level. Errors are traced and rethrown, so a dump failure fails the whole ReadRaw
        /// call.
        /// </summary>
        private void DumpReadData<T>(string tagId, List<T> readResults)
        {
            try
            {
                if (readResults != null && readResults.Count > 0)
                {
                    var externalName = GetTagExternalName(tagId);
                    if (!string.IsNullOrEmpty(externalName))
                    {
                        var iReadResultsCount = readResults.Count;
                        // The chunk count is the ceiling of count / 512. DivRem gives the quotient
                        // and remainder, and a non-zero remainder adds one more chunk: 1024 points
                        // give 2 chunks and 1025 give 3.
                        if (iReadResultsCount > MaxDumpLogValuesCount)
                        {
                            int remainder;
                            var iResult = Math.DivRem(iReadResultsCount, MaxDumpLogValuesCount, out remainder);
                            int iCount = 0;
                            if (remainder != 0)
                            {
                                iCount = iResult + 1;
                            }
                            else
                            {
                                iCount = iResult;
                            }
                            
                            var list = new List<T>(readResults);
                            for (int i = 0; i < iCount; i++)
                            {
                                var sublist  = new List<T>();
                                if (i == iCount - 1)
                                {
                                    var count = remainder - 1;
                                    if (count > 1)
                                    {
                                        sublist = list.GetRange(i * MaxDumpLogValuesCount + 1, count);
                                    }
                                }
                                else
                                {
                                    sublist = list.GetRange(i * MaxDumpLogValuesCount + 1, MaxDumpLogValuesCount);
                                }
                                DumpReadDataInternal(sublist, externalName);
                            }
                        }
                        else
                        {
                            DumpReadDataInternal(readResults, externalName);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Error, 0, e);
                throw;
            }
        }
        /// <summary>
        /// Renders one chunk as an indented XML document and traces the text at Verbose level. A
        /// Pen element carries the name, the fixed operation ReadRaw and the count, with one Point
        /// per item holding its ToString. Empty lists produce no output, and an empty pen name
        /// fails the constraint check.
        /// </summary>
        private void DumpReadDataInternal<T>(List<T> pointsData, string penName)
        {
            Constraints.CheckNotNullOrEmpty(penName, nameof(penName));
            Constraints.CheckNotNull(pointsData, nameof(pointsData));

            if (pointsData.Count > 0)
            {
                using (StringWriter stringWriter = new StringWriter())
                {
                    using (XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter))
                    {
                        xmlWriter.Formatting = Formatting.Indented;
                        xmlWriter.WriteStartDocument();
                        xmlWriter.WriteStartElement("Pen");
                        xmlWriter.WriteAttributeString("PenName", penName.ToString(System.Globalization.CultureInfo.CurrentCulture));
                        xmlWriter.WriteAttributeString("PenOperation", "ReadRaw");
                        xmlWriter.WriteAttributeString("Count", pointsData.Count.ToString(System.Globalization.CultureInfo.CurrentCulture));
                        foreach (var pointData in pointsData)
                        {
                            xmlWriter.WriteStartElement("Point");
                            xmlWriter.WriteAttributeString("TrendValue:", pointData.ToString());
                            xmlWriter.WriteEndElement();
                        }
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteEndDocument();
                        xmlWriter.Flush();

                        stringWriter.Flush();
                        m_trace.TraceData(TraceEventType.Verbose, 0, stringWriter.ToString());
                    }
                }
            }
        }
        
        /// <summary>
        /// Counterpart of DumpReadData for values about to be written, with the same chunking into
        /// dumps of at most MaxDumpLogValuesCount points, each tagged with penOperation. Unlike the
        /// read dump, it does not skip an empty external name, and it catches without rethrowing.
        /// Any dump failure, such as the empty-name check in DumpDataInternal, is therefore only
        /// traced, and the write goes on.
        /// </summary>
        private void DumpToDataBaseData(List<object> points, string tagId, string penOperation)
        {
            Constraints.CheckNotNullOrEmpty(tagId, "tanId");
            Constraints.CheckNotNullOrEmpty(penOperation, nameof(penOperation));
            Constraints.CheckNotNull(points, nameof(points));

            try
            {
                if (points != null && points.Count > 0)
                {
                    var externalName = GetTagExternalName(tagId);

                    var iPointsCount = points.Count;
                    if (iPointsCount > MaxDumpLogValuesCount)
                    {
                        int remainder;
                        var iResult = Math.DivRem(iPointsCount, MaxDumpLogValuesCount, out remainder);
                        int iCount = 0;
                        if (remainder != 0)
                        {
                            iCount = iResult + 1;
                        }
                        else
                        {
                            iCount = iResult;
                        }
                        var list = new List<object>(points);
                        for (int i = 0; i < iCount; i++)
                        {
                            List<object> sublist = null;
                            if (i == iCount - 1)
                            {
                                sublist = list.GetRange(i * MaxDumpLogValuesCount + 1, remainder - 1);
                            }
                            else
                            {
                                sublist = list.GetRange(i * MaxDumpLogValuesCount + 1, MaxDumpLogValuesCount);
                            }
                            DumpDataInternal(sublist, externalName, penOperation);
                        }
                    }
                    else
                    {
                        DumpDataInternal(points, externalName, penOperation);
                    }
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Error, 0, e);
            }
        }
        /// <summary>
        /// Same XML layout as DumpReadDataInternal, except that each point is cast to
        /// IPostgreSQLValue and written through that interface as separate TimeStamp, Value and
        /// Quality attributes. An item of another type throws InvalidCastException, which
        /// DumpToDataBaseData traces.
        /// </summary>
        private void DumpDataInternal(List<object> pointsData, string penName, string penOperation)
        {
            Constraints.CheckNotNullOrEmpty(penName, nameof(penName));
            Constraints.CheckNotNull(pointsData, nameof(pointsData));

            using (StringWriter stringWriter = new StringWriter())
            {
                using (XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter))
                {
                    xmlWriter.Formatting = Formatting.Indented;
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement("Pen");
                    xmlWriter.WriteAttributeString("PenName", penName.ToString(System.Globalization.CultureInfo.CurrentCulture));
                    xmlWriter.WriteAttributeString("PenOperation", penOperation.ToString(System.Globalization.CultureInfo.CurrentCulture));
                    xmlWriter.WriteAttributeString("Count", pointsData.Count.ToString(System.Globalization.CultureInfo.CurrentCulture));
                    if (pointsData.Count > 0)
                    {
                        foreach (var tmp in pointsData)
                        {
                            IPostgreSQLValue pointData = (IPostgreSQLValue)tmp;
                            xmlWriter.WriteStartElement("Point");
                            xmlWriter.WriteAttributeString("TimeStamp", pointData.ToStringTimeStamp());
                            xmlWriter.WriteAttributeString("Value", pointData.ToStringValue());
                            xmlWriter.WriteAttributeString("Quality", pointData.ToStringQuality());
                            xmlWriter.WriteEndElement();
                        }
                    }
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                    xmlWriter.Flush();

                    stringWriter.Flush();
                    m_trace.TraceData(TraceEventType.Verbose, 0, stringWriter.ToString());
                }
            }
        }
        
        
        /// <summary>
        /// Inverse of GetBaseFormatValue on the read side. The reader value is cast to the
        /// composite type mapped for this type id, and its value, quality and timestamp go to the
        /// formatter, which builds the caller's point type. A value of another composite type
        /// throws InvalidCastException, and an id outside 1–10 returns default(T), which
        /// ReadRawInternal still adds to its result.
        /// </summary>
        private T GetTrendValueFromBaseValue<T>(object baseTrendValue, long typeId, IDataBaseTrendValueFormatter<T> formatter)
        {
            switch (typeId)
            {
                // Дублирование для сокращения количества таблиц НЕ УДАЛЯТЬ!!!!
                case 1: // tbyte - int16
                    var byteValue = (ValInt)baseTrendValue;
                    T byteResult;
                    formatter.ConvertToValue(byteValue.Value, byteValue.Quality, byteValue.Timestamp, out byteResult);
                    return byteResult;
                case 2:// tint16 - int
                    var int16Value = (ValInt)baseTrendValue;
                    T int16Result;
                    formatter.ConvertToValue(int16Value.Value, int16Value.Quality, int16Value.Timestamp, out int16Result);
                    return int16Result;
                case 3:// tint32 - int
                    var int32Value = (ValInt)baseTrendValue;
                    T int32Result;
                    formatter.ConvertToValue(int32Value.Value, int32Value.Quality, int32Value.Timestamp, out int32Result);
                    return int32Result;
                case 4: // tint64- bigint
                    var int64Value = (ValBigInt)baseTrendValue;
                    T int64Result;
                    formatter.ConvertToValue(int64Value.Value, int64Value.Quality, int64Value.Timestamp, out int64Result);
                    return int64Result;
                case 5: // tfloat - real
                    var floatValue = (ValFloat)baseTrendValue;
                    T floatResult;
                    formatter.ConvertToValue(floatValue.Value, floatValue.Quality, floatValue.Timestamp, out floatResult);
                    return floatResult;
                case 6:// tdouble - real
                    var doubleValue = (ValFloat)baseTrendValue;
                    T doubleResult;
                    formatter.ConvertToValue(doubleValue.Value, doubleValue.Quality, doubleValue.Timestamp, out doubleResult);
                    return doubleResult;
                case 7:// tbool - bool
                    var boolValue = (ValBoolean)baseTrendValue;
                    T boolResult;
                    formatter.ConvertToValue(boolValue.Value, boolValue.Quality, boolValue.Timestamp, out boolResult);
                    return boolResult;
                case 8:// tdecimal - numeric
                    var decimalValue = (ValDecimal)baseTrendValue;
                    T decimalResult;
                    formatter.ConvertToValue(decimalValue.Value, decimalValue.Quality, decimalValue.Timestamp, out decimalResult);
                    return decimalResult;
                case 9:// tdatetime - timestamp
                    var dateTimeValue = (ValDateTime)baseTrendValue;
                    T dateTimeResult;
                    formatter.ConvertToValue(dateTimeValue.Value, dateTimeValue.Quality, dateTimeValue.Timestamp, out dateTimeResult);
                    return dateTimeResult;
                case 10:// tstring - string
                    var stringValue = (ValString)baseTrendValue;
                    T stringResult;
                    formatter.ConvertToValue(stringValue.Value, stringValue.Quality, stringValue.Timestamp, out stringResult);
                    return stringResult;
            }
            return default(T);
        }
        
        /// <summary>
        /// Retrying front of ReadRawInternal. Only a HistoryDataBaseStorageException, from a failed
        /// reopen or from the query block, leads to a one-second sleep and another pass; any other
        /// exception is traced and rethrown. If every permitted pass fails, an empty list is
        /// returned instead of an error.
        /// </summary>
        public IList<T> ReadRaw<T>(string id, DateTime startTime, DateTime endTime, int count, bool includeBounds,
            IDataBaseTrendValueFormatter<T> formatter)
        {
            try
            {
                int operationAttempts = 0;
                for (int i = 0; i < MaxOperationAttempts; i++)
                {
                    operationAttempts++;
                    if(operationAttempts < MaxOperationAttempts)
                    {
                        try
                        {
                            var result = ReadRawInternal(id, startTime, endTime, count, includeBounds, formatter);
                            return result;
                        }
                        catch (HistoryDataBaseStorageException)
                        {
                            Thread.Sleep(AttemptTimeout);
                            continue;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Error, 0, e);
                throw;
            }
            return new List<T>();
        }

        /// <summary>
        /// Returns false, so each timing block guarded by it is skipped and TraceStopWatchMessage
        /// is not reached through them, although the stopwatches still run.
        /// </summary>
        private bool CheckTraceStopWatch()
        {
            return false;
        }
        /// <summary>
        /// Writes one timing line at Critical level: the time text, the function name and the
        /// elapsed milliseconds, separated by three spaces.
        /// </summary>
        private void TraceStopWatchMessage(string toLongTimeString, string functioName, long sWatchElapsedMilliseconds)
        {
            m_trace.TraceData(TraceEventType.Critical, 0, toLongTimeString + "   " + functioName + "   " + sWatchElapsedMilliseconds);
        }
        /// <summary>
        /// Retrying front of AppendRangeInternal, with the same rules as ReadRaw. A null or empty
        /// point list returns false at once without touching the database, and a write that keeps
        /// failing with HistoryDataBaseStorageException ends in false rather than an exception.
        /// </summary>
        public bool AppendRange<T>(string id, IList<T> points, IDataBaseTrendValueFormatter<T> formatter)
        {
            if (points == null || points.Count == 0) return false; // нечего добавлять
            try
            {
                int operationAttempts = 0;
                for (int i = 0; i < MaxOperationAttempts; i++)
                {
                    operationAttempts++;
                    if(operationAttempts < MaxOperationAttempts)
                    {
                        try
                        {
                            Stopwatch sWatch = new Stopwatch();
                            sWatch.Start();
                            var result = AppendRangeInternal(id, points, formatter);
                            sWatch.Stop();

                            if (CheckTraceStopWatch())
                            {
                                string time = "dd.MM.yyyy HH:mm:ss.fff";
                                TraceStopWatchMessage(DateTime.Now.ToString(time), "AppendRangeInternal " + id, sWatch.ElapsedMilliseconds);
                            }
                            return result;

                        }
                        catch (HistoryDataBaseStorageException)
                        {
                            Thread.Sleep(AttemptTimeout);
                            continue;
                        }
                    }
                    
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Error, 0, e);
                throw;
            }
            return false;
        }
        
        /// <summary>
        /// Writes all points of one tag in a single command inside a transaction. The type id read
        /// for the tag decides both the composite built per point and the array type of parameter
        /// p2, and the points are dumped to the verbose trace before the write. It returns true
        /// after commit, and false when the connection cannot be made usable, the mode does not
        /// allow writing, or no converted values exist. Database errors are traced, wrapped in
        /// HistoryDataBaseStorageException so the caller retries, traced again by the outer catch
        /// and rethrown.
        /// </summary>
        private bool AppendRangeInternal<T>(string id, IList<T> points, IDataBaseTrendValueFormatter<T> formatter)
        {
            try
            {
                if(CheckConnection())
                {
                    if (m_accessMode == AccessMode.Write || m_accessMode == AccessMode.ReadWrite)
                    {
                        long idTagType = GetTagTypeId(id);
                        var converterPoinst = ConvertTrendValueToBaseValue(points, formatter, idTagType);
                        
                        // The converted list has one entry per point, nulls included, so with
                        // non-empty input this test passes whenever the conversion itself did not
                        // throw.
                        if (converterPoinst != null && converterPoinst.Count > 0)
                        {
                            DumpToDataBaseData(converterPoinst, id, "AppendData");
                            string typeName = ConvertBaseTypeToDataTypeNameForWrite(idTagType);
                            try
                            {
                                var postgreSqlConnection = GetConnection();
                                if(postgreSqlConnection != null && postgreSqlConnection.FullState == ConnectionState.Open)
                                {
                                    // The command runs inside a transaction begun on the shared
                                    // connection. Commit follows ExecuteNonQuery directly, so on
                                    // an exception nothing is committed.
                                    var postgreSQLTransaction = postgreSqlConnection.BeginTransaction();
                                    using (NpgsqlCommand command = new NpgsqlCommand(PostgreSQLTrendStorageQueres.WriteDataArray,
                                        postgreSqlConnection))
                                    {
                                        command.Parameters.AddWithValue("p1", id);
                                        // p2 carries every point as one object[] whose
                                        // DataTypeName is the composite array type, for example
                                        // valfloat[] for type id 6. The whole batch therefore
                                        // reaches WriteDataArray as a single array value.
                                        var parameter = new NpgsqlParameter
                                        {
                                            ParameterName = "p2",
                                            Direction = ParameterDirection.Input,
                                            Value = converterPoinst.ToArray(),
                                            DataTypeName = typeName
                                        };
                                        
                                        command.Parameters.Add(parameter);
                                        command.ExecuteNonQuery();
                                        postgreSQLTransaction.Commit();

                                        return true;
                                    }
                                }
                                
                            }
                            catch (Exception e)
                            {
                                HistoryDataBaseStorageException hre  = new HistoryDataBaseStorageException("AppendRangeInternalError", e);
                                m_trace.TraceData(TraceEventType.Error, 0, hre);
                                throw hre;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Critical, 0, e);
                throw;
            }
            
            return false;
            
        }

        public void InsertRange<T>(string id, IList<T> points)
        {
            try
            {
                if(CheckConnection())
                {
                    if (m_accessMode == AccessMode.Write || m_accessMode == AccessMode.ReadWrite)
                    {
                        throw new NotImplementedException();
                    }
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Critical, 0, e);
                throw;
            }
        }

        public void ReplaceRange<T>(string id, IList<T> points)
        {
            try
            {
                if(CheckConnection())
                {
                    if (m_accessMode == AccessMode.Write || m_accessMode == AccessMode.ReadWrite)
                    {
                        throw new NotImplementedException();
                    }
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Critical, 0, e);
                throw;
            }
        }

        public void InsertReplaceRange<T>(string id, IList<T> points)
        {
            try
            {
                if(CheckConnection())
                {
                    if (m_accessMode == AccessMode.Write || m_accessMode == AccessMode.ReadWrite)
                    {
                        throw new NotImplementedException();
                    }
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Critical, 0, e);
                throw;
            }
        }

        /// <summary>
        /// Deletes a tag's points in a time range through the database function public.deletedata,
        /// passing the tag name, start, end, 0 and true, in its own transaction on the shared
        /// connection. The scalar it returns is unboxed as int, and only a positive count is
        /// traced. There is no retry wrapper; every error is traced Critical and rethrown.
        /// </summary>
        public void RemoveRange(string id, DateTime startTime, DateTime endTime)
        {
            try
            {
                if (CheckConnection())
                {
                    if (m_accessMode == AccessMode.Write || m_accessMode == AccessMode.ReadWrite)
                    {
                        int count = 0;
                        var postgreSqlConnection = GetConnection();
                        if (postgreSqlConnection != null && postgreSqlConnection.FullState == ConnectionState.Open)
                        {
                            var postgreSQLTransaction = postgreSqlConnection.BeginTransaction();
                            using (NpgsqlCommand command = new NpgsqlCommand("SELECT public.deletedata(@p1, @p2, @p3, @p4, @p5)",postgreSqlConnection))
                            {
                                command.Parameters.AddWithValue("p1", id);
                                command.Parameters.AddWithValue("p2", startTime);
                                command.Parameters.AddWithValue("p3", endTime);
                                command.Parameters.AddWithValue("p4", 0);
                                command.Parameters.AddWithValue("p5", true);
                                var deleteCount = command.ExecuteScalar();
                                if (deleteCount != null)
                                {
                                    // (int) is an unboxing cast, so this line works only when
                                    // Npgsql returns the scalar as a boxed Int32.
                                    count = (int) deleteCount;
                                }
                            }
                            postgreSQLTransaction.Commit();
                            if (count > 0)
                            {
                                m_trace.TraceInformation($"RemoveRange Id {id} ponts {count}");
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Critical, 0, e);
                throw;
            }
        }

        /// <summary>
        /// Removes all stored data of a tag without deleting the tag itself: first the current
        /// value row, then its rows in the history table chosen by the stored type. Both deletes
        /// run as separate commands on the shared connection with no transaction, so a failure
        /// between them leaves the current value already gone. Nothing happens when the tag id is
        /// not positive or the mode cannot write.
        /// </summary>
        public void ClearPoints(string id)
        {
            try
            {
                var sWatch = new Stopwatch();
                sWatch.Start();
                if (CheckConnection())
                {
                    if (m_accessMode == AccessMode.Write || m_accessMode == AccessMode.ReadWrite)
                    {
                        long idTag = GetTagBaseId(id);
                        if (idTag > 0)
                        {
                            DeleteDataFromCurrentValue(idTag);
                            string typeName = GetTagTypeIdName(id);
                            DeleteDataFromHistoryValues(idTag, typeName);
                        }
                    }
                }

                sWatch.Stop();
                // The timing goes to the global System.Diagnostics.Trace listeners, not to
                // m_trace.
                Trace.WriteLine("ClearPoints id:" + id + "  " + sWatch.ElapsedMilliseconds);
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Critical, 0, e);
                throw;
            }
        }

        /// <summary>
        /// Retrying front of GetTrendPointsCountInternal, with the same rules as ReadRaw. After the
        /// permitted passes fail it returns 0, which callers cannot tell apart from an empty trend.
        /// </summary>
        public long GetTrendPointsCount(string id, AttributeValue.TypeCode type)
        {
            try
            {
                int operationAttempts = 0;
                for (int i = 0; i < MaxOperationAttempts; i++)
                {
                    operationAttempts++;
                    if(operationAttempts < MaxOperationAttempts)
                    {
                        try
                        {
                            Stopwatch sWatch = new Stopwatch();
                            sWatch.Start();
                            var result = GetTrendPointsCountInternal(id, type);
                            sWatch.Stop();

                            if (CheckTraceStopWatch())
                            {
                                string time = "dd.MM.yyyy HH:mm:ss.fff";
                                TraceStopWatchMessage(DateTime.Now.ToString(time), "GetTrendPointsCount " + id, sWatch.ElapsedMilliseconds);
                            }

                            return result;

                        }
                        catch (HistoryDataBaseStorageException)
                        {
                            Thread.Sleep(AttemptTimeout);
                            continue;
                        }
                    }
                    
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Error, 0, e);
                throw;
            }
            return 0;
        }
        
        /// <summary>
        /// Counts a tag's rows by substituting the tag id and the table suffix from the caller's
        /// type into the GetTagPointsCount template with string.Format, then returning the scalar.
        /// The id is a long looked up from public.tags and the suffix comes from a fixed set, so
        /// only those values reach the SQL text. It gives 0 when the tag is unknown, the mode
        /// cannot read or the scalar is null, and errors are wrapped in
        /// HistoryDataBaseStorageException for the retry wrapper.
        /// </summary>
        private long GetTrendPointsCountInternal(string id, AttributeValue.TypeCode type)
        {
            try
            {
                if (CheckConnection())
                {
                    if (m_accessMode == AccessMode.Read || m_accessMode == AccessMode.ReadWrite)
                    {
                        long idTag = GetTagBaseId(id);
                        if (idTag > 0)
                        {
                            var typeName = GetTagType(type);
                            var sqlExpression = string.Format(PostgreSQLTrendStorageQueres.GetTagPointsCount,
                                typeName, idTag);
                            var postgreSqlConnection = GetConnection();
                            if (postgreSqlConnection != null && postgreSqlConnection.FullState == ConnectionState.Open)
                            {
                                using (NpgsqlCommand command = new NpgsqlCommand(sqlExpression,
                                    postgreSqlConnection))
                                {
                                    command.CommandText = sqlExpression;
                                    var result = command.ExecuteScalar();
                                    if (result != null)
                                    {
                                        long value = (long) result;
                                        return value;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                HistoryDataBaseStorageException hre  = new HistoryDataBaseStorageException("GetTrendPointsCount", e);
                m_trace.TraceData(TraceEventType.Error, 0, hre);
                throw hre;
            }
            return 0;
        }

        /// <summary>
        /// Retrying front of GetFirstPointTimeStampIntrenal. That method rethrows its own errors
        /// unwrapped, so a retry only happens for a HistoryDataBaseStorageException from the reopen
        /// inside CheckConnection; query failures are traced and rethrown at once. The fallback new
        /// DateTime() equals DateTime.MinValue.
        /// </summary>
        public DateTime GetFirstPointTimeStamp(string id)
        {
            try
            {
                int operationAttempts = 0;
                for (int i = 0; i < MaxOperationAttempts; i++)
                {
                    operationAttempts++;
                    if(operationAttempts < MaxOperationAttempts)
                    {
                        try
                        {
                            return GetFirstPointTimeStampIntrenal(id);
                        }
                        catch (HistoryDataBaseStorageException)
                        {
                            Thread.Sleep(AttemptTimeout);
                            continue;
                        }
                    }
                    
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Error, 0, e);
                throw;
            }
            return new DateTime();
        }

        /// <summary>
        /// Calls GetHistory over the range from DateTime.MinValue to the current UTC time, with a
        /// count of 1 and includeBounds false, typed by the tag's stored composite. The last
        /// non-null row's time stamp is returned with its ticks kept and its kind set to Utc, and
        /// with no rows the result is DateTime.MinValue. Errors are traced Critical and rethrown
        /// unchanged.
        /// </summary>
        public DateTime GetFirstPointTimeStampIntrenal(string id)
        {
            DateTime result;
            try
            {
                var sWatch = new Stopwatch();
                sWatch.Start();
                if (CheckConnection())
                {
                    if (m_accessMode == AccessMode.Read || m_accessMode == AccessMode.ReadWrite)
                    {
                        List<object> rawPoints = new List<object>();
                        var postgreSqlConnection = GetConnection();
                        if (postgreSqlConnection != null && postgreSqlConnection.FullState == ConnectionState.Open)
                        {
                            var postgreSQLTransaction = postgreSqlConnection.BeginTransaction();
                            var startTime = DateTime.MinValue;
                            var endTime = DateTime.UtcNow;
                            // The type is read inside the transaction on the same connection,
                            // because the SQL text needs the composite name before the command can
                            // be built.
                            long idType = GetTagBaseTypeByTagId(id, postgreSqlConnection);;
                            var typeName = GetSQLType(idType);

                            string sqlExpression = $@"SELECT * FROM GetHistory(@p1::varchar(255), @p2, @p3, @p4, @p5) a (v {typeName})";
                            
                            using (NpgsqlCommand command = new NpgsqlCommand(sqlExpression, postgreSqlConnection))
                            {
                                command.Parameters.AddWithValue("@p1", id);
                                command.Parameters.AddWithValue("@p2", startTime);
                                command.Parameters.AddWithValue("@p3", endTime);
                                command.Parameters.AddWithValue("@p4", 1);
                                command.Parameters.AddWithValue("@p5", false);
                                using (NpgsqlDataReader reader = command.ExecuteReader())
                                {
                                    if (reader.HasRows)
                                    {
                                        while (reader.Read())
                                        {
                                            object postgreSQLValue = reader[0];
                                            rawPoints.Add(postgreSQLValue);
                                        }
                                    }
                                    reader.Close();
                                }
                            }
                            postgreSQLTransaction.Commit();
                            result = DateTime.MinValue;

                            // Every non-null row overwrites result, so with more than one row the
                            // last one wins. Items that are not IPostgreSQLValue yield MinValue
                            // through GetPointTimeStamp.
                            foreach (var item in rawPoints)
                            {
                                if (item != null)
                                {
                                    var timeStamp = GetPointTimeStamp(item);
                                    result = new DateTime(timeStamp.Ticks, DateTimeKind.Utc);
                                }
                            }
                            
                            sWatch.Stop();
                            if (CheckTraceStopWatch())
                            {
                                string time = "dd.MM.yyyy HH:mm:ss.fff";
                                TraceStopWatchMessage(DateTime.Now.ToString(time), "GetFirstPointTimeStampIntrenal" + id, sWatch.ElapsedMilliseconds);
                            }
                            return result;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Critical, 0, e);
                throw;
            }
            return new DateTime();
        }

        /// <summary>
        /// Reads the time stamp of any mapped composite through IPostgreSQLValue; anything else,
        /// including DBNull, gives DateTime.MinValue.
        /// </summary>
        private DateTime GetPointTimeStamp(object rawValue)
        {
            var postgreSQLValue = rawValue as IPostgreSQLValue;
            if (postgreSQLValue != null)
            {
                return postgreSQLValue.Timestamp;
            }
            return DateTime.MinValue;
        }
        
        /// <summary>
        /// Retrying front of GetLastPointTimeStampInternal. That method wraps all its errors, so
        /// any failure there leads to another pass, and the fallback is DateTime.MinValue.
        /// </summary>
        public DateTime GetLastPointTimeStamp(string id)
        {
            try
            {
                int operationAttempts = 0;
                for (int i = 0; i < MaxOperationAttempts; i++)
                {
                    operationAttempts++;
                    if(operationAttempts < MaxOperationAttempts)
                    {
                        try
                        {
                            return GetLastPointTimeStampInternal(id);
                        }
                        catch (HistoryDataBaseStorageException)
                        {
                            Thread.Sleep(AttemptTimeout);
                            continue;
                        }
                    }
                    
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Error, 0, e);
                throw;
            }
            return new DateTime();
        }

        /// <summary>
        /// Reads the tag's current-value row through the GetCurrentDataTimeByTagName query and
        /// flattens every field of every row into one list. The first field that is an object[] is
        /// taken as a record whose element 3 is a DateTime, and that time stamp is returned with
        /// its kind set to Utc. Without such a field the result is DateTime.MinValue. Any error,
        /// including a cast failure on element 3, is wrapped in HistoryDataBaseStorageException.
        /// </summary>
        private DateTime GetLastPointTimeStampInternal(string id)
        {
            DateTime result;
            try
            {
                var sWatch = new Stopwatch();
                sWatch.Start();
                
                if (CheckConnection())
                {
                    if (m_accessMode == AccessMode.Read || m_accessMode  == AccessMode.ReadWrite)
                    {
                        List<object> rawPoints = new List<object>();
                        var postgreSqlConnection = GetConnection();
                        if(postgreSqlConnection != null && postgreSqlConnection.FullState == ConnectionState.Open)
                        {
                            var tran = postgreSqlConnection.BeginTransaction();
                            using (NpgsqlCommand command =
                                new NpgsqlCommand(PostgreSQLTrendStorageQueres.GetCurrentDataTimeByTagName, postgreSqlConnection))
                            {
                                command.Parameters.AddWithValue("p1", id);
                                using (NpgsqlDataReader reader = command.ExecuteReader())
                                {
                                    if (reader.HasRows)
                                    {
                                        while (reader.Read())
                                        {
                                            for (int i = 0; i < reader.FieldCount; i++)
                                            {
                                                rawPoints.Add(reader[i]);
                                            }
                                        }
                                    }
                                    reader.Close();
                                }
                            }
                            tran.Commit();
                            result = DateTime.MinValue;
                            foreach (var rawPoint in rawPoints)
                            {
                                var atrValue = rawPoint as object[];
                                if (atrValue != null)
                                {
                                    // Element 3 must be a non-null DateTime; a DBNull or any other
                                    // type throws InvalidCastException, which the catch turns into
                                    // a retryable error.
                                    DateTime timeStamp = (DateTime) atrValue[3];
                                    result = new DateTime(timeStamp.Ticks, DateTimeKind.Utc);
                                    break;
                                }
                            }
                            
                            sWatch.Stop();
                            if (CheckTraceStopWatch())
                            {
                                string time = "dd.MM.yyyy HH:mm:ss.fff";
                                TraceStopWatchMessage(DateTime.Now.ToString(time), "GetLastPointTimeStamp " + id, sWatch.ElapsedMilliseconds);
                            }

                            return result;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                HistoryDataBaseStorageException hre  = new HistoryDataBaseStorageException("GetLastPointTimeStamp", e);
                m_trace.TraceData(TraceEventType.Error, 0, hre);
                throw hre;
            }
            return new DateTime();
        }

        public string GetStorageId()
        {
            return m_storageId;
        }

        /// <summary>
        /// Reads raw points between two times through the GetHistory function and converts them to
        /// the caller's type. The connection check runs outside the try, so a failed reopen reaches
        /// ReadRaw as the HistoryDataBaseStorageException OpenInternal already threw. Only the type
        /// lookup and the query are wrapped; conversion and dumping errors escape unwrapped and are
        /// not retried. It returns an empty list when the connection is unusable or the mode does
        /// not allow reading.
        /// </summary>
        private IList<T> ReadRawInternal<T>(string id, DateTime startTime, DateTime endTime, int count, bool includeBounds,
            IDataBaseTrendValueFormatter<T> formatter)
        {
            if (CheckConnection())
            {
                if (m_accessMode == AccessMode.Read || m_accessMode  == AccessMode.ReadWrite)
                {
                    List<object> rawPoints = new List<object>();
                    long idType;
                    var postgreSqlConnection = GetConnection();
                    if(postgreSqlConnection != null && postgreSqlConnection.FullState == ConnectionState.Open)
                    {
                        try
                        {
                            var currTime = DateTime.Now;
                            currTime = currTime.ToLocalTime();
                            var currTimeStr = currTime.ToString("dd.MM.yyyy HH:mm:ss.fff");
                            var postgreSQLTransaction = postgreSqlConnection.BeginTransaction();
                            // The type is read on the same connection inside the transaction; -1
                            // for an unknown tag makes GetSQLType return an empty name.
                            idType = GetTagBaseTypeByTagId(id, postgreSqlConnection);
                            var typeName = GetSQLType(idType);

                            // The alias clause a (v type) is a column definition list, which
                            // PostgreSQL requires when a function returns untyped records. It
                            // declares the single column v as the tag's composite, so Npgsql can
                            // hand back ValInt, ValFloat and so on. Only the type name, taken from
                            // a fixed set, is spliced into the text; the tag name and the range
                            // stay parameters.
                            string sqlExpression = $@"SELECT * FROM GetHistory(@p1::varchar(255), @p2, @p3, @p4, @p5) a (v {typeName})";
                            
                            Stopwatch sWatch = new Stopwatch();
                            sWatch.Start();

                            using (NpgsqlCommand command = new NpgsqlCommand(sqlExpression, postgreSqlConnection))
                            {
                                command.Parameters.AddWithValue("@p1", id);
                                command.Parameters.AddWithValue("@p2", startTime);
                                command.Parameters.AddWithValue("@p3", endTime);
                                command.Parameters.AddWithValue("@p4", count);
                                command.Parameters.AddWithValue("@p5", includeBounds);
                                using (NpgsqlDataReader reader = command.ExecuteReader())
                                {
                                    if (reader.HasRows)
                                    {
                                        while (reader.Read())
                                        {
                                            object postgreSQLValue = reader[0];
                                            rawPoints.Add(postgreSQLValue);
                                        }
                                    }
                                    reader.Close();
                                }
                            }
                            sWatch.Stop();
                            Trace.WriteLine(sWatch.ElapsedMilliseconds);
                            // Elapsed milliseconds are divided by 1000 in integer arithmetic, so
                            // 1999 ms is reported as 1 second and anything under a second as 0.
                            var logMessage = currTimeStr + "ReadRaw: " + id + "  " + sWatch.ElapsedMilliseconds/1000 + "сек";
                            Trace.WriteLine(logMessage);
                            m_trace.TraceData(TraceEventType.Information, 0, logMessage);
                            postgreSQLTransaction.Commit();
                        }
                        catch (Exception e)
                        {
                            HistoryDataBaseStorageException hre  = new HistoryDataBaseStorageException("ReadRawInternalError", e);
                            m_trace.TraceData(TraceEventType.Error, 0, hre);
                            throw hre;
                        }

                        
                        // Conversion happens after the transaction is committed, so its cost is
                        // not part of the timed query.
                        List<T> result = new List<T>();
                        foreach (var rawPoint in rawPoints)
                        {
                            if (rawPoint != null)
                            {
                                T resul = GetTrendValueFromBaseValue(rawPoint, idType, formatter);
                                result.Add(resul);
                            }
                        }
                        
                        if (result.Count > 0)
                        {
                            DumpReadData(id, result);
                        }
                        return result;
                    }
                    
                }
            }
            return new List<T>();
        }
        
        /// <summary>
        /// Returns the shared field as it is, without any state check; callers test for null and
        /// Open themselves after CheckConnection.
        /// </summary>
        private NpgsqlConnection GetConnection()
        {
             return m_connection;
        }
        
        /// <summary>
        /// Reads the storage format version through PostgreSQLStorageUtilities on the shared
        /// connection, or returns 0 when that connection cannot be made exactly Open. Errors pass
        /// through without tracing.
        /// </summary>
        public int ReadVersionFormat()
        {
            if(CheckConnection())
            {
                var postgreSQLConnection = GetConnection();
                if(postgreSQLConnection != null && postgreSQLConnection.FullState == ConnectionState.Open)
                {
                    return PostgreSQLStorageUtilities.GetStorageFormat(postgreSQLConnection);
                }
            }
            return 0;
        }

        /// <summary>
        /// Writes the format version through PostgreSQLStorageUtilities. Nothing is written when
        /// the connection is not exactly Open, and errors are traced Critical and rethrown.
        /// </summary>
        public void WriteVersionFormat(int currentVersion)
        {
            try
            {
                if(CheckConnection())
                {
                    var postgreSQLConnection = GetConnection();
                    if(postgreSQLConnection != null && postgreSQLConnection.FullState == ConnectionState.Open)
                    {
                        PostgreSQLStorageUtilities.WriteStorageFormat(postgreSQLConnection, currentVersion);
                    }
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Critical, 0, e);
                throw;
            }
        }
        
        /// <summary>
        /// Inserts a group row through the InsertGroup query with the group's Guid in its default
        /// string form (lowercase hex digits with hyphens) and its display name. CheckGroup
        /// compares against the same string, so both sides must keep that format. There is no mode
        /// check and no tracing, and errors propagate unchanged.
        /// </summary>
        public void CreateStorageGroup(Guid settingsGroupId, string groupName)
        {
            Constraints.CheckNotNullOrEmpty(groupName, nameof(groupName));
            Constraints.CheckNotNullOrEmptyGuid(settingsGroupId, nameof(settingsGroupId));
   
            if (CheckConnection())
            {
                var id = settingsGroupId.ToString();
                using (NpgsqlCommand cmd = new NpgsqlCommand(PostgreSQLTrendStorageQueres.InsertGroup, m_connection))
                {
                    cmd.Parameters.AddWithValue("p1", id);
                    cmd.Parameters.AddWithValue("p2", groupName);

                    cmd.ExecuteNonQuery();
                }
            }
        }
        
        /// <summary>
        /// Inserts a tag into the group whose Guid is given. p1 is the NameId, which lookups
        /// elsewhere match against public.tags.name; p2 is the mnemonic Name, p3 the type id and p4
        /// the group's row id. When PostgreSQLStorageUtilities reports the group id as -1, nothing
        /// is inserted and no error is raised.
        /// </summary>
        public void CreateTag(TagMetaData tag, Guid settingsGroupId)
        {
            Constraints.CheckNotNull(tag, nameof(tag));
            Constraints.CheckNotNullOrEmptyGuid(settingsGroupId, nameof(settingsGroupId));

            try
            {
                if (CheckConnection())
                {
                    long groupId = PostgreSQLStorageUtilities.GetGroupBaseId(settingsGroupId, m_connection);
                    if (groupId != -1)
                    {

                        var nameId = tag.NameId;
                        var nameMnemonic = tag.Name;
                        var dataType = GetTagDataType(tag.AttributeType);
                        using (NpgsqlCommand cmd =
                            new NpgsqlCommand(PostgreSQLTrendStorageQueres.InsertTag, m_connection))
                        {
                            cmd.Parameters.AddWithValue("p1", nameId);
                            cmd.Parameters.AddWithValue("p2", nameMnemonic);
                            cmd.Parameters.AddWithValue("p3", dataType);
                            cmd.Parameters.AddWithValue("p4", groupId);

                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Critical, 0, e);
                throw;
            }
        }
        
        /// <summary>
        /// Compares the tags configured for a group with those stored in public.tags. A stored name
        /// with a matching NameId and the same type id counts as up to date and is removed from
        /// tagList, and one with a different type goes to tagsForUpdate. Stored names not marked as
        /// up to date go to tagsForDelete. notFoundTagsList holds what is left of tagList plus the
        /// update entries, the caller's tagList is modified in place, and all out lists are empty
        /// when the connection or the group is unavailable.
        /// </summary>
        public void CheckTags(Guid settingsGroupId, List<TagMetaData> tagList, out List<TagMetaData> notFoundTagsList, 
            out List<string> tagsForDelete, out List<TagMetaData> tagsForUpdate )
        {
            Constraints.CheckNotNull(tagList, nameof(tagList));
            Constraints.CheckNotNullOrEmptyGuid(settingsGroupId, nameof(settingsGroupId));
            try
            {
                notFoundTagsList = new List<TagMetaData>();
                tagsForDelete = new List<string>();
                tagsForUpdate = new List<TagMetaData>();
                
                if (CheckConnection())
                {
                    long groupId = PostgreSQLStorageUtilities.GetGroupBaseId(settingsGroupId, m_connection);
                    if (groupId != -1)
                    {
                        List<string> tagsIdFromDB = new List<string>();
                        var selecTags = $@"SELECT name FROM public.tags WHERE idgrouptag = @p";
                        using (NpgsqlCommand getCommand = new NpgsqlCommand(selecTags, m_connection))
                        {
                            getCommand.Parameters.AddWithValue("p", groupId);
                            using (var data = getCommand.ExecuteReader())
                            {
                                while (data.Read())
                                {
                                    tagsIdFromDB.Add(data.GetString(0));    
                                }
                            }
                        }

                        if (tagsIdFromDB.Count > 0)
                        {
                            List<TagMetaData> dataAreGood = new List<TagMetaData>();
                            List<TagMetaData> dataForUpdateIdType = new List<TagMetaData>();
                            // For each stored name, only the first configured tag with that NameId
                            // is examined, and each comparison runs a separate CheckDataType query
                            // on the shared connection. For example, tagList {A, C} and stored {A,
                            // D} with A's type unchanged give A as up to date, D for deletion and
                            // C as not found.
                            foreach (var tagFromDB in tagsIdFromDB)
                            {
                                bool found = false;
                                for (int i = 0; i < tagList.Count; i++)
                                {
                                    if (tagList[i].NameId.Equals(tagFromDB))
                                    {
                                        long penTypeId = ConvertAttributeValueTypeCodeToTypeId(tagList[i].AttributeType);
                                        if (CheckDataType(tagList[i].NameId, penTypeId))
                                        {
                                            dataAreGood.Add(tagList[i]);
                                            found = true;
                                            break;
                                        }
                                        else
                                        {
                                            tagsForUpdate.Add(tagList[i]);
                                            break;
                                        }
                                    }
                                }
                                if (!found)
                                {
                                    tagsForDelete.Add(tagFromDB);
                                }
                            }
                            // Removal waits until the scan is done, so tagList is not changed
                            // while the inner loop still indexes it.
                            foreach (var dataAreGoodItem in dataAreGood)
                            {
                                tagList.Remove(dataAreGoodItem);
                            }
                            
                            // Update entries are still in tagList, since only up-to-date tags were
                            // removed, so Contains finds them and no duplicates are added.
                            notFoundTagsList = new List<TagMetaData>(tagList);
                            foreach (var updateItem in tagsForUpdate)
                            {
                                if (!notFoundTagsList.Contains(updateItem))
                                {
                                    notFoundTagsList.Add(updateItem);
                                }
                            }
                        }
                        else
                        {
                            // With no stored tags in the group, every configured tag is reported
                            // as not found.
                            notFoundTagsList = new List<TagMetaData>(tagList);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Critical, 0, e);
                throw;
            }
            
        }

        /// <summary>
        /// True when any public.tags row with this name has the given type id; false when none
        /// does, or when the connection cannot be made usable.
        /// </summary>
        private bool CheckDataType(string tagId, long penTypeId )
        {
            try
            {
                if (CheckConnection())
                {
                    var id = tagId;
                    List<long> result = new List<long>();
                    string selectSetTableScript =
                        $@"SELECT iddatatype FROM public.tags WHERE name = @p";
                    using (NpgsqlCommand getCommand = new NpgsqlCommand(selectSetTableScript, m_connection))
                    {
                        getCommand.Parameters.AddWithValue("p", id);
                        using (var data = getCommand.ExecuteReader())
                        {
                            while (data.Read())
                            {
                                result.Add(data.GetInt64(0));
                            }
                        }
                    }

                    foreach (var iDataTypeId in result)
                    {
                        if (iDataTypeId.Equals(penTypeId))
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Critical, 0, e);
                throw;
            }
            return false;
        }
        
        /// <summary>
        /// Reads every name in public.grouptagwt and compares each with the Guid's default string
        /// form using case-sensitive ordinal Equals, so stored names in another format, such as
        /// upper case, do not match. The whole table is read on each call.
        /// </summary>
        public bool CheckGroup(Guid settingsGroupId)
        {
            try
            {
                if (CheckConnection())
                {
                    var id = settingsGroupId.ToString();
                    List<string> result = new List<string>();
                    string selectSetTableScript =
                        $@"SELECT name FROM public.grouptagwt";
                    using (NpgsqlCommand getCommand = new NpgsqlCommand(selectSetTableScript, m_connection))
                    {
                        using (var data = getCommand.ExecuteReader())
                        {
                            while (data.Read())
                            {
                                result.Add(data.GetString(0));
                            }
                        }
                    }

                    foreach (var groupName in result)
                    {
                        if (groupName.Equals(id))
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Critical, 0, e);
                throw;
            }
            return false;
        }
        
        /// <summary>
        /// Changes the stored type of each given tag and discards its data, on a connection of its
        /// own built from the raw connection string. None of the pool, timeout or composite
        /// settings of OpenInternal apply, and the shared connection is not disturbed. Tags are
        /// handled one after another, and an exception stops the loop, leaving earlier tags already
        /// changed.
        /// </summary>
        public void UpdateTagsDataTypes(List<TagMetaData> tagsForUpdateDataType)
        {
            Constraints.CheckNotNull(tagsForUpdateDataType, nameof(tagsForUpdateDataType));
            if (tagsForUpdateDataType.Count > 0 && tagsForUpdateDataType.Count > 0)
            {
                NpgsqlConnection connection = new NpgsqlConnection(m_connectionString);
                try
                {
                    connection.Open();
                    if (connection.State == ConnectionState.Open)
                    {
                        foreach (var tag in tagsForUpdateDataType)
                        {
                            long penTypeId = ConvertAttributeValueTypeCodeToTypeId(tag.AttributeType);
                            UpdateTagDataTypeWithDeleteHistory(tag.NameId, penTypeId, connection);
                        }
                    }
                }
                catch (Exception e)
                {
                    connection = null;
                    m_trace.TraceData(TraceEventType.Critical, 0, e);
                    throw;
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Order matters here. The tag id and the history table suffix are read while public.tags
        /// still holds the old type; then the current value and the old history rows are deleted,
        /// and only then is iddatatype changed. Doing the update first would make the delete target
        /// the new type's history table.
        /// </summary>
        private void UpdateTagDataTypeWithDeleteHistory(string tagNameId, long newTagTypeId, NpgsqlConnection connection)
        {
            Constraints.CheckNotNull(tagNameId, nameof(tagNameId));
            try
            {
                if (connection != null && connection.FullState == ConnectionState.Open)
                {
                    long idTag = GetTagBaseId(tagNameId, connection);
                    string typeName = GetTagTypeIdName(tagNameId, connection);
                    DeleteDataFromCurrentValue(idTag, connection);
                    DeleteDataFromHistoryValues(idTag, typeName, connection);
                    UpdateDataTypeForTag(idTag, newTagTypeId, connection);
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Critical, 0, e);
                throw;
            }
        }
        
        /// <summary>
        /// Sets public.tags.iddatatype by row id; nothing happens unless the connection is Open, or
        /// Open with Executing.
        /// </summary>
        private void UpdateDataTypeForTag(long idTag, long newTagTypeId, NpgsqlConnection connection)
        {
            Constraints.CheckNotNull(idTag, nameof(idTag));
            Constraints.CheckNotNull(newTagTypeId, nameof(newTagTypeId));
            Constraints.CheckNotNull(connection, nameof(connection));
            
            if (CheckConnection(connection))
            {
                string expression = "UPDATE public.tags SET iddatatype = @p1 WHERE idtag = @p2";
                using (NpgsqlCommand cmd = new NpgsqlCommand(expression, connection))
                {
                    cmd.Parameters.AddWithValue("p1", newTagTypeId);
                    cmd.Parameters.AddWithValue("p2", idTag);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Gives a tag's history table suffix via its stored type id; an unknown tag gives type -1
        /// and thus an empty suffix.
        /// </summary>
        private string GetTagTypeIdName(string tagId, NpgsqlConnection connection)
        {
            string typeName;
            var typeId = GetTagBaseTypeByTagId(tagId, connection);
            typeName = ConvertBaseTypeToTypeName(typeId);
            return typeName;
        }
        
        /// <summary>
        /// Returns the stored iddatatype for a tag name, or -1 when the connection is not usable or
        /// the name does not match exactly one row. Unlike GetTagBaseId, it neither traces nor
        /// catches errors.
        /// </summary>
        private  long GetTagBaseTypeByTagId(string tagId, NpgsqlConnection connection)
        {
            Constraints.CheckNotNullOrEmpty(tagId, nameof(tagId));
            long tagIndex = -1;
            if (CheckConnection(connection))
            {
                List<long> result = new List<long>();
                var selecTagId =
                    $@"SELECT iddatatype FROM public.tags WHERE name = @p";
                using (NpgsqlCommand getCommand = new NpgsqlCommand(selecTagId, connection))
                {
                    getCommand.Parameters.AddWithValue("p", tagId);
                    using (var data = getCommand.ExecuteReader())
                    {
                        while (data.Read())
                        {
                            result.Add(data.GetInt64(0));
                        }
                    }
                }
                if (result.Count == 1)
                {
                    tagIndex = result[0];
                }
            }

            return tagIndex;
        }

        private string GetTagTypeIdName(string tagId)
        {
            return GetTagTypeIdName(tagId, m_connection);
        }

        
        /// <summary>
        /// Deletes each named tag with all its data, using a separate connection opened from the
        /// raw connection string. The tags are deleted one at a time without a transaction, so a
        /// failure part way through leaves earlier tags already removed.
        /// </summary>
        public void DeleteTags(List<string> tagIdList)
        {
            Constraints.CheckNotNull(tagIdList, nameof(tagIdList));
            if (tagIdList.Count > 0 && tagIdList.Count > 0)
            {
                NpgsqlConnection connection = new NpgsqlConnection(m_connectionString);
                try
                {
                    connection.Open();
                    if (connection.State == ConnectionState.Open)
                    {
                        foreach (var tagId in tagIdList)
                        {
                            DeleteTag(tagId, connection);
                        }
                    }
                }
                catch (Exception e)
                {
                    connection = null;
                    m_trace.TraceData(TraceEventType.Critical, 0, e);
                    throw;
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes in dependency order. The id and the history suffix are read first because both
        /// come from the tags row; then the current value and history rows go, and the tags row is
        /// removed last.
        /// </summary>
        private void DeleteTag(string tagId, NpgsqlConnection connection)
        {
            Constraints.CheckNotNull(tagId, nameof(tagId));
            try
            {
                if (connection != null && connection.FullState == ConnectionState.Open)
                {
                    long idTag = GetTagBaseId(tagId, connection);
                    string typeName = GetTagTypeIdName(tagId, connection);
                    DeleteDataFromCurrentValue(idTag, connection);
                    DeleteDataFromHistoryValues(idTag, typeName, connection);
                    DeleteTagFromBase(tagId, connection);
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Critical, 0, e);
                throw;
            }
        }
        private void DeleteTagFromBase(string tagId, NpgsqlConnection connection)
        {
            Constraints.CheckNotNullOrEmpty(tagId, nameof(tagId));
            Constraints.CheckNotNull(connection, nameof(connection));
            
            if (CheckConnection(connection))
            {
                string expression = "DELETE FROM public.tags WHERE name = @p";
                using (NpgsqlCommand cmd = new NpgsqlCommand(expression, connection))
                {
                    cmd.Parameters.AddWithValue("p", tagId);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        private void DeleteTagFromBase(string tagId)
        {
            DeleteTagFromBase(tagId, m_connection);
        }

        /// <summary>
        /// Deletes the tag's rows from public.currentvalue by id on the given connection, and only
        /// when that connection is Open or Open with Executing.
        /// </summary>
        private void DeleteDataFromCurrentValue(long idTag, NpgsqlConnection connection)
        {
            Constraints.CheckNotNull(idTag, nameof(idTag));
            
            if (CheckConnection(connection))
            {
                string expression = "DELETE FROM public.currentvalue WHERE idtag = @p";
                using (NpgsqlCommand cmd = new NpgsqlCommand(expression, connection))
                {
                    cmd.Parameters.AddWithValue("p", idTag);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        private void DeleteDataFromCurrentValue(long idTag)
        {
            DeleteDataFromCurrentValue(idTag, m_connection);
        }

        /// <summary>
        /// Deletes all history rows of a tag from public.historyvalues plus the suffix. Table names
        /// cannot be SQL parameters, so the suffix is spliced in. It comes from the fixed names of
        /// ConvertBaseTypeToTypeName, and the id is a long formatted as digits, so no caller text
        /// reaches the SQL.
        /// </summary>
        private void DeleteDataFromHistoryValues(long idTag, string typeName, NpgsqlConnection connection)
        {
            Constraints.CheckNotNull(idTag, nameof(idTag));

            if (CheckConnection(connection))
            {
                string expression = $"DELETE FROM public.historyvalues{typeName} WHERE idtag = {idTag}";
                using (NpgsqlCommand cmd = new NpgsqlCommand(expression, connection))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }

        private void DeleteDataFromHistoryValues(long idTag, string typeName)
        {
            DeleteDataFromHistoryValues(idTag, typeName, m_connection);
        }

        /// <summary>
        /// Reports whether the database is reachable. The host must answer a 500 ms ping with TTL
        /// 4, and then CheckConnection, which may reopen the connection, must succeed. A missing
        /// Host, a failed ping or any exception gives false, and exceptions are traced, not
        /// rethrown.
        /// </summary>
        public bool CheckStorageState()
        {
            bool isAccessible = false;
            try
            {
                Ping pingSender = new Ping();
                var builder = new NpgsqlConnectionStringBuilder(m_connectionString);
                if (builder.Host != null)
                {
                    string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
                    // Convert the string data to byte data using ASCII encoding.
                    byte[] buffer = System.Text.Encoding.ASCII.GetBytes(data);

                    int timeout = (int) (Math.Round(500.00));
                    PingOptions options = new PingOptions { Ttl = 4, DontFragment = true };
                    PingReply reply;
                    using (pingSender)
                        reply = pingSender.Send(builder.Host, timeout, buffer, options);
                    if (reply != null && reply.Status == IPStatus.Success)
                    {
                        if (!CheckConnection())
                        {
                            var errorConnectionSubject =
                                string.Format(Strings.PostrgreSQLDataBaseConnectionFailed, builder.Database, builder.Host);
                            m_trace.TraceData(TraceEventType.Warning, 0, errorConnectionSubject);
                            isAccessible = false;
                        }
                        else
                        {
                            isAccessible = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Error, 0, e);
            }

            return isAccessible;
        }
        
        /// <summary>
        /// Trims a trend to newCapacity points by deleting its oldest rows. The current count comes
        /// from GetTrendPointsCount using the caller's type. When it is at least the capacity, the
        /// difference is deleted in timestamp order through a ctid subquery, since DELETE in
        /// PostgreSQL has no LIMIT of its own. The shared connection is used as it is, without
        /// CheckConnection.
        /// </summary>
        public void ChangeTrendCapacity(string trendId, long newCapacity, AttributeValue.TypeCode attributeType)
        {
            try
            {
                var count = GetTrendPointsCount(trendId, attributeType);
                if (count >= newCapacity)
                {
                    // For example, count 1200 and capacity 1000 give diff 200, so the 200 earliest
                    // rows go; a count equal to the capacity gives LIMIT 0 and deletes nothing.
                    var diff = count - newCapacity;
                    var postgreSqlConnection = GetConnection();
                    if(postgreSqlConnection != null && postgreSqlConnection.FullState == ConnectionState.Open)
                    {
                        var postgreSQLTransaction = postgreSqlConnection.BeginTransaction();
                        long idTag = GetTagBaseId(trendId);
                        if (idTag > 0)
                        {
                            var typeName = GetTagTypeIdName(trendId);
                            // The table here follows the stored type through GetTagTypeIdName,
                            // while the count used the caller's type, so both name the same table
                            // only when the two types agree.
                            var expression = $"DELETE FROM public.historyvalues{typeName} WHERE ctid IN(SELECT ctid FROM public.historyvalues{typeName}  WHERE idtag = {idTag} ORDER BY timestamp LIMIT {diff})";
                            using (NpgsqlCommand cmd = new NpgsqlCommand(expression, postgreSqlConnection))
                            {
                                cmd.ExecuteNonQuery();
                            }
                        }
                        postgreSQLTransaction.Commit();
                    }
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Critical, 0, e);
                throw;
            }
        }

        /// <summary>
        /// Asks PostgreSQL for the size of the connection's own database through pg_database_size,
        /// formats it with pg_size_pretty into text, and parses that text as an int. It returns 0
        /// when the connection is not usable or the result is null, and errors are traced Critical
        /// and rethrown.
        /// </summary>
        public int GetStorageLength() 
        {
            try
            {
                if (CheckConnection())
                {
                    var postgreSqlConnection = GetConnection();
                    if(postgreSqlConnection != null && postgreSqlConnection.FullState == ConnectionState.Open)
                    {
                        NpgsqlCommand cmd = new NpgsqlCommand();
                        cmd.Connection = postgreSqlConnection;
                        var dbName = postgreSqlConnection.Database;
                        cmd.CommandText = "SELECT pg_size_pretty(pg_database_size(@p))";
                        cmd.Parameters.AddWithValue("p", dbName);
                        var result = cmd.ExecuteScalar();
                        string resultStr = (string) result;
                        if (resultStr != null)
                        {
                            int size = int.Parse(resultStr);
                            return size;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_trace.TraceData(TraceEventType.Critical, 0, e);
                throw;
            }
            return 0;
        }
        public void Dispose()
        {
            // The timer is released first, because its tick reopens the connection through
            // CheckConnection. It stays set, so a later reopen (the trends write through this
            // container after it is closed) starts no new timer that nothing would end.
            if (m_connectionTimerThread != null)
            {
                m_connectionTimerThread.Dispose();
            }
            // A closed container is not reopened to be closed.
            if (CheckConnection(m_connection))
            {
                // Only a connection that is Open, or Open with Executing, is closed and cleared
                // here; one in any other state is left in place.
                m_connection.Close();
                m_connection = null;
            }
        }
    }
}
