/*
 * Holds the settings for reaching a database as a serializable tagged object: a connection string,
 * a data provider name and a flag for the database's own authorization. Instances come from
 * Create, from standard serialization through the SerializationInfo constructor and GetObjectData,
 * or from the custom stream through Load and Serialize. Load and Serialize must read and write the
 * same fields in the same order after a version number. Each property setter rejects changes on
 * read-only objects, skips unchanged values, and wraps the change in an undo transaction before
 * marking the object dirty. Changing the provider raises events and rebuilds the DataProviderBase
 * that DataProvider otherwise creates lazily and caches.
 */
namespace Ralvatix.ObjectModel.SQLConnector
{
    using System;
    using System.Diagnostics;
    using System.Drawing.Design;
    using System.Security.Permissions;
    using Ralvatix.ObjectModel.SQLConnector.DataAccess;
    using Ralvatix.ObjectModel.SQLConnector.Resources;
    using Ralvatix.Tools.CustomSerialize;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.UndoServices;
    using Ralvatix.Tools.Utilities;
    using System.Runtime.Serialization;
    using System.ComponentModel;

    /// <summary>
    /// A base database to monitor software connector.
    /// </summary>
    [Serializable]
    [LDisplayName("SQLConnectorName")]
    public class SQLConnector : TaggedObject
    {
        #region Constants

        /// <summary>
        /// Written first by Serialize; the custom deserializing constructor reads the
        /// DbAuthorization boolean only when the stored version is greater than 1.
        /// </summary>
        private const int Version = 2;
        /// <summary>
        /// These keys name the values in SerializationInfo and the properties recorded by undo
        /// transactions and change events; values stored under a different key are not found, and
        /// the loader falls back to defaults.
        /// </summary>
        private const string ConnectionStringProperty = "ConnectionString";
        private const string DataProviderProperty = "DataProviderName";
        private const string DbAuthorizationProperty = "DbAuthorization";

        #endregion

        #region Fields

        /// <summary>
        /// Lock object guarding the one-time creation of s_trace in Trace.
        /// </summary>
        private static readonly object s_sync = new object();
        private static TraceSource s_trace;

        private string m_connectionString;
        private string m_dataProviderName;
        private bool m_dbAuthorization;
        /// <summary>
        /// Cached provider built from m_dataProviderName; null until DataProvider is first read or
        /// the provider name changes.
        /// </summary>
        private DataProviderBase m_dataProvider;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SQLConnector"/> object.
        /// </summary>
        protected SQLConnector()
            : base()
        {
            this.m_connectionString = string.Empty;
            // New connectors start with the OleDb provider and an empty connection string.
            this.m_dataProviderName = OleDbDataProvider.OleDbDataProviderName;
            this.m_dbAuthorization = false;
        }

        /// <summary>
        /// Initializes a new instance for deserialization.
        /// </summary>
        /// <param name="info">Full information about the serialized class.</param>
        /// <param name="context">The streaming context.</param>
        protected SQLConnector(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info", Strings.ArgumentNull);
            }

            // Each value is optional here: a missing connection string or provider name becomes
            // empty, and a missing flag becomes false. An empty provider name makes
            // IsConnectionStringEditable return false.
            this.m_connectionString = !SerializationUtilities.IsValueExists(ConnectionStringProperty, info) ? string.Empty : info.GetString(ConnectionStringProperty);
            this.m_dataProviderName = SerializationUtilities.IsValueExists(DataProviderProperty, info) ? info.GetString(DataProviderProperty) : string.Empty;
            this.m_dbAuthorization = SerializationUtilities.IsValueExists(DbAuthorizationProperty, info) ? info.GetBoolean(DbAuthorizationProperty) : false;
        }

        private SQLConnector(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // Reads must follow the order Serialize writes, after the base class data.
            int version = deserializer.ReadInt32();
            Constraints.CheckVersion(version, Version);

            this.m_connectionString = deserializer.ReadString();
            this.m_dataProviderName = deserializer.ReadString();
            // For a version 1 stream no boolean is read and the flag stays false.
            this.m_dbAuthorization = version > 1 ? deserializer.ReadBoolean() : false;
        }

        #endregion

		#region Events

        /// <summary>
        /// Raises when the connection string is changed;
        /// </summary>
        [Browsable(false)]
		public event PropertyChangedEventHandler ConnectionStringChanged;

