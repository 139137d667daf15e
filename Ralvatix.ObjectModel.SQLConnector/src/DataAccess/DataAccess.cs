using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Drawing.Design;
using Ralvatix.ObjectModel.SQLConnector.Design;
using Ralvatix.ObjectModel.SQLConnector.Resources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.SQLConnector.DataAccess
{
    /// <summary>
    /// This is a MDAC abstract class for a data providers.
    /// You should implement your own data provider based on this class.
    /// Just call the DataProviderBase.RegisterDataProvider static method to add 
    /// your own data provider to the list of available providers at design-time.
    /// </summary>
    public abstract class DataProviderBase
    {
        /// <summary>
        /// Registry keyed by Name; registering a second provider with the same Name replaces the
        /// earlier entry here.
        /// </summary>
        private static readonly Dictionary<string, DataProviderBase> s_dataProviders =
                new Dictionary<string, DataProviderBase>();

        /// <summary>
        /// Display list kept apart from the dictionary; a repeated Name is listed once here while
        /// the dictionary holds only the last provider.
        /// </summary>
        private static List<string> s_dataProviderNameList = new List<string>();

        /// <summary>
        /// Returns the provider type of connection object used by the data provider implementation.
        /// </summary>
        public abstract Type ConnectionType { get; }

        /// <summary>
        /// Returns a provider namespace identifies the namespace of the provider.
        /// </summary>
        public virtual string ProviderName
        {
            // Default is the namespace of the connection type, for example System.Data.SqlClient
            // for SqlConnection.
            get { return ConnectionType.Namespace; }
        }

        /// <summary>
        /// Returns a provider name for UI purposes.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Returns a parameter symbol used by the data provider to identify parameters within a
        /// parameterized command string.
        /// </summary>
        public abstract char ParameterSymbol { get; }

        /// <summary>
        /// Returns the list of installed Data Provider names
        /// </summary>
        public static List<string> InstalledPoviders
        {
            // Returns the live list, not a copy, so callers that change it change the registry's
            // display names too.
            get { return s_dataProviderNameList; }
        }

        /// <summary>
        /// Creates a new connection object by the data provider associated. 
        /// </summary>
        /// <returns>A new connection object by the data provider associated. Never returns a null.</returns>
        public abstract IDbConnection CreateConnection();

        /// <summary>
        /// Determines whether the connection string is editable by the ConnectionString
        /// property in the connection object or should be edited by a connection string editor.
        /// In the most cases it is editable in the connection object.
        /// Although, you can override this method to change the behaviour.
        /// </summary>
        /// <returns>true if the connection string is editable by the ConnectionString property in the connection object; otherwize false.</returns>
        public virtual bool IsConnectionStringEditable()
        {
            // Default false means callers are expected to go through EditConnectionString, which
            // throws unless a subclass overrides it.
            return false;
        }

        /// <summary>
        /// Invokes a connection string editor dialog for a string specified.
        /// Do not call it if IsConnectionStringEditable() returns true -- because you should edit it directly in the connection object.
        /// </summary>
        /// <param name="connectionString">A connection string for the editor specified.</param>
        public virtual string EditConnectionString(string connectionString)
        {
            // Subclasses that support a dialog must override this; the base only reports that no
            // editor exists.
            throw new NotImplementedException(string.Format(Strings.EditorNotImplemented, Name, connectionString));
        }

        /// <summary>
        /// Creates a new connection object with properties copied from the IDbConnection specified.
        /// </summary>
        /// <param name="connection">A connection object to copy properties from.</param>
        /// <returns>A new connection object with cloned properties.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="connection"/> equals null.</exception>
        public virtual IDbConnection CloneConnection(IDbConnection connection)
        {
            // Rejected before the ICloneable test so a null argument gives ArgumentNullException
            // rather than a null result or a crash in CreateConnection.
            if (connection == null)
                throw new ArgumentNullException("connection");

            // Try to use ICloneable interface
            ICloneable cloneable = connection as ICloneable;
            // Connections that implement ICloneable are cloned wholesale, so more than the
            // connection string carries over.
            if (cloneable != null)
                return (IDbConnection)cloneable.Clone();

            // Otherwize clone relevant properties
            IDbConnection newConnection = CreateConnection();
            // Clone connection string
            newConnection.ConnectionString = connection.ConnectionString;
            // Only the connection string is copied on this path; timeouts and open state are not
            // carried across.
            return newConnection;
        }

        /// <summary>
        /// Creates a new command object for the connection specified.
        /// </summary>
        /// <param name="connection">A IDbConnection object to create a command for.</param>
        /// <returns>A IDbCommand object implementation.</returns>
        public virtual IDbCommand CreateCommand(IDbConnection connection)
        {
            // A null connection is not checked and fails here.
            return connection.CreateCommand();
        }

        /// <summary>
        /// Creates a new data adapter object
        /// </summary>
        /// <returns>A new data adapter object. Never returns a null.</returns>
        public abstract DbDataAdapter CreateDataAdapter();

        /// <summary>
        /// Creates a new command builder object
        /// </summary>
        /// <returns>A new command builder object. Never returns a null.</returns>
        public abstract DbCommandBuilder CreateCommandBuilder();


        /// <summary>
        /// Creates a new parameter object for the command specified
        /// </summary>
        /// <param name="command">A IDbCommand object to create a parameter for.</param>
        /// <returns>A new parameter object. Never returns a null.</returns>
        public virtual IDbDataParameter CreateParameter(IDbCommand command)
        {
            // A null command is not checked and fails here.
            return command.CreateParameter();
        }

        /// <summary>
        /// Attaches the parameter specified to the command
        /// </summary>
        /// <param name="command">A command object to attach parameter to.</param>
        /// <param name="parameter">A parameter object to attach to the command object.</param>
        public virtual void AttachParameter(IDbCommand command, IDbDataParameter parameter)
        {
            // The parameter is appended, so callers must attach positional parameters in command
            // text order.
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// Tries to find out required parameters for the command specified from a stored procedure
        /// and then stores them into the command parameter list.
        /// </summary>
        /// <param name="command">A command object to derive for.</param>
        public abstract bool DeriveParameters(IDbCommand command);

        /// <summary>
        /// Registers a new data provider with it's name 
        /// in hash table to use this provider within the DataSourceComponent.
        /// </summary>
        /// <param name="dataProvider">A data provider to register.</param>
        /// <exception cref="ArgumentNullException"><paramref name="dataProvider"/> equals null.</exception>
        /// <exception cref="ArgumentException">The data provider name must be a non empty string.</exception>
        public static void RegisterDataProvider(DataProviderBase dataProvider)
        {
            if (dataProvider == null)
                throw new ArgumentNullException("dataProvider");
            // An empty Name would leave the provider unreachable by GetDataProvider and blank in
            // the UI list, so it is refused.
            if (string.IsNullOrEmpty(dataProvider.Name))
                throw new ArgumentException("dataProvider.Name must be a valid string");

            // Indexer assignment rather than Add, so re-registering a Name overwrites instead of
            // throwing.
            s_dataProviders[dataProvider.Name] = dataProvider;
            if (!s_dataProviderNameList.Contains(dataProvider.Name))
                s_dataProviderNameList.Add(dataProvider.Name);
        }

        /// <summary>
        /// Tries to find the desired data provider based on the provider name
        /// specified at the DataSourceComponent.DataProviderName
        /// </summary>
        /// <param name="providerName">A DataSourceComponent.DataProviderName to use.</param>
        /// <returns>The DataProvider for specified name if it was found; otherwize System.ArgumentException is thrown.</returns>
        public static DataProviderBase GetDataProvider(string providerName)
        {
            // A null providerName makes ContainsKey throw ArgumentNullException instead of the
            // message below.
            if (!s_dataProviders.ContainsKey(providerName))
            {
                throw new ArgumentException(String.Format(Strings.DataProviderNotRegistered, providerName),
                                            "providerName");
            }

            return s_dataProviders[providerName];
        }

        /// <summary>
        /// Checks the command text specified and determines whether it contains a command 
        /// parameter structures or not.
        /// </summary>
        /// <param name="commandText">The command text to check.</param>
        /// <returns>true if the command text contains parameters; otherwize false.</returns>
        public virtual bool HaveParameters(string commandText)
        {
            // Only tests for the symbol anywhere, so a symbol inside a string literal or comment
            // also counts.
            return (commandText.IndexOf(ParameterSymbol) > -1);
        }

        /// <summary>
        /// Returns the parameter names expected in the current command text.
        /// </summary>
        /// <param name="commandText">The command text to check.</param>
        /// <returns>List of parameter names or empty list if parameters are not identified by the string passed.</returns>
        public abstract List<string> GetParameters(string commandText);

        /// <summary>
        /// Type of IDataParameter object supported by the provider.
        /// </summary>
        public abstract ProviderParametersType ParametersType { get; }

    }

    /// <summary>
    /// Offers the registered provider names as a drop-down in the property grid.
    /// </summary>
    internal class DataProviderTypeConverter : TypeConverter
    {
        /// <summary>
        /// Static string used only as a lock object for the one-time build of the values
        /// collection.
        /// </summary>
        private static readonly string ValuesLock = "values";

        private static StandardValuesCollection s_standartValues;

        public static StandardValuesCollection StandartValues
        {
            get
            {
                // Double-checked initialisation: the outer test skips the lock once built, the
                // inner test stops two threads building it twice.
                if (s_standartValues == null)
                {
                    lock (ValuesLock)
                    {
                        if (s_standartValues == null)
                        {
                            // Snapshot taken on first use; providers registered afterwards do not
                            // appear in the drop-down.
                            s_standartValues = new StandardValuesCollection(DataProviderBase.InstalledPoviders);
                        }
                    }
                }

                return s_standartValues;
            }
        }


        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (sourceType == typeof(string)) || base.CanConvertFrom(context, sourceType);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool IsValid(ITypeDescriptorContext context, object value)
        {
            // The cast throws for non-string values; null simply yields false.
            return DataProviderBase.InstalledPoviders.Contains((string)value);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return StandartValues;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
                                         object value, Type destinationType)
        {
            // Values are provider names already, so conversion in either direction is the
            // identity.
            return value;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
                                           object value)
        {
            return value;
        }
    }

    /// <summary>
    /// Serializable copy of a data parameter.
    /// </summary>
    [Serializable]
    public class DbDataParameter : IDataParameter, ICloneable
    {
        private DbType m_dbType;
        private ParameterDirection m_direction;
        private string m_parameterName;
        private string m_sourceColumn;
        private DataRowVersion m_sourceVersion;
        private object m_value;

        /// <summary>
        /// Copies each field from the given parameter so the copy no longer depends on the provider
        /// object; a null parameter throws.
        /// </summary>
        public DbDataParameter(IDataParameter parameter)
        {
            m_dbType = parameter.DbType;
            m_direction = parameter.Direction;
            m_parameterName = parameter.ParameterName;
            m_sourceColumn = parameter.SourceColumn;
            m_sourceVersion = parameter.SourceVersion;
            m_value = parameter.Value;
        }

        /// <summary>
        /// Gets or sets the System.Data.DbType of the parameter.
        /// </summary>
        public DbType DbType
        {
            get { return m_dbType; }
            set { m_dbType = value; }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the parameter is input-only, output-only, bidirectional, or a stored procedure return value parameter.
        /// </summary>
        public ParameterDirection Direction
        {
            get { return m_direction; }
            set { m_direction = value; }
        }

        public bool IsNullable
        {
            // Always reports nullable, whatever the source parameter said.
            get { return true; }
        }

        /// <summary>
        /// Gets or sets the name of the System.Data.IDbDataParameter.
        /// </summary>
        public string ParameterName
        {
            get { return m_parameterName; }
            set { m_parameterName = value; }
        }

        /// <summary>
        /// Gets or sets the name of the source column mapped to the IDataSet and used for loading or returning the System.Data.IDbDataParameter.Value.
        /// </summary>
        public string SourceColumn
        {
            get { return m_sourceColumn; }
            set { m_sourceColumn = value; }
        }

        /// <summary>
        /// Gets or sets the System.Data.DataRowVersion to use when loading System.Data.IDbDataParameter.Value.
        /// </summary>
        public DataRowVersion SourceVersion
        {
            get { return m_sourceVersion; }
            set { m_sourceVersion = value; }
        }

        /// <summary>
        /// Gets or sets the value of the parameter.
        /// </summary>
        public object Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public object Clone()
        {
            // Shallow copy: a reference-type Value is shared between the original and the clone.
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// ODBC marks parameters with '?' and binds them by position, not by name.
    /// </summary>
    public class OdbcDataProvider : DataProviderBase
    {

        #region IDbManagerProvider Members

        public override IDbConnection CreateConnection()
        {
            return new OdbcConnection();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new OdbcDataAdapter();
        }

        public override DbCommandBuilder CreateCommandBuilder()
        {
            return new OdbcCommandBuilder();
        }

        public override bool DeriveParameters(IDbCommand command)
        {
            // The cast throws InvalidCastException if the command is not an OdbcCommand.
            OdbcCommandBuilder.DeriveParameters((OdbcCommand)command);
            return true;
        }

        public override Type ConnectionType
        {
            get { return typeof(OdbcConnection); }
        }

        public override string Name
        {
            get { return "ODBC"; }
        }

        public override char ParameterSymbol
        {
            get { return '?'; }
        }

        public override List<string> GetParameters(string commandText)
        {
            // Split yields one more part than there are markers; for "a=? and b=?" there are 3
            // parts, so 2 parameters.
            string[] parts = commandText.Split(this.ParameterSymbol);
            int count = parts.Length - 1;
            List<string> retVal = new List<string>();
            for (int i = 0; i < count; i++)
            {
                // Markers have no names, so they are numbered from 1, giving Parameter1,
                // Parameter2 and so on.
                retVal.Add("Parameter" + (i + 1).ToString());
            }
            return retVal;
        }

        public override ProviderParametersType ParametersType
        {
            get { return ProviderParametersType.Positioned; }
        }
        #endregion
    }

    /// <summary>
    /// Summary description for OleDbProvider.
    /// </summary>
    public class OleDbDataProvider : DataProviderBase
    {
        /// <summary>
        /// Public static field, so assigning to it also changes the provider's Name and its
        /// registry key.
        /// </summary>
        public static string OleDbDataProviderName = "OLEDB";
        #region IDbManagerProvider Members

        public override IDbConnection CreateConnection()
        {
            return new OleDbConnection();
        }

        /// <summary>
        /// Returns true yet overrides EditConnectionString, so both routes to the connection string
        /// exist for OLE DB.
        /// </summary>
        public override bool IsConnectionStringEditable()
        {
            return true;
        }

        public override string EditConnectionString(string connectionString)
        {
            // An empty string opens the new-connection dialog; anything else is loaded into the
            // edit dialog.
            if (string.IsNullOrEmpty(connectionString))
                return PromptNew();
            return PromptEdit(connectionString);
        }

        public static string PromptNew()
        {
            String connectionString = string.Empty;
            interop.msdasc.DataLinks objDataLinks = null;
            interop.adodb._Connection objConnection = null;
            try
            {
                objDataLinks = new interop.msdasc.DataLinksClass();
                // The active form is disabled while the COM Data Link dialog runs so the user
                // cannot interact with it behind the modal window.
                var form = System.Windows.Forms.Form.ActiveForm;
                if (form != null)
                    form.Enabled = false;
                try
                {
                    // PromptNew returns null when the user cancels, which leaves the result as an
                    // empty string.
                    objConnection = objDataLinks.PromptNew() as interop.adodb._Connection;
                }
                finally
                {
                    // Activate parent form
                    if (form != null)
                    {
                        form.Enabled = true;
                        // Re-enabled in finally so a failing dialog cannot leave the form
                        // disabled; Activate brings it back to the front.
                        form.Activate();
                    }
                }

                // The connection string is taken only from a non-null connection with text;
                // otherwise an empty string is returned.
                if (objConnection != null && !objConnection.ConnectionString.Equals(string.Empty))
                {
                    connectionString = objConnection.ConnectionString;
                }
            }
            finally
            {
                // COM objects are released explicitly so the runtime wrappers do not hold them
                // until garbage collection.
                if (objDataLinks != null && System.Runtime.InteropServices.Marshal.IsComObject(objDataLinks))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(objDataLinks);
                if (objConnection != null && System.Runtime.InteropServices.Marshal.IsComObject(objConnection))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(objConnection);
            }
            return connectionString;
        }

        public static string PromptEdit(string connectionString)
        {
            // Starts as the input so a cancelled dialog returns the original string unchanged.
            String newConnectionString = connectionString;

            interop.msdasc.DataLinks dataLinks = null;
            interop.adodb._Connection adodb_conn = null;
            try
            {
                dataLinks = new interop.msdasc.DataLinksClass();
                adodb_conn = new interop.adodb.ConnectionClass();
                // Loaded into an ADO connection first because the Data Link edit dialog works on a
                // connection object, not a string.
                adodb_conn.ConnectionString = connectionString;

                // Boxed into a local because PromptEdit takes the connection by ref as object.
                object oconn = adodb_conn;
                var form = System.Windows.Forms.Form.ActiveForm;
                if (form != null)
                    form.Enabled = false;
                try
                {
                    // True only when the user confirms; the dialog writes its edits into
                    // adodb_conn.
                    if (dataLinks.PromptEdit(ref oconn))
                    {
                        newConnectionString = adodb_conn.ConnectionString;
                    }
                }
                finally
                {
                    // Activate parent form
                    if (form != null)
                    {
                        form.Enabled = true;
                        form.Activate();
                    }
                }
            }
            finally
            {
                if (dataLinks != null && System.Runtime.InteropServices.Marshal.IsComObject(dataLinks))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(dataLinks);
                if (adodb_conn != null && System.Runtime.InteropServices.Marshal.IsComObject(adodb_conn))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(adodb_conn);
            }
            return newConnectionString;
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new OleDbDataAdapter();
        }

        public override DbCommandBuilder CreateCommandBuilder()
        {
            return new OleDbCommandBuilder();
        }

        public override bool DeriveParameters(IDbCommand command)
        {
            OleDbCommandBuilder.DeriveParameters((OleDbCommand)command);
            return true;
        }

        public override Type ConnectionType
        {
            get { return typeof(OleDbConnection); }
        }

        public override string Name
        {
            get { return OleDbDataProviderName; }
        }

        public override char ParameterSymbol
        {
            get { return '?'; }
        }

        public override List<string> GetParameters(string commandText)
        {
            // Same positional count as ODBC: each '?' becomes one numbered parameter.
            string[] parts = commandText.Split(this.ParameterSymbol);
            int count = parts.Length - 1;
            List<string> retVal = new List<string>();
            for (int i = 0; i < count; i++)
            {
                retVal.Add("Parameter" + (i + 1).ToString());
            }
            return retVal;
        }

        public override ProviderParametersType ParametersType
        {
            get { return ProviderParametersType.Positioned; }
        }

        #endregion
    }


    public sealed class OracleDataProvider : DataProviderBase
    {
        #region IDbManagerProvider Members

        public override IDbConnection CreateConnection()
        {
            return new OracleConnection();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new OracleDataAdapter();
        }

        public override DbCommandBuilder CreateCommandBuilder()
        {
            return new OracleCommandBuilder();
        }

        public override bool DeriveParameters(IDbCommand command)
        {
            // The cast throws InvalidCastException for any command type other than OracleCommand.
            OracleCommandBuilder.DeriveParameters((OracleCommand)command);
            return true;
        }
        public override Type ConnectionType
        {
            get { return typeof(OracleConnection); }
        }
        public override string Name
        {
            get { return "ORACLE"; }
        }


        public override char ParameterSymbol
        {
            get { return ':'; }
        }
        /// <summary>
        /// Names run from after each ':' up to the first char that is not a letter or digit;
        /// "id=:id1 and x=:x_2" gives id1 and x, the underscore ending the name.
        /// </summary>
        public override List<string> GetParameters(string commandText)
        {
            string[] parts = commandText.Split(this.ParameterSymbol);
            List<string> retVal = new List<string>();
            for (int i = 1; i < parts.Length; i++)
            {
                int j = 0;
                for (; j < parts[i].Length; j++)
                {
                    if (!(char.IsLetterOrDigit(parts[i][j])))
                        break;
                }
                // A ':' followed directly by a non-name char, such as "::" or ": ", yields no
                // name. Repeats are kept, unlike the SQL Server version.
                if (j > 0)
                    retVal.Add(parts[i].Substring(0, j));
            }
            return retVal;
        }

        public override ProviderParametersType ParametersType
        {
            get { return ProviderParametersType.Named; }
        }
        #endregion
    }


    /// <summary>
    /// Implements Transact-SQL data support
    /// </summary>
    /// <remarks>
    /// Do not forget to add parameters prefix &quot;@&quot; in user friendly command set.
    /// </remarks>
    public sealed class SqlDataProvider : DataProviderBase
    {
        #region IDbManagerProvider Members

        public override IDbConnection CreateConnection()
        {
            return new SqlConnection();
        }


        public override DbDataAdapter CreateDataAdapter()
        {
            return new SqlDataAdapter();
        }

        public override DbCommandBuilder CreateCommandBuilder()
        {
            return new SqlCommandBuilder();
        }

        public override bool DeriveParameters(IDbCommand command)
        {
            // The cast throws InvalidCastException for any command type other than SqlCommand.
            SqlCommandBuilder.DeriveParameters((SqlCommand)command);
            return true;
        }

        public override Type ConnectionType
        {
            get { return typeof(SqlConnection); }
        }

        public override string Name
        {
            get { return "MS SQL"; }
        }

        public override char ParameterSymbol
        {
            get { return '@'; }
        }

        public override List<string> GetParameters(string commandText)
        {
            string[] parts = commandText.Split(this.ParameterSymbol);
            List<string> retVal = new List<string>();
            for (int i = 1; i < parts.Length; i++)
            {
                int j = 0;
                for (; j < parts[i].Length; j++)
                {
                    if (!(char.IsLetterOrDigit(parts[i][j])))
                        break;
                }
                if (j > 0)
                {
                    string val = parts[i].Substring(0, j);
                    // Names are compared case-sensitively here, so @Id and @id count as two
                    // parameters.
                    if (!retVal.Contains(val))
                    {
                        retVal.Add(parts[i].Substring(0, j));
                    }
                }
            }
            return retVal;
        }

        public override string EditConnectionString(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
                return PromptNew();
            return PromptEdit(connectionString);
        }

        public static string PromptNew()
        {
            string str = string.Empty;
            using (SQLConnectionStringDialog dlg = new SQLConnectionStringDialog(str))
            {
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    str = dlg.ConnectionString;
            }
            // Only new connection strings are given an Application Name; PromptEdit leaves edited
            // strings alone.
            if (str.Length > 0 && !str.Contains("Application Name"))
                str += ";Application Name=DataRate";

            return str;
        }

        public static string PromptEdit(string connectionString)
        {
            // Kept unchanged unless the dialog closes with OK.
            string str = connectionString;
            using (SQLConnectionStringDialog dlg = new SQLConnectionStringDialog(connectionString))
            {
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    str = dlg.ConnectionString;

            }
            return str;
        }

        public override ProviderParametersType ParametersType
        {
            get { return ProviderParametersType.Named; }
        }

        #endregion
    }

    /// <summary>
    /// Connection controls editing components like DbDataTable
    /// </summary>
    public class ConnectionStringEditor : UITypeEditor
    {
        public override object EditValue(
            ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if ((context != null) && (context.Instance != null) && (provider != null))
            {
                // Editing needs the owning SQLConnector for its provider; other owners get the
                // value back untouched.
                SQLConnector sqlConnector = TypeDescriptorContextHelpers.GetPropertyOwner(context) as SQLConnector;
                if (sqlConnector == null)
                    return value;
                try
                {
                    // The result comes from the connector's own current connection string, not
                    // from the incoming value.
                    return sqlConnector.DataProvider.EditConnectionString(sqlConnector.ConnectionString);
                }
                catch (Exception ex)
                {
                    // Failures, such as a provider with no editor, are only logged and the
                    // previous value is kept.
                    Log.TraceWarning(SQLConnector.Trace, ex);
                }
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                // Modal only with an instance to edit, since EditValue needs one to do anything.
                return UITypeEditorEditStyle.Modal;
            }
            return base.GetEditStyle(context);
        }
    }
}
