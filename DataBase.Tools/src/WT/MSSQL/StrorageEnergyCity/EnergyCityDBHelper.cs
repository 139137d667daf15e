/*
 * Handles setup of the MSSQL storage: checking that the database exists, creating it through
 * EnergyCityStorage, checking its structure with the CheckTables stored procedure, and building
 * the structure from a fixed batch of scripts. Each method creates its own MsSqlDbHelper from the
 * connection string, so no connection or state is shared between calls. Every entry point rejects
 * a null or empty connection string with ArgumentEmptyException before it touches the server. A
 * structure check first makes sure the CheckTables procedure exists, creating it if needed, and
 * then treats any row returned by the CheckTables query as a sign that the structure is
 * incomplete.
 */
namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;

    using Ralvatix.Tools;

    using Resources;

    using Strings = Resources.Strings;

    public class EnergyCityDBHelper
    {
        #region public methods



        /// <summary>
        /// The existence test itself is delegated to MsSqlDbHelper.IsDataBaseExist once the helper
        /// has been initialized.
        /// </summary>
        public Boolean DoesDataBaseExist(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentEmptyException(Strings.ConnectionStringIsEmpty);
            }

            var sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(connectionString);

            return sqlHelper.IsDataBaseExist();
        }
        public void CreateDataBaseAndStructure(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentEmptyException(Strings.ConnectionStringIsEmpty);
            }

            // EnergyCityStorage has to be initialized with the connection string before
            // CreateDataBaseAndStructure is called on it.
            var storage = new EnergyCityStorage();
            storage.Initialize(connectionString);

            storage.CreateDataBaseAndStructure();
        }



        /// <summary>
        /// Check whether the database structure exists
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        public Boolean DoesDataBaseStructureExist(string connectionString)
        {
            // Every failure in this block, including an ArgumentEmptyException from the nested
            // calls when the string is empty, ends up wrapped in EnergyCityException with the
            // ExecuteProcedureCheckTable code.
            try
            {
                // If there is no stored procedures then create them
                if (!DoStoredProceduresExist(connectionString))
                {
                    // CreateCheckTablesProcedure ignores SqlException. If creation fails, the
                    // check below fails too, and its SqlException handler turns that into false.
                    CreateCheckTablesProcedure(connectionString);
                }

                // Passing false makes ExecuteCheckTablesProcedure rethrow non-SQL exceptions
                // unchanged, so they are wrapped exactly once, by the catch below.
                Boolean returnValue = ExecuteCheckTablesProcedure(connectionString, false);
                return returnValue;
            }
            catch (Exception ex)
            {
                throw new EnergyCityException(EnergyCityError.ExecuteProcedureCheckTable, ex);
            }       
        }

        /// <summary>
        /// Create structure of DB
        /// </summary>
        /// <param name="connectionString">Connection string of the database</param>
        public void CreateDataBaseStructure(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentEmptyException(Strings.ConnectionStringIsEmpty);
            }

            // Extract the database name from the connection string
            var ConnectionStringBuilder = new SqlConnectionStringBuilder(connectionString);
            // InitialCatalog is an empty string when the connection string names no database, and
            // that empty name is then formatted into every script below.
            string dbName = ConnectionStringBuilder.InitialCatalog;

            string useDataBase = String.Format( EnergyCityQuery.UseDataBase, dbName);
            string setRecoverySimple = String.Format(EnergyCityQuery.SetRecoverySimple, dbName);
            string setRecoverySimpleSetFilegrowth = String.Format(EnergyCityQuery.SetRecoverySimpleSetFilegrowth, dbName, dbName );
            string setRecoverySimpleSetFileLogGrowth = String.Format(EnergyCityQuery.SetRecoverySimpleSetFileLogGrowth, dbName, dbName);

            string createTablesAndIndex = EnergyCityQuery.CreateTablesAndIndex;
            string createTriggerVerifyDataType = EnergyCityQuery.CreateTriggerVerifyDataType;
            string createTriggerReplCount = EnergyCityQuery.CreateTriggerReplCount;
            string createFunctions = EnergyCityQuery.CreateFunctions;
            // The order matters. The USE statement comes first so that every later script runs in
            // the target database; the recovery and file-growth settings follow; tables and
            // indexes are created before the triggers defined on them; and the functions come last
            // before the procedures.
            List<string> queryCommands = new List<string> { useDataBase, setRecoverySimple, setRecoverySimpleSetFilegrowth, setRecoverySimpleSetFileLogGrowth, 
                                                            createTablesAndIndex, createTriggerVerifyDataType, createTriggerReplCount, createFunctions };
            // The procedure bodies are appended in the order in which the returned dictionary
            // enumerates its values.
            queryCommands.AddRange(EnergyCityStorage.GetBodiesAllStoredProcedures("CheckTables").Values);

            var sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(connectionString);

            sqlHelper.ExecuteNonQuery(false, queryCommands);
        }

        #endregion public methods

        #region private static methods

        /// <summary>
        /// Returns true only when the CheckTables query returns no rows. Any returned row, or any
        /// SqlException, gives false. Other exceptions are wrapped in EnergyCityException when
        /// isGenerateEnergyCityException is true and rethrown unchanged otherwise.
        /// </summary>
        static private Boolean ExecuteCheckTablesProcedure(string connectionString, bool isGenerateEnergyCityException)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentEmptyException(Strings.ConnectionStringIsEmpty);
            }

            try
            {
                var sqlHelper = new MsSqlDbHelper();
                sqlHelper.Initialize(connectionString);

                IEnumerable<object[]> arrayObjects = sqlHelper.ExecuteReader(EnergyCityQuery.CheckTables);

                // Any() starts enumerating the reader result inside this try block, so errors from
                // the query are caught by the handlers below.
                if (arrayObjects.Any()) return false;
            }
            catch (SqlException)
            {
                return false;

            }
            catch (Exception ex)
            {
                if (isGenerateEnergyCityException)
                {
                    throw new EnergyCityException(EnergyCityError.ExecuteProcedureCheckTable, ex);
                }
                throw;
            }

            return true;
        }
        #endregion private static methods

        #region private methods

        /// <summary>
        /// Check whether the database contains all the stored procedures needed
        /// </summary>
        private Boolean DoStoredProceduresExist(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentEmptyException(Strings.ConnectionStringIsEmpty);
            }

            // Create a list of stored procedure names
            var allProcedures = new[]
                            {
                                "CheckTables",
                            };

            // Check if all the stored procedures exist in the database
            IEnumerable<Boolean> flags = this.DoProceduresExistExecuteQuery(allProcedures, connectionString);
            // Contains stops consuming the lazy sequence at the first false, so procedures after a
            // missing one are never queried. With the single name above, exactly one query runs.
            return !flags.Contains(false);
        }

        private IEnumerable<Boolean> DoProceduresExistExecuteQuery(IEnumerable<string> proceduresNames, string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentEmptyException(Strings.ConnectionStringIsEmpty);
            }
            var sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(connectionString);

            // Only the parameter names are formatted into the query text. The procedure name and
            // the type "P" are passed as SQL parameter values.
            var query = String.Format(EnergyCityQuery.ExistDatabaseObject, "@ObjectName", "@ObjectType");
            
            // Loop through the stored procedures in the list of procedures
            foreach (string procedureName in proceduresNames)
            {
                SqlParameterInfo[] prms = 
                {
                    new SqlParameterInfo("@ObjectName", SqlDbType.NVarChar, procedureName),
                    new SqlParameterInfo("@ObjectType", SqlDbType.NVarChar, "P"),
                };

                // The unboxing cast throws if the scalar is null or is not an Int32. Inside
                // DoesDataBaseStructureExist, that exception ends up wrapped in
                // EnergyCityException.
                Int32 objectExists = (Int32)sqlHelper.ExecuteScalar(query, prms);
                // Each query runs only when the caller asks for the next flag, and all the queries
                // reuse the one helper created above.
                yield return objectExists != 0;
            }
        }

        static private void CreateCheckTablesProcedure(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentEmptyException(Strings.ConnectionStringIsEmpty);
            }

            var sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(connectionString);

            // this s.p. need to check DB created or
            try
            {

                // The creation script is run through ExecuteReader. A SqlException is swallowed,
                // which leaves the later CheckTables call to decide the outcome; any other
                // exception is wrapped with the CreateProcedureCheckTable code.
                sqlHelper.ExecuteReader(EnergyCityQuery.CreateProcedureCheckTables);

            }
            catch (SqlException)
            {
                return;
            }
            catch (Exception ex)
            {
                throw new EnergyCityException(EnergyCityError.CreateProcedureCheckTable, ex);
            }
        }

        /// <summary>
        /// Unlike CreateCheckTablesProcedure, this method wraps SqlException too, using the
        /// CreateProcedureCreateTable code.
        /// </summary>
        private static void CreateCreateTableProcedure(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentEmptyException(Strings.ConnectionStringIsEmpty);
            }

            var sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(connectionString);

            try
            {

                sqlHelper.ExecuteReader(EnergyCityQuery.CreateProcedureCreateTable);

            }
            catch (Exception ex)
            {
                throw new EnergyCityException(EnergyCityError.CreateProcedureCreateTable, ex);
            }
        }

        /// <summary>
        /// Every exception from the script, including SqlException, is wrapped with the
        /// CreateProcedureRemoveOldTable code.
        /// </summary>
        private static void CreateRemoveOldTablesProcedure(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentEmptyException(Strings.ConnectionStringIsEmpty);
            }

            var sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(connectionString);

            try
            {

                sqlHelper.ExecuteReader(EnergyCityQuery.CreateProcedureRemoveOldTable);

            }
            catch (Exception ex)
            {
                throw new EnergyCityException(EnergyCityError.CreateProcedureRemoveOldTable, ex);
            }
        }
        #endregion
    }
}
