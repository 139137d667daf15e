using System;
using System.Data.Common;
using System.Data.OracleClient;
using Ralvatix.Tools.Utilities;
using DataBase.Tools.Exceptions;

namespace DataBase.Tools.WT.Oracle
{
    internal class OracleDBHelper
    {
        private string m_connectionString;

        protected string DBConnectionString
        {
            get { return m_connectionString; }
            // Null or empty values are ignored, so the previous connection string stays in place.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    m_connectionString = value;
                }
            }
        }

        /// <summary>
        /// Проверить на существование таблицы
        /// </summary>
        /// <param name="oracleCommand">Команда</param>
        /// <param name="tableName">Имя таблицы</param>
        /// <returns>true - существует</returns>
        protected bool IsTableExists(OracleCommand oracleCommand, string tableName)
        {
            Constraints.CheckNotNull(oracleCommand, "oracleCommand");
            // An empty name is reported under the parameter name "constraintName", not
            // "tableName".
            Constraints.CheckNotNullOrEmpty(tableName, "constraintName");
            //--Существование в базе данных таблицы с именем tableName
            return ExecuteExistsQuery(oracleCommand,
                                      "SELECT COUNT(*) FROM user_tables WHERE table_name = UPPER (:objectName)",
                                      tableName);
        }

        /// <summary>
        /// Проверить на существование индекса
        /// </summary>
        /// <param name="oracleCommand">Команда</param>
        /// <param name="indexName">Имя индекса</param>
        /// <returns>true - существует</returns>
        protected bool IsIndexExists(OracleCommand oracleCommand, string indexName)
        {
            Constraints.CheckNotNull(oracleCommand, "oracleCommand");
            // An empty name is reported under the parameter name "constraintName", not
            // "indexName".
            Constraints.CheckNotNullOrEmpty(indexName, "constraintName");
            //--Существование в базе данных индекса с именем indexName
            return ExecuteExistsQuery(oracleCommand,
                                      "SELECT COUNT(*) FROM user_indexes WHERE index_name = UPPER (:objectName)",
                                      indexName);
        }

        /// <summary>
        /// Проверить на существование ограничения целосности
        /// </summary>
        /// <param name="oracleCommand">Команда</param>
        /// <param name="constraintName">Имя ограничения</param>
        /// <returns>true - существует</returns>
        protected bool IsConstraintsExists(OracleCommand oracleCommand, string constraintName)
        {
            Constraints.CheckNotNull(oracleCommand, "oracleCommand");
            Constraints.CheckNotNullOrEmpty(constraintName, "constraintName");
            //--Существование в базе данных ограничения с именем constraintName
            return ExecuteExistsQuery(oracleCommand,
                                      "SELECT COUNT(*) FROM user_constraints WHERE constraint_name = UPPER (:objectName)",
                                      constraintName);
        }

        /// <summary>
        /// Проверить на существование последовательности
        /// </summary>
        /// <param name="oracleCommand">Команда</param>
        /// <param name="sequenceName">Имя последовательности</param>
        /// <returns>true - существует</returns>
        protected bool IsSequenceExists(OracleCommand oracleCommand, string sequenceName)
        {
            Constraints.CheckNotNull(oracleCommand, "oracleCommand");
            // An empty name is reported under the parameter name "constraintName", not
            // "sequenceName".
            Constraints.CheckNotNullOrEmpty(sequenceName, "constraintName");
            //--Существование в базе данных последовательности с именем sequenceName
            return ExecuteExistsQuery(oracleCommand,
                                      "SELECT COUNT(*) FROM SYS.user_sequences WHERE sequence_name = UPPER (:objectName)",
                                      sequenceName);
        }

        /// <summary>
        /// Выполнить запрос проверки существования объекта с параметром имени
        /// </summary>
        /// <param name="oracleCommand">Команда</param>
        /// <param name="query">Текст запроса</param>
        /// <param name="objectName">Имя объекта</param>
        /// <returns>true - существует</returns>
        private static bool ExecuteExistsQuery(OracleCommand oracleCommand, string query, string objectName)
        {
            // The name is bound as a parameter, and the query compares it with UPPER, so the check
            // matches Oracle's default upper-case object names.
            OracleParameter parameter = new OracleParameter("objectName", objectName);
            oracleCommand.CommandText = query;
            oracleCommand.Parameters.Add(parameter);
            try
            {
                // Only a count of exactly 1 means the object exists, so a count of 0 or of 2 or
                // more gives false.
                return (oracleCommand.ExecuteScalar().ToString().Equals("1"));
            }
            finally
            {
                // The parameter is removed even when the query throws, so the shared command can
                // be reused with a new parameter of the same name.
                oracleCommand.Parameters.Remove(parameter);
            }
        }

       
        /// <summary>
        /// Открыть соединение
        /// </summary>
        /// <returns>Соединение</returns>
        protected OracleConnection OpenConnection()
        {
            Constraints.CheckNotNullOrEmpty(this.DBConnectionString, "DBConnectionString");
            OracleConnection conn = new OracleConnection(this.DBConnectionString);

            try
            {
                conn.Open();
            }
            catch (DbException ex)
            {
                // The connection is closed before wrapping the error, so a failed open does not
                // keep it. The DbException is passed on as the inner exception.
                conn.Close();
                throw new DBConnectionErrorException(string.Format("{0} Error:{1}", conn.DataSource, ex.Message), ex);
            }
            return conn;
        }

        /// <summary>
        /// Открыть соединение
        /// </summary>
        /// <param name="connectionString">строка соединения</param>
        /// <returns>Соединение</returns>
        protected OracleConnection OpenConnection(string connectionString)
        {
            Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");
            OracleConnection conn = new OracleConnection(connectionString);

            try
            {
                conn.Open();
            }
            catch (DbException ex)
            {
                conn.Close();
                // The message names the data source of the connectionString argument.
                throw new DBConnectionErrorException(string.Format("{0} Error:{1}", conn.DataSource, ex.Message), ex);
            }
            return conn;
        }

        /// <summary>
        /// Проверка выбранного значения на отсутствие
        /// </summary>
        /// <param name="value">значение</param>
        /// <returns> true - если нету значения</returns>
        protected static bool CheckValueNull(object value)
        {
            // Both DBNull and a null reference count as no value.
            return DBNull.Value.Equals(value) || value == null;
        }
    }
}
