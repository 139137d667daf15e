/*
 * Supplies OLE DB classes to DataProviderBase, with '?' positional parameters. Connection strings
 * are edited through the COM Data Link dialog, reached via the msdasc and adodb interop types.
 * EditConnectionString picks PromptNew for empty input and PromptEdit otherwise. Both prompts
 * disable the active form while the dialog is up and release their COM objects afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using adodb = interop.adodb;
using msdasc = interop.msdasc;
using System.Data.OleDb;
using System.Data.Common;

namespace Ralvatix.Connectors.SQLConnector.DataAccess
{
	/// <summary>
	/// OleDb Data Provider
	/// </summary>
    public class OleDbDataProvider : DataProviderBase
    {
        #region Initialization

        /// <summary>
        /// Name reads this field on every access, but RegisterDataProvider keys the registry with
        /// the value current at registration. Changing the field later changes Name without moving
        /// the registry entry.
        /// </summary>
        public static String OleDbDataProviderName = "OLEDB";

        #endregion

        #region Classes Overrides

        public override IDbConnection CreateConnection()
        {
            return new OleDbConnection();
        }

        #endregion
        #region Overrides
        public override bool IsConnectionStringEditable()
        {
            return true;
        }
        public override string EditConnectionString(string connectionString)
		{
            if (string.IsNullOrEmpty(connectionString))
            {
                return PromptNew();
            }

            return PromptEdit(connectionString);
		}
		/// <summary>
		/// Returns String.Empty when the dialog yields no connection or an empty string. The inner
		/// finally re-enables and activates the owner form even if the prompt throws. The outer
		/// finally releases both COM objects.
		/// </summary>
		public static string PromptNew()
		{
			string newConnectionString = String.Empty;
			msdasc.DataLinks dataLinks = null;
			adodb._Connection adoConnection = null;
			
			try
			{
				dataLinks = new msdasc.DataLinksClass();

				Form ownerForm = Form.ActiveForm;
				if( ownerForm != null )
					ownerForm.Enabled = false; 
				try
				{
					adoConnection = dataLinks.PromptNew() as 
						adodb._Connection;
				}
				finally
				{
					if( ownerForm != null )
					{
						ownerForm.Enabled = true; 
						ownerForm.Activate();
					}
				}

				if( adoConnection != null && !adoConnection.ConnectionString.Equals(String.Empty ) )
					newConnectionString = adoConnection.ConnectionString;
			}
			finally
			{
				if (dataLinks != null && Marshal.IsComObject(dataLinks))
					Marshal.ReleaseComObject (dataLinks);

				if (adoConnection != null && Marshal.IsComObject(adoConnection))
					Marshal.ReleaseComObject (adoConnection);
			}

			return newConnectionString;
		}
		/// <summary>
		/// Loads connectionString into a new ADO connection and passes it by reference to the
		/// dialog. The edited string is taken only when PromptEdit returns true; otherwise the
		/// input comes back unchanged.
		/// </summary>
		public static string PromptEdit(string connectionString)
		{
			string newConnnectionString = connectionString;
			msdasc.DataLinks dataLinks = null;
			adodb._Connection adoConnection = null;
			
			try
			{
				dataLinks = new msdasc.DataLinksClass();
				adoConnection = new adodb.ConnectionClass();
				adoConnection.ConnectionString = connectionString; 
				object adoObject = adoConnection as object; 

				Form ownerForm = Form.ActiveForm;
				if( ownerForm != null )
					ownerForm.Enabled = false; 
				
				try
				{
					if (dataLinks.PromptEdit (ref adoObject))
						newConnnectionString = adoConnection.ConnectionString;
				}
				finally
				{
					if( ownerForm != null )
					{
						ownerForm.Enabled = true; 
						ownerForm.Activate();
					}
				}
			}
			finally
			{
				if (dataLinks != null && Marshal.IsComObject(dataLinks))
					Marshal.ReleaseComObject (dataLinks);

				if (adoConnection != null && Marshal.IsComObject(adoConnection))
					Marshal.ReleaseComObject (adoConnection);
			}

			return newConnnectionString;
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
			OleDbCommandBuilder.DeriveParameters((OleDbCommand) command);
			return true;
		}
		public override Type ConnectionType 
        {
            get { return typeof (OleDbConnection);}
		}
		public override string Name
		{
			get { return OleDbDataProviderName; }
		}
        public override char ParameterSymbol
        {
            get { return '?'; }
        }
        /// <summary>
        /// Uses the same positional counting as the ODBC provider: one ParameterN name per '?'
        /// found, numbered from 1.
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
