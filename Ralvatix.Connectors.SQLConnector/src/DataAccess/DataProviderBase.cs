/*
 * Defines the common base for the ADO.NET back ends and a static registry of them keyed by
 * provider name. It also defines a type converter that offers the registered names as standard
 * values. Subclasses supply the connection, adapter and command builder types, the parameter
 * symbol and parameter parsing. The base adds default command, parameter and cloning behavior over
 * IDbConnection. RegisterDataProvider fills the registry, while GetDataProvider, InstalledPoviders
 * and the converter read it.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data.Common;
using Ralvatix.Connectors.SQLConnector.Resources;

namespace Ralvatix.Connectors.SQLConnector.DataAccess
{
	public abstract class DataProviderBase
	{
        /// <summary>
        /// Provider instances keyed by Name. A later registration with the same name replaces the
        /// earlier instance.
        /// </summary>
        private static readonly Dictionary<string, DataProviderBase> s_dataProviders = new Dictionary<string, DataProviderBase>();
        /// <summary>
        /// Names in registration order, appended on every RegisterDataProvider call. A name
        /// registered twice therefore appears twice here, while the dictionary holds one entry for
        /// it.
        /// </summary>
        private static List<string> s_dataProviderNameList = new List<string>();

		#region Implementation
		/// <summary>
		/// An unknown name throws ArgumentException with the formatted DataProviderNotRegistered
		/// text. A null name makes ContainsKey throw ArgumentNullException.
		/// </summary>
		public static DataProviderBase GetDataProvider(string providerName)
		{
			if( !s_dataProviders.ContainsKey( providerName ) )
				throw new ArgumentException( String.Format(Strings.DataProviderNotRegistered , providerName), "providerName" );

			return s_dataProviders[providerName];
		}

		/// <summary>
		/// Defaults to the namespace of the connection type, e.g. System.Data.SqlClient for
		/// SqlDataProvider.
		/// </summary>
		public virtual string ProviderName
		{
			get { return ConnectionType.Namespace; }
		}
		/// <summary>
		/// Returns the list object itself, not a copy, so callers see later registrations and can
		/// change its contents.
		/// </summary>
		public static List<string> InstalledPoviders
		{
			get { return s_dataProviderNameList; }
		}
		public virtual bool IsConnectionStringEditable()
		{
			return false;
		}
		/// <summary>
		/// The base version always throws NotImplementedException. Only overriding providers can
		/// edit a connection string.
		/// </summary>
		public virtual string EditConnectionString(string connectionString)
		{
			throw new NotImplementedException( String.Format( Strings.EditorNotImplemented, Name, connectionString ) );
		}
		/// <summary>
		/// A connection that implements ICloneable is cloned directly. Otherwise a fresh connection
		/// from CreateConnection receives only the connection string, not the source's open state.
		/// </summary>
		public virtual IDbConnection CloneConnection(IDbConnection connection)
		{
			if( connection == null )
				throw new ArgumentNullException("connection");

			ICloneable cloneableConnection = connection as ICloneable;
			if( cloneableConnection != null )
				return (IDbConnection) cloneableConnection.Clone();

			IDbConnection newConnection = CreateConnection();
			newConnection.ConnectionString = connection.ConnectionString;
			return newConnection;
		}
		public virtual IDbCommand CreateCommand(IDbConnection connection)
		{
			return connection.CreateCommand();
		}
		public virtual IDbDataParameter CreateParameter(IDbCommand command)
		{
			return command.CreateParameter();
		}
		public virtual void AttachParameter(IDbCommand command, IDbDataParameter parameter)
		{
			command.Parameters.Add( parameter );
		}
		/// <summary>
		/// A null provider throws ArgumentNullException, and a null or empty Name throws
		/// ArgumentException, before anything is stored.
		/// </summary>
		public static void RegisterDataProvider(DataProviderBase dataProvider)
		{
			if( dataProvider == null )
				throw new ArgumentNullException("dataProvider");
			if( dataProvider.Name == null || dataProvider.Name.Length == 0 )
				throw new ArgumentException( "dataProvider.Name must be a valid string" );

			s_dataProviders[dataProvider.Name] = dataProvider;
			s_dataProviderNameList.Add( dataProvider.Name );
		}
		#endregion	

		#region Safe Initialization
		protected DataProviderBase()
		{
		}
		#endregion

		public virtual bool HaveParameters(string commandText)
		{
			return ( commandText.IndexOf(ParameterSymbol)>-1 );
		}

		public abstract Type ConnectionType {get;}
		public abstract string Name {get;}
		public abstract char ParameterSymbol {get;}
		public abstract IDbConnection CreateConnection();
		public abstract DbDataAdapter CreateDataAdapter();
		public abstract DbCommandBuilder CreateCommandBuilder();
		public abstract bool DeriveParameters(IDbCommand command);
		public abstract List<string> GetParameters(string commandText);
		public abstract ProviderParametersType ParametersType {get;}
	}

	/// <summary>
	/// Offers the registered provider names as standard values. Conversions in both directions
	/// return the value untouched.
	/// </summary>
	internal class DataProviderTypeConverter : System.ComponentModel.TypeConverter
	{
		/// <summary>
		/// Created once under the lock on first read, then reused by every later call.
		/// </summary>
		private static StandardValuesCollection s_standartValues;
		static string ValuesLock = "values"; // synchronize provider

		public static StandardValuesCollection StandartValues
		{
			get 
			{
				// NOTE: double lock performance considerations apply here
				if( s_standartValues == null )
				{
					lock( ValuesLock )
					{
						if( s_standartValues == null )
						{
							s_standartValues = new StandardValuesCollection( DataProviderBase.InstalledPoviders );
						}
					}
				}

				return s_standartValues; 
			}
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context,Type sourceType) 
		{
			return ( sourceType == typeof(string) || base.CanConvertFrom(context,sourceType));
		}
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) 
		{
			return true;
		}
		/// <summary>
		/// Casts value to string, so a non-string value throws InvalidCastException. Membership is
		/// checked against the current name list.
		/// </summary>
		public override bool IsValid(ITypeDescriptorContext context, object value)
		{
			return DataProviderBase.InstalledPoviders.Contains( (string)value );
		}
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return StandartValues;
		}
		/// <summary>
		/// Returns value untouched whatever the destination type.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context,System.Globalization.CultureInfo culture,object value,Type destinationType) 
		{
			return value;
		}
		public override object ConvertFrom(ITypeDescriptorContext context,System.Globalization.CultureInfo culture,object value) 
		{
			return value;
		}
	}
}
