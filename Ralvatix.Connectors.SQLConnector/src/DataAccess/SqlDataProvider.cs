/*
 * Supplies System.Data.SqlClient classes to DataProviderBase, reads '@' named parameters, and
 * edits connection strings through SQLConnectionStringDialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using Ralvatix.Tools;
using System.Data.Common;
using Ralvatix.ObjectModel.SQLConnector.Design;

namespace Ralvatix.Connectors.SQLConnector.DataAccess
{
	public sealed class SqlDataProvider : DataProviderBase
	{
		#region Implementation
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
		    string[] words = commandText.Split(ParameterSymbol);
		    List<string> result = new List<string>();

			for( int i=1; i<words.Length; i++ )
			{
				int j=0;
			    for (; j < words[i].Length; j ++)
			    {
					if (!Char.IsLetterOrDigit(words[i][j]) && words[i][j] != '_')
						break;
				}

			    if (j > 0)
					result.Add(words[i].Substring(0,j));
			}
			
			return result;
		}
		/// <summary>
		/// Null or empty input opens a blank dialog; anything else opens the dialog preloaded.
		/// IsConnectionStringEditable is not overridden, so this provider still reports false from
		/// the base class.
		/// </summary>
		public override string EditConnectionString(string connectionString)
		{
            if (String.IsNullOrEmpty(connectionString))
            {
                return PromptNew();
            }

            return PromptEdit(connectionString);
		}

        /// <summary>
        /// Returns the dialog's ConnectionString only on OK, else String.Empty. The using block
        /// disposes the dialog either way.
        /// </summary>
        public static string PromptNew()
        {
            string newConnectionString = String.Empty;
            using(SQLConnectionStringDialog connectionStringDialog =
                                    new SQLConnectionStringDialog(String.Empty))
            {
                if (connectionStringDialog.ShowDialog() == DialogResult.OK)
                {
                    newConnectionString = connectionStringDialog.ConnectionString;
                }
            }
            
            return newConnectionString;
        }
        /// <summary>
        /// On any dialog result other than OK, the input string is returned unchanged.
        /// </summary>
        public static string PromptEdit(string connectionString)
        {
            string newConnectionString = connectionString;
            using(SQLConnectionStringDialog connectionStringDialog =
                                    new SQLConnectionStringDialog(connectionString))
            {
                if (connectionStringDialog.ShowDialog() == DialogResult.OK)
                {
                    newConnectionString = connectionStringDialog.ConnectionString;
                }
            }
            
            return newConnectionString;
        }
        public override ProviderParametersType ParametersType
        {
            get { return ProviderParametersType.Named; }
        }
        #endregion
    }
}