        /// <summary>
        /// Raises when the data provider name is changed;
        /// </summary>
        [Browsable(false)]
		public event PropertyChangedEventHandler DataProviderChanged;

		#endregion
				
        #region Properties

        /// <summary>
        /// Gets or sets a connection string.
        /// </summary>
        [Browsable(true)]
        [Editor(typeof(ConnectionStringEditor), typeof(UITypeEditor))]
        [LDisplayName("ConnectionString")]
        [LCategory("Basic")]
        [LDescription("ConnectionStringDescription")]
        public string ConnectionString
        {
            get
            {
                // The application name is appended only to the returned value and never stored. It
                // is added only when the string is non-empty, the provider is exactly "MS SQL",
                // and the text lacks "Application Name". Example: "Server=a;Database=b" is
                // returned as "Server=a;Database=b;Application Name=DataRate".
                string connectionString = this.m_connectionString;
                if (!string.IsNullOrEmpty(connectionString) &&
                    (this.m_dataProviderName.Equals("MS SQL")) &&
                    !(connectionString.Contains("Application Name")))
                {
                        connectionString += ";Application Name=DataRate";
                        return connectionString;
                }

                return this.m_connectionString;
            }

            set
            {
                if (this.IsReadOnly)
                {
                    throw new InvalidOperationException(Strings.NotSupported_ReadOnly);
                }

                if (value == null)
                {
                    throw new ArgumentNullException(Strings.ConnectionString, Strings.ArgumentNull);
                }

                // Compares against the stored field, not the getter's output, so assigning back a
                // value that had the application name appended counts as a change.
                if (this.m_connectionString.Equals(value))
                {
                    return;
                }

                // The transaction records the old value under ConnectionStringProperty; the event
                // fires inside it, before Commit.
                using (Transaction trx = PropertyCommand<string>.CreateTransaction(this.UndoPolicy,
                    Strings.ConnectionString_changed, this, ConnectionStringProperty, this.m_connectionString))
                {
                    this.m_connectionString = value;
                    this.IsDirty = true;
                    this.OnConnectionStringChanged();

                    // Commit is called only when a transaction was created; the using block
                    // disposes it in every case.
                    if (trx != null)
                    {
                        trx.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a provider name.
        /// </summary>
        [Browsable(true)]
        [LDisplayName("DataProviderName"), LCategory("Basic"), LDescription("DataProviderDescription")]
        [TypeConverterAttribute(typeof(DataProviderTypeConverter))]
        public string DataProviderName
        {
            get
            {
                return this.m_dataProviderName;
            }

            set
            {
                if (this.IsReadOnly)
                {
                    throw new InvalidOperationException(Strings.NotSupported_ReadOnly);
                }

                // Both null and empty names are rejected, with ArgumentNullException.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException(Strings.DataProviderName, Strings.ArgumentNull);
                }

                if (this.m_dataProviderName.Equals(value))
                {
                    return;
                }

                using (Transaction trx = PropertyCommand<string>.CreateTransaction(this.UndoPolicy,
                    Strings.DataProvider_changed, this, DataProviderProperty, this.m_dataProviderName))
                {
                    this.m_dataProviderName = value;
                    // Outside an undo operation, switching providers clears the connection string
                    // through its setter, which records its own change and raises
                    // ConnectionStringChanged; during an undo operation the string is left as it
                    // is.
                    if (!UndoManager.Instance.IsInOperation)
                    {
                        this.ConnectionString = string.Empty;
                    }

                    this.IsDirty = true;
                    // Also rebuilds the cached provider, so DataProvider matches the new name.
                    this.OnDataProviderChanged();

                    if (trx != null)
                    {
                        trx.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating if the db has it's own authorization system.
        /// </summary>
        [LDisplayName("DbAuthorizationProperty")]
        [LCategory("Basic")]
        [LDescription("DbAuthorizationDescription")]
        public bool DbAuthorization
        {
            get
            {
                return m_dbAuthorization;
            }

            set
            {
                if (this.IsReadOnly)
                {
                    throw new InvalidOperationException(Strings.NotSupported_ReadOnly);
                }

                // Unlike the other two properties, this one raises no change event.
                if (value == this.m_dbAuthorization)
                {
                    return;
                }

                using (Transaction trx = PropertyCommand<bool>.CreateTransaction(this.UndoPolicy,
                    Strings.DbAuthorization_changed, this, DbAuthorizationProperty, this.m_dbAuthorization))
                {
                    this.m_dbAuthorization = value;
                    this.IsDirty = true;

                    if (trx != null)
                    {
                        trx.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets trace of the connector.
        /// </summary>
        [Browsable(false)]
        public static TraceSource Trace
        {
            get
            {
                // Double-checked lock: the trace is created once, at Error level, even if several
                // threads read it at the same time.
                if (s_trace == null)
                {
                    lock (s_sync)
                    {
                        if (s_trace == null)
                        {
                            s_trace = Log.CreateTrace("SQLConnector", SourceLevels.Error);
                        }
                    }
                }

                return s_trace;
            }
        }

        /// <summary>
        /// Gets data provider.
        /// </summary>
        [Browsable(false)]
        public DataProviderBase DataProvider
        {
            get
            {
                // Builds the provider for the current name on first access and reuses it until
                // OnDataProviderChanged replaces it.
                return this
                    .m_dataProvider ??
                        (this.m_dataProvider = DataProviderBase.GetDataProvider(this.m_dataProviderName));
            }
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Entry point for the custom deserializer; it reverses Serialize.
        /// </summary>
        public static object Load(ICustomDeserializer deserializer)
        {
            return new SQLConnector(deserializer);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Creates new instance.
        /// </summary>
        /// <returns>
        /// A new instance.
        /// </returns>
        public static SQLConnector Create()
        {
            SQLConnector connector = new SQLConnector();
            // Only this path calls AfterCreate; objects built by the deserializing constructors do
            // not pass through it.
            connector.AfterCreate();
            return connector;
        }

        /// <summary>
        /// Creates a copy of the current connector.
        /// </summary>
        /// <returns>
        /// A copy of the connector.
        /// </returns>
        public override object Clone()
        {
            SQLConnector connector = (SQLConnector)base.Clone();

            // Clearing both events ensures the copy keeps no handlers attached to the original.
            connector.ConnectionStringChanged = null;
            connector.DataProviderChanged = null;

            return connector;
        }

        /// <summary>
        /// Customizes serialization of this structure, by object graph.
        /// </summary>
        /// <param name="info">Describes serialized object.</param>
        /// <param name="context">Contains contextual information about the source or destination.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // The raw field is written, so the appended application name never reaches the stored
            // data.
            info.AddValue(ConnectionStringProperty, this.m_connectionString);
            info.AddValue(DataProviderProperty, this.m_dataProviderName);
            info.AddValue(DbAuthorizationProperty, this.m_dbAuthorization);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);

            // The version precedes the fields so the reader can decide whether the DbAuthorization
            // flag is present.
            serializer.Write(Version);

            serializer.Write(this.m_connectionString);
            serializer.Write(this.m_dataProviderName);
            serializer.Write(this.m_dbAuthorization);
        }

        /// <summary>
        /// Returrns value indicating possibility to set the ConnectionString value.
        /// </summary>
        /// <returns>
        /// True, if connection string is editable in runtime.
        /// </returns>
        public bool IsConnectionStringEditable()
        {
            // An empty name, possible after standard deserialization, yields false without
            // building a provider.
            if (string.IsNullOrEmpty(this.m_dataProviderName))
            {
                return false;
            }

            return this.DataProvider.IsConnectionStringEditable();
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Raises <see cref="ConnectionStringChanged"/> event.
        /// </summary>
        protected virtual void OnConnectionStringChanged()
        {
            if (ConnectionStringChanged != null)
            {
                ConnectionStringChanged(this, new PropertyChangedEventArgs(ConnectionStringProperty));
            }
        }

        /// <summary>
        /// Raises <see cref="DataProviderChanged"/> event.
        /// </summary>
        protected virtual void OnDataProviderChanged()
        {
            // The provider is refreshed before the event is raised, so handlers already see the
            // new DataProvider.
            this.m_dataProvider = DataProviderBase.GetDataProvider(this.m_dataProviderName);
            if (DataProviderChanged != null)
            {
                DataProviderChanged(this, new PropertyChangedEventArgs(DataProviderProperty));
            }
        }

        #endregion
    }
}
