/*
 * Stores and reads named text settings in the CSSettings table on SQL Server. Each public method
 * passes a callback to InitConnection, which hands it a DBManager; the private overloads then work
 * through that manager's shared command, adapter and dataset. Writes are upserts: a COUNT query on
 * the name decides between INSERT and UPDATE, and both statements reuse the same bound parameters.
 * Reads either copy the whole table into a dictionary or fetch one value, throwing
 * DBQueryException when the name has no row.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Ralvatix.Tools;
using DataBase.Tools.Exceptions;
using Ralvatix.ControlService.DBSettingsInterfaces;

namespace DataBase.Tools.WT.MSSQL.Managers
{
    /// <summary>
    /// Контроллер, обеспечивающий связь между базой данных и функциями доступа.
    /// Данный класс описывает функции доступа к базе данных службы центрального управления
    /// реализованной на Microsoft SQL Server
    /// </summary>
    internal class SQLCSSettingsDBManager : SQLCommonDBManager, ICSSettingsDBManager
    {
        /// <summary>
        /// Every pair in the dictionary is written through one DBManager, so all the upserts run
        /// inside a single InitConnection call.
        /// </summary>
        public void WriteOptions(Dictionary<string, string> options)
        {
            InitConnection((dbComp) =>
                WriteOptions(options, dbComp));
        }
        public void WriteOptions(string optionsName, string optionsValue)
        {
            InitConnection((_bdComp) =>
                WriteOptions(optionsName, optionsValue, _bdComp));
        }

        /// <summary>
        /// The callback fills the dictionary through the closure, and it is returned once
        /// InitConnection comes back; it stays empty if the table has no rows.
        /// </summary>
        public Dictionary<string, string> ReadOptions()
        {
            var options = new Dictionary<string, string>();
            InitConnection((_bdComp) =>
                ReadOptions(options, _bdComp));
            return options;
        }

        public string ReadOptions(string optionsName)
        {
            // The private overload assigns this value through out, and a missing name throws
            // instead of returning the empty string.
            string optionsValue = string.Empty;
            InitConnection((_bdComp) =>
                ReadOptions(optionsName, out optionsValue, _bdComp));
            return optionsValue;
        }

        #region Appropriates methods
        private void WriteOptions(Dictionary<string, string> options, DBManager dbManager)
        {
            int cnt;
            foreach (var op in options.Keys)
            {
                // The command is shared, so the previous key's parameters are removed before this
                // key's are bound.
                dbManager._sqlCommand.Parameters.Clear();
                dbManager._sqlCommand.Parameters.AddWithValue("@optionsName", op);
                // A null value is stored as an empty string; keys cannot be null because
                // Dictionary rejects null keys.
                dbManager._sqlCommand.Parameters.AddWithValue("@optionsValue", options[op] ?? string.Empty);
                dbManager._sqlCommand.CommandText = "SELECT COUNT(*) FROM CSSettings WHERE OptionsName = @optionsName";
                // The COUNT uses only @optionsName, but @optionsValue is bound now so that the
                // INSERT or UPDATE chosen next can run on the same parameters. For example,
                // writing {"Port":"80"} when Port already exists gives cnt 1 and runs the UPDATE.
                cnt = (int) dbManager._sqlCommand.ExecuteScalar();
                if (cnt == 0)
                {
                    dbManager._sqlCommand.CommandText = "INSERT INTO CSSettings(OptionsName, OptionsValue) VALUES(@optionsName, @optionsValue)";
                }
                else
                {
                    dbManager._sqlCommand.CommandText = "UPDATE CSSettings SET OptionsValue = @optionsValue WHERE OptionsName = @optionsName";
                }
                dbManager._sqlCommand.ExecuteNonQuery();
            }
            // The shared command is left with no parameters for whatever runs on it next.
            dbManager._sqlCommand.Parameters.Clear();
        }

        private void WriteOptions(string optionsName, string optionsValue, DBManager dbManager)
        {
            dbManager._sqlCommand.Parameters.Clear();
            // A null name becomes an empty string, so it matches the row whose name is empty.
            dbManager._sqlCommand.Parameters.AddWithValue("@optionsName", optionsName ?? string.Empty);
            dbManager._sqlCommand.Parameters.AddWithValue("@optionsValue", optionsValue ?? string.Empty);
            dbManager._sqlCommand.CommandText = "SELECT COUNT(*) FROM CSSettings WHERE OptionsName = @optionsName";
            if ((int) dbManager._sqlCommand.ExecuteScalar() == 0)
            {
                dbManager._sqlCommand.CommandText = "INSERT INTO CSSettings(OptionsName, OptionsValue) VALUES(@optionsName, @optionsValue)";
            }
            else
            {
                dbManager._sqlCommand.CommandText = "UPDATE CSSettings SET OptionsValue = @optionsValue WHERE OptionsName = @optionsName";
            }
            dbManager._sqlCommand.ExecuteNonQuery();
            dbManager._sqlCommand.Parameters.Clear();
        }

        private void ReadOptions(Dictionary<String, String> options, DBManager dbManager)
        {
            // Every row is loaded. options.Add throws ArgumentException if two rows share a name
            // or the dictionary already holds that key.
            dbManager._sqlCommand.CommandText = "SELECT * FROM CSSettings";
            dbManager._sqlDataAdapter.SelectCommand = dbManager._sqlCommand;
            dbManager._sqlDataAdapter.Fill(dbManager._dataSet);
            for (int i = 0; i < dbManager._dataSet.Tables[0].Rows.Count; i++)
            {
                var dr = dbManager._dataSet.Tables[0].Rows[i];
                // ToString turns a DBNull column into an empty string.
                options.Add(dr["OptionsName"].ToString(), dr["OptionsValue"].ToString());
            }
        }

        private void ReadOptions(string optionsName, out string optionsValue, DBManager dbManager)
        {
            dbManager._sqlCommand.Parameters.Clear();
            dbManager._sqlCommand.Parameters.AddWithValue("@optionsName", optionsName ?? string.Empty);
            dbManager._sqlCommand.CommandText = "SELECT OptionsValue FROM CSSettings WHERE OptionsName = @optionsName";
            // ExecuteScalar returns null when no row matches, and that null is what triggers the
            // exception below.
            optionsValue = (string) dbManager._sqlCommand.ExecuteScalar();
            dbManager._sqlCommand.Parameters.Clear();
            // Parameters are cleared before the throw, so the shared command is left without them
            // even when the name is missing.
            if (optionsValue == null)
            {
                throw new DBQueryException(string.Format("Options not found: {0}", optionsName));
            }
        }
        #endregion       
    }
}
