/*
 * Keeps name/value settings in the CSSettings table through Oracle. Each public method passes a
 * private worker to InitConnection as a delegate taking a DBManager, and results come back through
 * locals that the delegate assigns. The workers share that DBManager's command, adapter and
 * dataset, and the workers that bind parameters clear them when they finish, so the next statement
 * starts with none. Writes are upserts: they count the rows with the name, then run an INSERT or
 * UPDATE that reuses the same bound parameters.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.Collections.Generic;
using Ralvatix.ControlService.DBSettingsInterfaces;
using DataBase.Tools.Exceptions;

namespace DataBase.Tools.WT.Oracle.Managers
{
    internal class OracleCSSettingsDBManager : OracleCommonDBManager, ICSSettingsDBManager
    {
        #region ICSSettingsDBManager Members

        public void WriteOptions(Dictionary<string, string> options)
        {
            InitConnection(delegate (DBManager _bdComp) { WriteOptions(options, _bdComp); });
        }

        public void WriteOptions(string optionsName, string optionsValue)
        {
            InitConnection(delegate(DBManager _bdComp) { WriteOptions(optionsName, optionsValue, _bdComp); });
        }

        /// <summary>
        /// The worker fills this dictionary through the closure, so a table with no rows gives the
        /// caller an empty dictionary.
        /// </summary>
        public Dictionary<string, string> ReadOptions()
        {
            Dictionary<string, string> options = new Dictionary<string, string>();
            InitConnection(delegate(DBManager _bdComp) { ReadOptions(options, _bdComp); });
            return options;
        }

        public string ReadOptions(string optionsName)
        {
            string optionsValue = string.Empty;
            InitConnection(delegate(DBManager _bdComp) { ReadOptions(optionsName, out optionsValue, _bdComp); });
            return optionsValue;
        }

        #endregion

        #region Методы работы с БД

        private void WriteOptions(Dictionary<string, string> options, DBManager dbManager)
        {
            foreach (string key in options.Keys)
            {
                // Clearing at the start of each pass drops the previous key's two parameters, so
                // the count query sees only :optionsName.
                dbManager._sqlCommand.Parameters.Clear();
                dbManager._sqlCommand.Parameters.AddWithValue("optionsName", key);
                dbManager._sqlCommand.CommandText = "SELECT COUNT(*) FROM CSSettings WHERE OptionsName = :optionsName";
                int count = Convert.ToInt32(dbManager._sqlCommand.ExecuteScalar());
                // The value parameter is added after the count, so the INSERT or UPDATE below
                // reuses both bound parameters; a null value is stored as DBNull.
                dbManager._sqlCommand.Parameters.AddWithValue("optionsValue", (object)options[key] ?? DBNull.Value);
                // Zero matching rows means the name is new and is inserted; if one or more rows
                // match, all of them are updated to the value.
                if (count == 0)
                    dbManager._sqlCommand.CommandText = "INSERT INTO CSSettings(OptionsName, OptionsValue) VALUES(:optionsName, :optionsValue)";
                else
                    dbManager._sqlCommand.CommandText = "UPDATE CSSettings SET OptionsValue = :optionsValue WHERE OptionsName = :optionsName";
                dbManager._sqlCommand.ExecuteNonQuery();
            }
            // Leaves the shared command without parameters for whatever runs on it next.
            dbManager._sqlCommand.Parameters.Clear();
        }

        private void WriteOptions(string optionsName, string optionsValue, DBManager dbManager)
        {
            // Parameters are added without a prior Clear, so this expects the shared command to
            // arrive with none bound.
            dbManager._sqlCommand.Parameters.AddWithValue("optionsName", (object)optionsName ?? DBNull.Value);
            dbManager._sqlCommand.CommandText = "SELECT COUNT(*) FROM CSSettings WHERE OptionsName = :optionsName";
            int count = Convert.ToInt32(dbManager._sqlCommand.ExecuteScalar());
            dbManager._sqlCommand.Parameters.AddWithValue("optionsValue", (object)optionsValue ?? DBNull.Value);
            if (count == 0)
                dbManager._sqlCommand.CommandText = "INSERT INTO CSSettings(OptionsName, OptionsValue) VALUES(:optionsName, :optionsValue)";
            else
                dbManager._sqlCommand.CommandText = "UPDATE CSSettings SET OptionsValue = :optionsValue WHERE OptionsName = :optionsName";
            dbManager._sqlCommand.ExecuteNonQuery();
            dbManager._sqlCommand.Parameters.Clear();
        }

		private void ReadOptions(Dictionary<string,string> options, DBManager dbManager)
		{
			dbManager._sqlCommand.CommandText = "SELECT * FROM CSSettings";
			dbManager._sqlDataAdapter.SelectCommand = dbManager._sqlCommand;
			dbManager._sqlDataAdapter.Fill(dbManager._dataSet);
			for (int i = 0; i < dbManager._dataSet.Tables[0].Rows.Count; i++)
			{
				DataRow r = dbManager._dataSet.Tables[0].Rows[i];
				// ToString turns a DBNull OptionsValue into an empty string; Dictionary.Add throws
				// ArgumentException if two rows share a name.
				options.Add(r["OptionsName"].ToString(), r["OptionsValue"].ToString());
			}
		}

		private void ReadOptions(string optionsName, out string optionsValue, DBManager dbManager)
		{
			dbManager._sqlCommand.Parameters.AddWithValue("optionsName", (object)optionsName ?? DBNull.Value);
			dbManager._sqlCommand.CommandText = "SELECT OptionsValue FROM CSSettings WHERE OptionsName = :optionsName";
			// A missing row yields null, which is turned into DBQueryException. A row whose value
			// is DBNull yields an empty string.
			object scalarValue = dbManager._sqlCommand.ExecuteScalar();
			optionsValue = scalarValue == DBNull.Value ? string.Empty : (string)scalarValue;
			dbManager._sqlCommand.Parameters.Clear();
			if (optionsValue == null)
				throw new DBQueryException(string.Format("Options not found: {0}", optionsName));
		}

		#endregion
	}
}
