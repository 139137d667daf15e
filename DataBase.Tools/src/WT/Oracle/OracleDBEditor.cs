/*
 * Creates, checks and repairs, deletes, and clears an Oracle schema by calling stored procedures
 * in the SYS_SETTING package, and seeds the built-in dictionary and settings rows. Each public
 * operation opens its own connection from ConnectionString, runs one or more procedures, and reads
 * their numeric output parameter vh_isError, where zero means success. CreateDB and CheckDB can
 * show a Yes/No message box and wait for the operator's answer before doing destructive or repair
 * work. Progress and errors go through the optional SendMessageFunction callback, and each
 * operation returns a WorkResult value. Exceptions never leave the public methods: they are
 * reported and turned into WorkResult.Error.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.OracleClient;
using Ralvatix.TDS.Tools;
using CSManager = Ralvatix.TDS.Tools.CSManager;
using DataBase.Tools.Resources;
using Ralvatix.Tools;

namespace DataBase.Tools.WT.Oracle
{
    /// <summary>
    /// Класс реализующий работу с базой данных Oracle Standart Edition
    /// </summary>
    public class OracleDBEditor : IDBEditor
    {
        #region Поля

        /// <summary>
        /// Holds the text that each public operation passes to a new OracleConnection. It stays
        /// null until the setter receives a non-empty value.
        /// </summary>
        private string              _connectionString;
        /// <summary>
        /// Optional callback used by SendMessage. While it is null, every status and error message
        /// is silently dropped.
        /// </summary>
        private CSManager.SendMessageDelegate _sendMessage;

        #endregion

        #region Свойства

        /// <summary>
        /// Строка подключения к базе
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return _connectionString;
            }

            // Null or empty values are ignored, so the previous connection string stays in effect
            // instead of being cleared.
            set
            {
                if (value != null &&
                    value.Length > 0)
                {
                    _connectionString = value;
                }
            }
        }

        /// <summary>
        /// Функция обратного вызова для передачи сообщений
        /// </summary>
        public CSManager.SendMessageDelegate SendMessageFunction
        {
            get
            {
                return _sendMessage;
            }

            set
            {
                _sendMessage = value;
            }
        }

        #endregion

        #region Реализация интерфейса

        /// <summary>
        /// Функция вызова функции обратного вызова
        /// </summary>
        private void SendMessage(string message, CSManager.MessageType eventsType)
        {
            // The null check lets the editor run with no listener attached.
            if (_sendMessage != null)
            {
                _sendMessage(message, eventsType);
            }
        }

        /// <summary>
        /// Добавление в созданную базу встроенных словарей значений
        /// </summary>
        /// <param name="sqlCommand"></param>
        private void AfterCreate(OracleCommand sqlCommand)
        {
            // Runs the seed inserts one at a time on the caller's command, whose connection must
            // already be open. In order, it adds 28 AttributeDictionary rows with TypeIDs 1–6,
            // 100–108 and 300–312, each with System = 1 and a Description equal to its Name, and
            // then eight CSSettings rows. If any insert throws, the remaining inserts are skipped
            // and the exception goes to the caller's catch blocks.
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(1 , 'Тип данных', 1, 'Тип данных')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(2 , 'Значение', 1,  'Значение')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(3 , 'Качество', 1,  'Качество')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(4 , 'Метка времени', 1,  'Метка времени')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(5 , 'Права доступа', 1,  'Права доступа')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(6 , 'Частота обновления', 1,  'Частота обновления')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(100 , 'Единицы измерения', 1,  'Единицы измерения')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(101 , 'Описание', 1,  'Описание')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(102 , 'High EU', 1,  'High EU')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(103 , 'Low EU', 1, 'Low EU')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(104 , 'Максимальное значение', 1, 'Максимальное значение')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(105 , 'Минимальное значение', 1, 'Минимальное значение')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(106 , 'Contact Close Label', 1, 'Contact Close Label')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(107 , 'Contact Open Label', 1, 'Contact Open Label')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(108 , 'Временная зона', 1, 'Временная зона')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(300 , 'Состояние условия', 1, 'Состояние условия')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(301 , 'Alarm Quick Help', 1, 'Alarm Quick Help')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(302 , 'Список областей тревоги', 1, 'Список областей тревоги')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(303 , 'Первичная зона тревоги', 1, 'Первичная зона тревоги')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(304 , 'Condition Logic', 1, 'Condition Logic')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(305 , 'Предел привышения', 1, 'Предел привышения')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(306 , 'Зона нечувствительности', 1, 'Зона нечувствительности')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(307 , 'HiHi Limit', 1, 'HiHi Limit')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(308 , 'Hi Limit', 1, 'Hi Limit')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(309 , 'Lo Limit', 1, 'Lo Limit')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(310 , 'LoLo Limit', 1, 'LoLo Limit')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(311 , 'Предел частоты изменения', 1, 'Предел частоты изменения')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(312 , 'Предел отклонения', 1, 'Предел отклонения')";
            sqlCommand.ExecuteNonQuery();
            // Settings values are stored as text, so flags are the strings 'True' or 'False' and
            // ports and counts are digit strings such as '8088'.
            sqlCommand.CommandText = "INSERT INTO CSSettings(OptionsName , OptionsValue) VALUES('TCPSystemUse' , 'True')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO CSSettings(OptionsName , OptionsValue) VALUES('TCPPort' , '8088')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO CSSettings(OptionsName , OptionsValue) VALUES('TCPUserUse' , 'False')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO CSSettings(OptionsName , OptionsValue) VALUES('HTTPSystemUse' , 'True')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO CSSettings(OptionsName , OptionsValue) VALUES('HTTPPort' , '8089')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO CSSettings(OptionsName , OptionsValue) VALUES('HTTPUserUse' , 'False')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO CSSettings(OptionsName , OptionsValue) VALUES('UseLogClear' , 'False')";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO CSSettings(OptionsName , OptionsValue) VALUES('LogMessageNumber' , '5000')";
            sqlCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Функция создания базы
        /// </summary>
        /// <returns></returns>
        public WorkResult CreateDB()
        {
            // Every branch inside the try assigns this variable before it is returned. The catch
            // blocks return Error directly without reading it.
            WorkResult resultOfWork;

            try
            {
                // The connection is disposed when the using block ends, so it is released even
                // when a step throws before the explicit Close.
                using (OracleConnection sqlConnect = new OracleConnection(ConnectionString))
                {
                    sqlConnect.Open();

                    // Counts the current user's tables, leaving out names that begin with X$ or
                    // Z$. The count decides whether a schema is treated as already present.
                    using (OracleCommand sqlCommand = new OracleCommand("select count(1) from user_tables where table_name not like 'X$%' and table_name not like 'Z$%'", sqlConnect))
                    {
                        // The scalar is compared as text with "25". Only that exact count leads to
                        // the recreate prompt. Any other count, such as 0 or 24, goes straight to
                        // the create procedure without asking.
                        if (sqlCommand.ExecuteOracleScalar().ToString().Equals("25"))
                        {
                            // Blocks until the operator answers. Yes rebuilds the schema through
                            // RecreateDB, and No leaves it untouched with the result Exists.
                            if (MessageBox.Show(Strings.MsgCreateText, Strings.MsgCreateCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification) == DialogResult.Yes)
                            {
                                int isError;

                                //создаем новую базу
                                using (OracleCommand recreateDB = new OracleCommand("SYS_SETTING.RecreateDB", sqlConnect))
                                {
                                    // StoredProcedure makes the command text a procedure name, and
                                    // parameters are bound by name, as with vh_isError.
                                    recreateDB.CommandType = CommandType.StoredProcedure;

                                    //исходящий параметр скрипта перестроения
                                    recreateDB.Parameters.Add("vh_isError", OracleType.Number, 4).Direction = ParameterDirection.Output;

                                    // The OracleString from ExecuteOracleNonQuery is not read.
                                    // Success or failure comes only from the vh_isError output
                                    // parameter.
                                    OracleString nonQuery;
                                    recreateDB.ExecuteOracleNonQuery(out nonQuery);
                                    // The parameter value is converted through its string form. A
                                    // value whose text is not an integer makes int.Parse throw,
                                    // and the general catch below then returns Error.
                                    isError = int.Parse(recreateDB.Parameters["vh_isError"].Value.ToString());
                                }

                                //результат выполнения перестроения
                                if (isError != 0)
                                {
                                    // A nonzero status, for example 1, means a failed rebuild. The
                                    // dictionary seeding below still runs, because it is skipped
                                    // only for Exists.
                                    resultOfWork = WorkResult.Error;
                                    SendMessage(Strings.DBCreateError, CSManager.MessageType.Error);
                                }
                                else
                                {
                                    resultOfWork = WorkResult.Complete;
                                    SendMessage(Strings.DBCreateComplete, CSManager.MessageType.Information);
                                }
                            }
                            else
                            {
                                // Declining the prompt sends no message. The caller learns the
                                // outcome only from the returned Exists.
                                resultOfWork = WorkResult.Exists;
                            }
                        }
                        else
                        {
                            //создаем базу
                            int isError;
                            // Runs when the table count is not 25. It creates the schema through
                            // CreateDB without any confirmation.
                            using (OracleCommand createDB = new OracleCommand("SYS_SETTING.CreateDB", sqlConnect))
                            {
                                createDB.CommandType = CommandType.StoredProcedure;

                                //параметры скрипта создания
                                createDB.Parameters.Add("vh_isError", OracleType.Number, 1).Direction = ParameterDirection.Output;

                                OracleString nonQuery;
                                createDB.ExecuteOracleNonQuery(out nonQuery);
                                // The status is read the same way as in the recreate branch: zero
                                // means success, and any other integer means failure.
                                isError = int.Parse(createDB.Parameters["vh_isError"].Value.ToString());
                            }

                            //результат создания
                            if (isError != 0)
                            {
                                // As with recreate, a failed create still moves on to dictionary
                                // seeding with the same open connection.
                                resultOfWork = WorkResult.Error;
                                SendMessage(Strings.DBCreateError, CSManager.MessageType.Error);
                            }
                            else
                            {
                                resultOfWork = WorkResult.Complete;
                                SendMessage(Strings.DBCreateComplete, CSManager.MessageType.Information);
                            }

                        }

                        //добавляем словари в базу
                        using (OracleCommand insertDictionaries = new OracleCommand(string.Empty, sqlConnect))
                        {
                            // This step runs after create and recreate, and is skipped when the
                            // operator answers No and the result is Exists. The
                            // inserts go through the same open connection. If an insert throws,
                            // the catch blocks below replace whatever result was already set with
                            // Error.
                            if (resultOfWork != WorkResult.Exists)
                                AfterCreate(insertDictionaries);
                        }
                        // Close is reached only when every step succeeded. On an exception, the
                        // using blocks dispose the connection instead.
                        sqlConnect.Close();
                    }
                }
            }
            catch (OracleException ex)
            {
                // Database errors report the driver message, send the general create-failed
                // message, and return Error. This overrides any result already set, including
                // Complete.
                SendMessage(string.Format(Strings.SqlQueryException, ex.Message, "SYS_SETTING.CreateDB"), CSManager.MessageType.Error);
                SendMessage(Strings.DBCreateError, CSManager.MessageType.Error);
                return WorkResult.Error;
            }
            catch (Exception ex)
            {
                // Catches every other exception, including a FormatException from int.Parse or an
                // error thrown inside AfterCreate, and also returns Error.
                SendMessage(string.Format(Strings.UnidentifiedError, ex.Message), CSManager.MessageType.Error);
                SendMessage(Strings.DBCreateError, CSManager.MessageType.Error);
                return WorkResult.Error;
            }

            // Reached only without an exception. The value is then Complete, Error or Exists, as
            // chosen in the branches above.
            return resultOfWork;
        }

        /// <summary>
        /// Сценарий проверки целостности базы
        /// </summary>
        /// <param name="restoreDB">Включить функцию восстановления</param>
        /// <returns>Результат выполнения</returns>
        public WorkResult CheckDB(bool restoreDB)
        {
            // Holds the outcome of the first check, which may later be replaced by the outcome of
            // the repair passes.
            WorkResult resultOfWork;

            try
            {
                using (OracleConnection sqlConnect = new OracleConnection(ConnectionString))
                {
                    // Opens one connection that serves both the initial check and any repair
                    // calls.
                    sqlConnect.Open();

                    int isError;

                    //проверяем базу
                    using (OracleCommand checkDB = new OracleCommand("SYS_SETTING.CheckDB", sqlConnect))
                    {
                        checkDB.CommandType = CommandType.StoredProcedure;

                        //параметры скрипта проверки
                        checkDB.Parameters.Add("vh_isError", OracleType.Number, 3).Direction = ParameterDirection.Output;
                        // vh_resurrect = 0 asks the procedure only to check the schema. The repair
                        // loop below passes 1 instead.
                        checkDB.Parameters.Add("vh_resurrect", OracleType.Number, 1).Value = 0;

                        OracleString nonQuery;
                        checkDB.ExecuteOracleNonQuery(out nonQuery);
                        // Zero means the check passed, and any other integer means the procedure
                        // found a problem.
                        isError = int.Parse(checkDB.Parameters["vh_isError"].Value.ToString());
                    }

                    //результат проверки
                    if (isError != 0)
                    {
                        // A failed check reports an error first and then moves on to the repair
                        // prompt.
                        resultOfWork = WorkResult.Error;
                        SendMessage(Strings.DBCheckError, CSManager.MessageType.Error);
                    }
                    else
                    {
                        resultOfWork = WorkResult.Complete;
                        SendMessage(Strings.DBCheckComplete, CSManager.MessageType.Information);
                    }

                    //проверяем необходимость и возможность восстановления
                    if (resultOfWork == WorkResult.Error)
                    {
                        // Shown only after a failed check. Yes starts the repair passes, and No
                        // keeps Error as the result.
                        if (MessageBox.Show(Strings.MsgCheckText, Strings.MsgCheckCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification) == DialogResult.Yes)
                        {
                            SendMessage(Strings.DBRestoreCheck, CSManager.MessageType.Information);
                            // Makes exactly three repair passes with no early exit. Each pass
                            // overwrites isError, so only the last status counts: statuses 5, 2
                            // and 0 give Complete, while 0, 0 and 3 give Error.
                            for (int i = 0; i < 3; i++)
                            {
                                //восстанавливаем базу
                                using (OracleCommand checkDB = new OracleCommand("SYS_SETTING.CheckDB", sqlConnect))
                                {
                                    checkDB.CommandType = CommandType.StoredProcedure;

                                    //параметры скрипта восстановлния с включенной функцией восстановления
                                    checkDB.Parameters.Add("vh_isError", OracleType.Number, 3).Direction = ParameterDirection.Output;
                                    // vh_resurrect = 1 tells CheckDB to repair as well as check.
                                    checkDB.Parameters.Add("vh_resurrect", OracleType.Number, 1).Value = 1;

                                    OracleString nonQuery;
                                    checkDB.ExecuteOracleNonQuery(out nonQuery);
                                    isError = int.Parse(checkDB.Parameters["vh_isError"].Value.ToString());
                                }
                            }

                            //результат восстановления
                            if (isError != 0)
                            {
                                // The final message reuses the check-error and check-complete
                                // texts, so a listener sees the same wording for check and repair
                                // outcomes.
                                resultOfWork = WorkResult.Error;
                                SendMessage(Strings.DBCheckError, CSManager.MessageType.Error);
                            }
                            else
                            {
                                resultOfWork = WorkResult.Complete;
                                SendMessage(Strings.DBCheckComplete, CSManager.MessageType.Information);
                            }
                        }
                    }

                    // Closes the connection only on the normal path. On an exception, disposal at
                    // the end of the using block releases it.
                    sqlConnect.Close();
                }
            }
            catch (OracleException ex)
            {
                // A database error during the check or any repair pass returns Error at once, and
                // any remaining passes do not run.
                SendMessage(string.Format(Strings.SqlQueryException, ex.Message, "SYS_SETTING.CreateDB"), CSManager.MessageType.Error);
                SendMessage(Strings.DBCheckError, CSManager.MessageType.Error);
                return WorkResult.Error;
            }
            catch (Exception ex)
            {
                // Also covers int.Parse failures on vh_isError, which end the method with Error.
                SendMessage(string.Format(Strings.UnidentifiedError, ex.Message), CSManager.MessageType.Error);
                SendMessage(Strings.DBCheckError, CSManager.MessageType.Error);
                return WorkResult.Error;
            }

            // Complete only when the first check passed or the last repair pass returned zero.
            return resultOfWork;
        }

        /// <summary>
        /// Удаление базы
        /// </summary>
        public WorkResult DeleteDB()
        {
            // Set from the DropDB status, or replaced by the catch blocks if an exception occurs.
            WorkResult resultOfWork;

            try
            {
                using (OracleConnection sqlConnect = new OracleConnection(ConnectionString))
                {
                    sqlConnect.Open();

                    int isError;

                    //удаляем базу
                    using (OracleCommand dalateDB = new OracleCommand("SYS_SETTING.DropDB", sqlConnect))
                    {
                        // Drops the schema through SYS_SETTING.DropDB. This method shows no
                        // confirmation prompt.
                        dalateDB.CommandType = CommandType.StoredProcedure;

                        //исходящий параметр скрипта удаления
                        dalateDB.Parameters.Add("vh_isError", OracleType.Number, 4).Direction = ParameterDirection.Output;

                        OracleString nonQuery;
                        dalateDB.ExecuteOracleNonQuery(out nonQuery);
                        // The status is parsed from text, so a non-integer value throws and ends
                        // in the general catch with Error.
                        isError = int.Parse(dalateDB.Parameters["vh_isError"].Value.ToString());
                    }

                    //результат удаления
                    if (isError != 0)
                    {
                        // In this method the message is sent before the result is assigned. The
                        // outcome is the same as in the other methods.
                        SendMessage(Strings.DBDeleteError, CSManager.MessageType.Error);
                        resultOfWork = WorkResult.Error;
                    }
                    else
                    {
                        SendMessage(Strings.DBDeleted, CSManager.MessageType.Information);
                        resultOfWork = WorkResult.Complete;
                    }

                    // Closes the connection only after a successful call. On an exception,
                    // disposal handles it.
                    sqlConnect.Close();
                }
            }
            catch (OracleException ex)
            {
                // A database error during the drop is reported with the delete-failed message and
                // returns Error.
                SendMessage(string.Format(Strings.SqlQueryException, ex.Message, "SYS_SETTING.CreateDB"), CSManager.MessageType.Error);
                SendMessage(Strings.DBDeleteError, CSManager.MessageType.Error);
                return WorkResult.Error;
            }
            catch (Exception ex)
            {
                // Any other exception, for example a parse failure on the status, also returns
                // Error.
                SendMessage(string.Format(Strings.UnidentifiedError, ex.Message), CSManager.MessageType.Error);
                SendMessage(Strings.DBDeleteError, CSManager.MessageType.Error);
                return WorkResult.Error;
            }

            // Reached only without an exception, with Complete or Error taken from the DropDB
            // status.
            return resultOfWork;
        }

        /// <summary>
        /// Очистка базы
        /// </summary>
        public WorkResult ClearDB()
        {
            // Set from the ClearDB status, or replaced by Error if the seeding that follows
            // throws.
            WorkResult resultOfWork;

            try
            {
                using (OracleConnection sqlConnect = new OracleConnection(ConnectionString))
                {
                    sqlConnect.Open();

                    int isError;

                    //удаляем все данные
                    using (OracleCommand clearDB = new OracleCommand("SYS_SETTING.ClearDB", sqlConnect))
                    {
                        // Removes data through SYS_SETTING.ClearDB, and the dictionaries are
                        // refilled afterwards on the same connection.
                        clearDB.CommandType = CommandType.StoredProcedure;

                        //исходящий параметр скрипта очистки
                        clearDB.Parameters.Add("vh_isError", OracleType.Number, 4).Direction = ParameterDirection.Output;
                        
                        OracleString nonQuery;
                        clearDB.ExecuteOracleNonQuery(out nonQuery);

                        // Zero means the clear succeeded, and any other integer is reported as a
                        // clean error.
                        isError = int.Parse(clearDB.Parameters["vh_isError"].Value.ToString());
                    }

                    //результат очистки
                    if (isError != 0)
                    {
                        // A nonzero status is only recorded here. The seeding below still runs
                        // after it.
                        resultOfWork = WorkResult.Error;
                        SendMessage(Strings.DBCleanError, CSManager.MessageType.Error);
                    }
                    else
                    {
                        resultOfWork = WorkResult.Complete;
                        SendMessage(Strings.DBCleanComplete, CSManager.MessageType.Information);
                    }

                    //заполняем словари
                    using (OracleCommand sqlCommand = new OracleCommand(string.Empty, sqlConnect))
                    {
                        // AfterCreate runs whatever the clear status was. If one of its inserts
                        // throws, the catch blocks return Error even when the clear itself
                        // reported success.
                        AfterCreate(sqlCommand);
                    }

                    // Closes the connection on the normal path. Otherwise disposal at the end of
                    // the using block releases it.
                    sqlConnect.Close();
                }
            }
            catch (OracleException ex)
            {
                // Covers database errors from the clear procedure and from the seed inserts alike,
                // returning Error.
                SendMessage(string.Format(Strings.SqlQueryException, ex.Message, "SYS_SETTING.CreateDB"), CSManager.MessageType.Error);
                SendMessage(Strings.DBCleanError, CSManager.MessageType.Error);
                return WorkResult.Error;
            }
            catch (Exception ex)
            {
                // Covers every other exception, including parse failures on vh_isError, and
                // returns Error.
                SendMessage(string.Format(Strings.UnidentifiedError, ex.Message), CSManager.MessageType.Error);
                SendMessage(Strings.DBCleanError, CSManager.MessageType.Error);
                return WorkResult.Error;
            }

            // Reached only without an exception. The value reflects the ClearDB status alone,
            // since a successful seeding does not change it.
            return resultOfWork;
        }
        #endregion
    }
}
