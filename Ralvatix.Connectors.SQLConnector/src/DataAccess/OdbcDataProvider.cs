/*
 * Supplies ODBC classes to DataProviderBase and treats each '?' placeholder as a positional
 * parameter named by its order.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Data.Common;

namespace Ralvatix.Connectors.SQLConnector.DataAccess
{
	/// <summary>
	/// Odbc access provider
	/// </summary>
	public class OdbcDataProvider : DataProviderBase
	{
        #region Overrides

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
		/// <summary>
		/// Casts to OdbcCommand, so any other IDbCommand type throws InvalidCastException. Returns
		/// true whenever the call does not throw.
		/// </summary>
		public override bool DeriveParameters(IDbCommand command)
		{
			OdbcCommandBuilder.DeriveParameters((OdbcCommand) command);
			return true;
		}

        public override Type ConnectionType
        {
            get { return typeof (OdbcConnection); }
        }
        public override string Name
        {
            get { return "ODBC"; }
        }
        public override char ParameterSymbol
        {
            get { return '?'; }
        }
        /// <summary>
        /// Counts '?' characters as the number of Split pieces minus one, then names them by
        /// position. For example, "a=? AND b=?" splits into three pieces, giving Parameter1 and
        /// Parameter2. Text with no '?' gives an empty list.
        /// </summary>
        public override List<string> GetParameters(string commandText)
        {
            int parameterNumber = commandText.Split(ParameterSymbol).Length - 1;
            List<string> result = new List<string>();
            for (int i=0; i<parameterNumber; i ++)
            {
                result.Add("Parameter" + (i+1));
            }
            return result;
        }
        public override ProviderParametersType ParametersType
        {
            get { return ProviderParametersType.Positioned; }
        }
        #endregion
    }
}
