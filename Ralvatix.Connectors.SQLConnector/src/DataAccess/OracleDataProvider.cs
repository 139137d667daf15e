/*
 * Supplies System.Data.OracleClient classes to DataProviderBase and reads named parameters that
 * start with ':'.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Data.Common;

namespace Ralvatix.Connectors.SQLConnector.DataAccess
{
    public sealed class OracleDataProvider : DataProviderBase
    {
        #region Overrides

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
            OracleCommandBuilder.DeriveParameters((OracleCommand)command);
            return true;
        }

        public override Type ConnectionType
        {
            get { return typeof (OracleConnection); }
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
        /// Splits on ':' and, for each piece after the first, takes the leading run of letters,
        /// digits and underscores. For example, "id = :id AND n = :p_name)" yields id and p_name. A
        /// piece starting with any other character adds nothing, and a name used twice is listed
        /// twice.
        /// </summary>
        public override List<string> GetParameters(string commandText)
        {
            string[] words = commandText.Split(ParameterSymbol);
            List<string> result = new List<string>();

            for (int i = 1; i < words.Length; i++)
            {
                int j = 0;
                for (; j < words[i].Length; j++)
                {
                    if (!Char.IsLetterOrDigit(words[i][j]) && words[i][j] != '_')
                        break;
                }

                if (j > 0)
                    result.Add(words[i].Substring(0, j));
            }

            return result;
        }
        public override ProviderParametersType ParametersType
        {
            get { return ProviderParametersType.Named; }
        }
        #endregion
    }
}
