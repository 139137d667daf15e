/*
 * Decides whether an MS SQL database named by a connection string can serve as an EnergyCity data
 * store, creates or upgrades its schema from .sql files in a Scripts\EnergyCity folder, and passes
 * data on to a trend writer and a current-data writer. ComplexCheckAndUpdateDataBase is the
 * central check. It rejects databases of other formats and reads the schema version from the
 * WtVersionBD function. It then accepts the database, runs one of two upgrade paths, creates the
 * schema or reports an error, optionally through message boxes. Static helpers each open their own
 * MsSqlDbHelper, while instance methods share m_sqlHelper, so an Initialize overload must bind it
 * before those methods run. The two-argument Initialize loads interval and batch settings, creates
 * both writers and relays their events through this class's own events; Dispose detaches and
 * disposes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DataBase.Tools.WT.Data;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using DataBase.Tools.WT.MSSQL.StorageVersion12;
using Ralvatix.DataBase;

namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
    /// <summary>
    /// Хранилище энерджисити
    /// </summary>
    public class EnergyCityStorage : IWTStorageVersion, IDisposable
    {
        #region public fields
        /// <summary>
        /// Identifier of this storage kind, returned by StorageNumber; LoadSettings ignores a
        /// settings string whose StorageVersion differs from this value.
        /// </summary>
        public const string KeeperVersion = "StorageEnergyCity";
        /// <summary>
        /// Option names that LoadSettings looks up in the settings string. RecordsCount is handed
        /// to the trend writer's constructor. The two TimeWait options are parsed as DateTime
        /// values, and only their hours, minutes and seconds become the writers' periods.
        /// </summary>
        public const string RecordsCountAttributeName = "RecordsCount";
        public const string TimeWaitTrendAttributeName = "TimeWaitTrend";
        public const string TimeWaitCurrentAttributeName = "TimeWaitCurrent";
        #endregion



        #region private fields

        /// <summary>
        /// Connection helper shared by the instance methods. Each Initialize overload,
        /// CheckStructure and IsExistDataBase rebind it to a new connection string. Schema creation
        /// and the missing-procedure step read the database name back from its ConnectionString.
        /// </summary>
        private readonly MsSqlDbHelper m_sqlHelper;
        /// <summary>
        /// Timeout argument passed to ExecuteScalar for the detection and version queries.
        /// </summary>
        private const int ExtendedTimeOut = 300;
        /// <summary>
        /// Both writers are created only by the two-argument Initialize and are null until then.
        /// Dispose and both IsDataForWrite properties allow for null, but AddDataForWrite does not.
        /// </summary>
        private EnergyCityTrendDataWriter _mTrendDataWriter;
        private EnergyCityCurrentDataWriter _mCurrentDataWriter;
        /// <summary>
        /// Set by SetDefaultSettings or LoadSettings; the date part of the two DateTime fields is
        /// never read.
        /// </summary>
        private int m_recordsCount;
        private DateTime m_timeWaitTrendData;
        private DateTime m_timeWaitCurrentData;
        /// <summary>
        /// Version string that the accepted schema reports through WtVersionBD. IsNewerVersionBD
        /// and IsLessVersionBD compare other versions to it character by character, so only strings
        /// of its length, six characters, are compared at all.
        /// </summary>
        private const string LastVersionEnergyCityBD = "EC 1.3";
        /// <summary>
        /// A database reporting exactly this version takes the shorter UpdateDbEG12ToEG13 path;
        /// every other older version goes through UpdateDB.
        /// </summary>
        private const string EG12VersionEnergyCityBD = "EC 1.2";
        #endregion

        #region public methods

        public EnergyCityStorage()
        {
            // Defaults are applied at construction, so the fields hold usable values even if
            // LoadSettings later skips or rejects the settings string.
            m_sqlHelper = new MsSqlDbHelper();
            SetDefaultSettings();
        }

        /// <summary>
        /// Определяет, корректной ли структурой базы данных вызова частных методов, зависящих от конкректной редакции
        /// <param name="connectionString">Строка соединения к БД</param>
        /// <returns>Является ли корректной структурой базы данных вызова частных методов, зависящих от конкректной редакции</returns>
        /// </summary>
        public bool CheckStructure(string connectionString)
        {
            // The structure is checked first. Only then are the missing stored procedures
            // from the script folder added.
            m_sqlHelper.Initialize(connectionString);
            string errMessage;
            // The structure check runs in inspection-only mode, with no message boxes, no update
            // and the start-project flag set. A database without the schema or with an old version
            // is therefore rejected here rather than changed. The reason text is discarded.
            if (!IsCorrectStructureEC(connectionString, out errMessage))
            {
                return false;
            }
            // Reached only for a database that passed the check; it needs m_sqlHelper to be bound,
            // as done above, because it takes the database name from that connection string.
            CheckIfNotExistStoredProceduresThenAddIts();
            return true;
        }

        /// <summary>
        /// Определяет, корректную ли структуру базы данных содержит данная БД
        /// <param name="connectionString">Строка соединения к БД</param>
        /// <param name="errMessage">Возникшее исключение при неправильной стуктуре БД</param>
        /// <returns>Является ли данная БД корректной структурой для EnergyCity</returns>
        /// </summary>
        public static bool IsCorrectStructureEC(string connectionString, out string errMessage)
        {
            try                                                                                                        
            {
                string message;
                // The arguments false, false and true mean no message boxes, no upgrade and
                // project-start mode, so the call only inspects the database. A true result means
                // the database is usable; otherwise message carries the reason.
                bool result = ComplexCheckAndUpdateDataBase(false, false, true, connectionString, out message);
                if (result)
                {
                    errMessage = string.Empty;
                    return true;
                }
                errMessage = message;
                return false;
            }
            catch (Exception ex)
            {
                // Exceptions escaping the check become a false result carrying the exception
                // message, so callers see failures only through the return value and errMessage.
                errMessage = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Выполняет процедуру CheckTables и проверяет, что трендовые и текущие таблицы удовлетворяют требуемой структуре
        /// </summary>
        /// <param name="connectionString">Строка соединения к БД</param>
        /// <param name="isGenerateEnergyCityException">Генерировать ли исключения при ошибках на сервере или передавать их во вне</param>
        /// <returns>Удовлетворяет ли БД требуемой структуре</returns>
        private static bool ExecuteProcedureCheckTables(string connectionString, bool isGenerateEnergyCityException)
        {
            // The CheckTables query is treated as a list of violations: any returned row makes the
            // result false, and an empty result makes it true.
            string query = EnergyCityQuery.CheckTables;
            try                                                                                                        
            {
                // A fresh helper is created from the connection string, so this static method does
                // not depend on any instance having been initialized.
                var sqlHelper = new MsSqlDbHelper();
                sqlHelper.Initialize(connectionString);
                var dataExis = sqlHelper.ExecuteReader(query);
                if (dataExis.Any())
                {
                    return false;
                }
            }

            catch (Exception ex)
            {
                // With the flag set, the failure is wrapped in an EnergyCityException; otherwise
                // the original exception is rethrown unchanged. ComplexCheckAndUpdateDataBase
                // passes false and catches every exception itself.
                if (isGenerateEnergyCityException)
                {
                    throw new EnergyCityException(EnergyCityError.ExecuteProcedureCheckTable, ex);
                }
                throw;
            }
            return true;
        }

        /// <summary>
        /// Проверяет наличие необходимых хранимых процедур на сервере
        /// <param name="connectionString">Строка соединения к БД</param>
        /// <param name="allProceduresExists">Есть ли все необходимые хранимые процедуры на сервере</param>
        /// <returns>Есть ли в базе нужная структура или её нет</returns>
        /// </summary>
        private static bool CheckStoredProcedures(out bool allProceduresExists, string connectionString)
        {
            // Only one procedure name is listed, so both outputs agree. allProceduresExists is
            // true when any listed procedure exists, and the return value is true when none is
            // missing.
            var procNames=new[] { "CheckTables" };
            var existProcedures = IsProceduresExist(procNames, connectionString);
            // Copying into a list runs the deferred IsProceduresExist iterator once. The two
            // Contains calls then read the stored results instead of querying the server again.
            var existProceduresList= new List<bool>(existProcedures);
            allProceduresExists = existProceduresList.Contains(true);
            return !existProceduresList.Contains(false);
        }

        /// <summary>
        /// Проверяет принадлежит ли БД к энерго круг бд
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="errorMessage"></param>
        /// <returns> true - да, нет</returns>
        public static bool DataBaseIsEnergoRalvatix(string connectionString, out string errorMessage)
        {
            try
            {
                var sqlHelper = new MsSqlDbHelper();
                sqlHelper.Initialize(connectionString);
                // The scalar is cast to int, so the query must return an integer. A nonzero value
                // means the database belongs to the other product, and
                // ComplexCheckAndUpdateDataBase rejects it at once.
                var resultScalar = (int)sqlHelper.ExecuteScalar(ExtendedTimeOut, EnergyCityQuery.CheckIfDataBaseIsSelmeNix, null);
                errorMessage = string.Empty;
                return resultScalar != 0;
            }
            catch (Exception e)
            {
                // Any failure, including a null or non-integer scalar that breaks the cast, is
                // logged and returned as false with the message set. Callers therefore test
                // errorMessage before the result to tell an error from a plain no.
                DataBaseLog.Trace.TraceData(TraceEventType.Error,0,"DataBaseIsEnergoRalvatix",e);
                errorMessage = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Сравнивает версию БД, переданной в функцию, с последней версией, полученной из переменной LastVersionEnergyCityBD
        /// </summary>
        /// <param name="versionForCheck">Проверяемая версия</param>
        /// <returns>true - проверяемая версия старше последней версии, false - младше или такой же</returns>
        public static bool IsNewerVersionBD(string versionForCheck)
        {
            try
            {
                
                // A null, empty or differently sized string is never newer. For example, EC 1.10
                // has seven characters, so both comparisons return false and
                // ComplexCheckAndUpdateDataBase reports an unknown structure.
                if (string.IsNullOrEmpty(versionForCheck) || versionForCheck.Length != LastVersionEnergyCityBD.Length)
                {
                    return false;
                }

                for (int i = 0; i < versionForCheck.Length; i++)
                {
                    int versionNum;
                    int lastVersionNum;
                    // Returns true at a position where the characters differ, both are digits and
                    // the checked digit is larger; differing non-digit characters are skipped.
                    // Example: EC 1.4 against EC 1.3 differs only in the last character, 4 > 3, so
                    // the result is true, while EC 1.2 gives false.
                    if (!versionForCheck[i].Equals(LastVersionEnergyCityBD[i]) &&
                        int.TryParse(new string(versionForCheck[i], 1), out versionNum) &&
                        int.TryParse(new string(LastVersionEnergyCityBD[i], 1), out lastVersionNum) &&
                        versionNum > lastVersionNum)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                // Errors are logged and read as not newer.
                DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, "IsNewerVersionBD", e);
                return false;
            }
        }

        /// <summary>
        /// Same scan as IsNewerVersionBD with the comparison reversed: true where both differing
        /// characters are digits and the checked one is smaller. Example: EC 1.2 against EC 1.3
        /// gives 2 &lt; 3 in the last character, so the result is true and the database is sent to
        /// an upgrade.
        /// </summary>
        public static bool IsLessVersionBD(string versionForCheck)
        {
            try
            {

                if (string.IsNullOrEmpty(versionForCheck) || versionForCheck.Length != LastVersionEnergyCityBD.Length)
                {
                    return false;
                }

                for (int i = 0; i < versionForCheck.Length; i++)
                {
                    int versionNum;
                    int lastVersionNum;
                    if (!versionForCheck[i].Equals(LastVersionEnergyCityBD[i]) &&
                        int.TryParse(new string(versionForCheck[i], 1), out versionNum) &&
                        int.TryParse(new string(LastVersionEnergyCityBD[i], 1), out lastVersionNum) &&
                        versionNum < lastVersionNum)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                // A logged failure reads as not older. If the version is also not newer,
                // ComplexCheckAndUpdateDataBase ends in its unknown-structure error.
                DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, "IsLessVersionBD", e);
                return false;
            }
        }

        /// <summary>
        /// Проверяет наличие нужной структуры в БД, если её нет - пытается её создать
        /// <param name="useMessageBox">Использовать диалоговое окно, если есть возможность,
        /// если false, то работает в режиме лога, и просто выводит все сообщения по работе функции в errMessage</param>
        /// <param name="update">Разрешение обновить БД, если её структура устарела</param>
        /// <param name="isStartProject">Проверяет находится ли проект в режиме запуска</param>
        /// <param name="connectionString">Строка подключения</param>
        /// <param name="errMessage">Выходная строка с текстом ошибки</param>
        /// <returns>Произошла ли ошибка при работе функции</returns>
        /// </summary>
        public static bool ComplexCheckAndUpdateDataBase(bool useMessageBox, bool update, bool isStartProject, string connectionString, out string errMessage)
        {
            // Returns true when the database can be used as it is, or after a successful creation
            // or upgrade. Every rejection returns false with the reason in errMessage and, when
            // useMessageBox is set, also shows it.
            var errorCaption = Strings.Error;
            var okButtons = MessageBoxButtons.OK;
            var errorIcon = MessageBoxIcon.Hand;
            bool result;
            string errorMessage;
            // The lambda writes into the captured result and errorMessage locals. It is handed to
            // LongProcessUI2 in the unversioned-schema branch, and the code after the progress
            // window reads those locals.
            LongProcessUI2.ProcessDelegate updateStorageStructure = () =>
            {
                result = UpdateDB(connectionString, out errorMessage);
            };
            // DataBaseIsEnergoRalvatix returns false on both "no" and "error", so errorMessage is what
            // tells them apart. It must be tested before result.
            result = DataBaseIsEnergoRalvatix(connectionString, out errorMessage);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                errMessage = string.Format(Strings.ErrorWhenCheckStorageSchema, errorMessage);
                if (useMessageBox)
                    MessageBox.Show(errMessage, errorCaption, okButtons, errorIcon);//"Ошибка проверки структуры БД"
                return false;
            }
            // A nonzero detection result means a database of the other product, which is rejected
            // before its version is read.
            if (result)
            {
                errMessage = Strings.InConnectionStringEnergoRalvatixBD;
                if (useMessageBox)
                    MessageBox.Show(errMessage, errorCaption, okButtons, errorIcon);// "В строке соединения указана база данных, относящаяся к продукту Энергокруг")
                return false;
            }
            // An empty version means the WtVersionBD function was not found, or that it returned
            // nothing. Errors are again told apart through errorMessage before the version is
            // looked at.
            var versionBD = CheckFunctionWtVersionBD(connectionString, out errorMessage);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                errMessage = string.Format(Strings.ErrorWhenCheckStorageSchema, errorMessage);
                if (useMessageBox)
                    MessageBox.Show(errMessage, errorCaption, okButtons, errorIcon);//"Ошибка проверки структуры БД"
                return false;
            }
            if (string.IsNullOrEmpty(versionBD))
            {
                //2) если нет версии БД, 
                //Тогда проверяем, является ли энерж.сити
                var wt12Storage = new MSSQLWTStorage12();
                // A database that passes the WT12 structure check holds the WT12 format and is
                // rejected. Only a failed WT12 check lets the flow go on to look for this schema's
                // procedures.
                var checkResult = wt12Storage.CheckStructureWithErrorString(connectionString, out errorMessage);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    errMessage = string.Format(Strings.ErrorWhenCheckWT12Storage, errorMessage);
                    if (useMessageBox)
                        MessageBox.Show(errMessage, errorCaption, okButtons, errorIcon);//"Ошибка проверки структуры БД WT12"
                    return false;
                }
                if (checkResult)
                {
                    errMessage = Strings.InConnectionSringSetWT12DB;
                    if (useMessageBox)
                        MessageBox.Show(errMessage, errorCaption, okButtons, errorIcon); // "В строке подключения указана БД формата WT12. Выберете корректный сервер с БД в формате EnergyCity")
                    return false;
                }


                //Если не ЭС, проверяем наличие хранимых процедур энерджисити
                bool allProceduresExists;
                // Only the CheckTables procedure is looked for. Its absence leads to creating the
                // schema, and its presence leads to validating the tables and then upgrading.
                var proceduresExists = CheckStoredProcedures(out allProceduresExists, connectionString);

                //если есть предлагаем обновиться, иначе пытаемся создать хранимки и проц и версию БД
                if (!proceduresExists)
                {
                    if (update)
                    {
                        // Without message boxes the answer defaults to Yes, so callers that do not
                        // use dialogs get the schema created; with dialogs, the user decides.
                        var keyAnswer = !useMessageBox ? DialogResult.Yes : DialogResult.No;
                        if (useMessageBox)
                            keyAnswer = MessageBox.Show(Strings.CreateTablesProcsAndFunctions,//"Не удалось определить колличество приборов. Создать таблицы процедуры и функции? В противном случае хранилище технологических данных будет работать некорректно." 
                                Strings.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);//"Предупреждение"
                        // In project-start mode creation is never attempted, so even a Yes falls
                        // through to the UserRefuseUpdateBD result.
                        if (keyAnswer == DialogResult.Yes && !isStartProject)
                        {
                            // Creation needs the instance helper, so a temporary instance is
                            // initialized and then disposed in finally. After a successful
                            // creation the method continues to the final return true.
                            var storage = new EnergyCityStorage();
                            try
                            {
                                storage.Initialize(connectionString);
                                storage.CreateOnlyTablesAndStoredProceduresAndFunctions(out errorMessage);
                            }
                            finally
                            {
                                if (storage != null)
                                {
                                    storage.Dispose();
                                }  
                            }

                            // CreateOnlyTablesAndStoredProceduresAndFunctions catches its own
                            // exceptions and reports them only as text, so failure is detected
                            // through errorMessage rather than by an exception.
                            if (!string.IsNullOrEmpty(errorMessage))
                            {
                                errMessage = string.Format(Strings.ErrorWhenCreateTablesForEnergyCity, errorMessage);
                                if (useMessageBox)
                                    MessageBox.Show(errMessage, errorCaption, okButtons, errorIcon);
                                // "При работе с сервером произошла ошибка, чтобы исправитть пробуйте вручную создать таблицы процедуры и функции, запустив 
                                //скрипты в датапроекте DataBase.Tools.WT.MSSQL\Scripts\EnergyCity"
                                return false;
                            }
                        }
                        else
                        {
                            errMessage = Strings.UserRefuseUpdateBD;
                            return false;
                        }
                    }
                    else
                    {
                        errMessage = Strings.DBEmptyNeedCreateTablesFunctions; //БД ЭС с версией пустая необходимо создать таблицы процедирды и функции
                        return false;
                    }
                }
                else
                {
                    try
                    {
                        // Tables are validated before any upgrade. A false result is turned into
                        // an exception so that a structure violation and a query failure share the
                        // single error path below.
                        result = ExecuteProcedureCheckTables(connectionString, false);
                        if (!result)
                            throw new Exception(Strings.ViolateStorageStructure);//воиолирует структуру таблиц
                    }
                    catch (Exception ex)
                    {
                        errMessage = string.Format(Strings.ErrorWhenCheckTables,
                                                           ex.Message);
                        if (useMessageBox)
                            MessageBox.Show(errMessage, errorCaption, okButtons, MessageBoxIcon.Asterisk);
                        return false;
                    }
                    // A schema that has the procedures but no version function is upgraded by
                    // UpdateDB, either inside a progress window or directly. Without update
                    // permission it is rejected as needing an update.
                    if (update)
                    {
                        if (useMessageBox)
                        {
                            // The progress window receives updateStorageStructure, whose
                            // assignments to result and errorMessage are what the check below
                            // reads.
                            using (var updateUI = new LongProcessUI2(Strings.PleaseWaitWillUpdateDBTillEC12, updateStorageStructure))
                            {
//                             "Пожалуйста, подождите. Идёт обновление БД до версии энерджисити 1.2"
                                updateUI.Execute();
                            }
                        }
                        else
                        {
                            result = UpdateDB(connectionString, out errorMessage);
                        }

                        // On success the flow reaches the final return true.
                        if (result)
                        {
                            if (useMessageBox)
                                MessageBox.Show(Strings.UpdateForOldEnergyCityCompleted,//"Обновление базы данных для энерджкит 1.2 успешно завершено"
                                    Strings.Info, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);//"Информация"
                        }
                        else
                        {
                            errMessage = string.Format(Strings.ErrorWhenUpdateOldEnergyCityStorage, errorMessage);
                            if (useMessageBox)
                                MessageBox.Show(errMessage,
                                                Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                    else
                    {
                        errMessage = Strings.NeedUpdateDBEnergyCityUntilEC12; //БД ЭС старой версии необходимо обновить
                        return false;
                    }
                }
            }
            else if (!versionBD.Equals(LastVersionEnergyCityBD))
            {
                // Newer is tested first, so a database from a later release is rejected rather
                // than touched.
                if (IsNewerVersionBD(versionBD))
                {
                    errMessage = Strings.InConnectionStringNewerDBEnergyCity;
                    if (useMessageBox)
                        MessageBox.Show(errMessage, errorCaption, okButtons, errorIcon);// "В строке соединения указана база данных более новая, чем данной версии ЭС");
                    return false;
                }
                // Example: EC 1.2 is older than EC 1.3, so it comes here and, being equal to
                // EG12VersionEnergyCityBD, takes UpdateDbEG12ToEG13. EC 1.1 is also older but
                // takes UpdateDB.
                if (IsLessVersionBD(versionBD))
                {
                    if (update)
                    {
                        if (useMessageBox)
                        {
                            using (var updateUI = new LongProcessUI2(Strings.PleaseWaitWillUpdateDBTillEC12,
                                                                     () =>
                                                                     {
                                                                         // The same version choice as in the branch without
                                                                         // dialogs below, made inside the lambda so that it
                                                                         // runs under the progress window.
                                                                         if (versionBD.Equals(EG12VersionEnergyCityBD))
                                                                         {
                                                                             result = UpdateDbEG12ToEG13(connectionString, out errorMessage);
                                                                         }
                                                                         else
                                                                         {
                                                                             result = UpdateDB(connectionString, out errorMessage);
                                                                         }
                                                                     }))
                            {
//                             "Пожалуйста, подождите. Идёт обновление БД до версии энерджисити 1.2"
                                updateUI.Execute();
                            }
                        }
                        else
                        {
                            if (versionBD.Equals(EG12VersionEnergyCityBD))
                            {
                                result = UpdateDbEG12ToEG13(connectionString, out errorMessage);
                            }
                            else
                            {
                                result = UpdateDB(connectionString, out errorMessage);
                            }
                        }

                        // Both branches leave their outcome in result and errorMessage, which
                        // decide between the success notice and the failure message.
                        if (result)
                        {
                            if (useMessageBox)
                                MessageBox.Show(Strings.UpdateForOldEnergyCityCompleted,
                                                Strings.Info, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else
                        {
                            errMessage = string.Format(Strings.ErrorWhenUpdateOldEnergyCityStorage, errorMessage);
                            if (useMessageBox)
                                MessageBox.Show(errMessage,
                                                Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                    else
                    {
                        errMessage = Strings.NeedUpdateDBEnergyCityUntilEC12; //БД ЭС старой версии необходимо обновить
                        return false;
                    }
                }
                else
                {
                    // Ends here: a version of the same length that is neither newer nor older, for
                    // example one differing only in letters, and any version of another length.
                    errMessage = Strings.SetUnknownDBStructure;
                    if (useMessageBox)
                        MessageBox.Show(errMessage, errorCaption, okButtons, errorIcon); //"Задана неизвестная структура БД. Операция прервана");
                    return false;
                }
            }
            // Reached by an accepted current version and by each successful creation or upgrade.
            errMessage = string.Empty;
            return true;            
        }

        /// <summary>
        /// Создает таблицы, и хранимые процедуры для того, чтобы БД можно было использовать как хранилище технологических данных
        /// <param name="errorMessage">Возникшее сообщение при ошибке работы функции</param>
        /// </summary>
        public void CreateOnlyTablesAndStoredProceduresAndFunctions(out string errorMessage)
        {
            try
            {
                // false skips the create-database step, so the database named in the connection
                // string must already exist. Exceptions are logged and returned as text instead of
                // being thrown.
                CreateDataBaseAndCreateTablesAndStoredProcedures(false);
                errorMessage = string.Empty;
            }
            catch (Exception ex)
            {
                DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, "CreateOnlyTablesAndStoredProceduresAndFunctions", ex);
                errorMessage = ex.Message;
            }
        }

        /// <summary>
        ///  Проверяет существует ли в базе данных функция, определяющая версию БД
        /// </summary>
        /// <param name="connectionString">Строка подключения к БД</param>
        /// <param name="errorMessage">Выходная переменная с сообщением об ошибке</param>
        /// <returns>Версия БД</returns>
        private static string CheckFunctionWtVersionBD(string connectionString, out string errorMessage)
        {
            // Static and using its own helper, so it can run before any instance has been
            // initialized.
            var sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(connectionString);
            const string funcName = "WtVersionBD";
            // ExistDatabaseObject receives parameter names as placeholders, and the actual values
            // are bound as SQL parameters. FN is the SQL Server object type code for a scalar
            // function.
            var sql = string.Format(EnergyCityQuery.ExistDatabaseObject, "@ObjectName", "@ObjectType");
            var sqlParams = new[]
            {
                new SqlParameterInfo("@ObjectName", SqlDbType.NVarChar, funcName),
                new SqlParameterInfo("@ObjectType", SqlDbType.NVarChar, "FN")
            };
            try
            {
                // The existence result is cast to int, and nonzero means the function exists. Only
                // then is the function called, and its value is cast to string as the version
                // text.
                var result = (int) sqlHelper.ExecuteScalar(ExtendedTimeOut, sql, sqlParams);
                if (result != 0)
                {
                    var verDb = (string)sqlHelper.ExecuteScalar(ExtendedTimeOut, "SELECT [dbo].[WtVersionBD] ()", null);
                    errorMessage = string.Empty;
                    return verDb;
                }
                // A missing function yields an empty version with no error, which
                // ComplexCheckAndUpdateDataBase reads as an unversioned schema.
                errorMessage = string.Empty;
                return string.Empty;
            }
            catch (Exception e)
            {
                // On failure the version is empty but errorMessage is not, and the caller checks
                // errorMessage first.
                DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, "CheckFunctionWtVersionBD", e);
                errorMessage = e.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// Upgrades an unversioned or older schema in two stages. First the UpdateToEC12.sql script
        /// runs and a status query is checked. Then the CreateTable and CheckTables procedures, and
        /// WriteData when its file exists, are dropped and recreated from their files in one
        /// ExecuteTransaction call. Any exception is logged and returned as false with its message.
        /// </summary>
        private static bool UpdateDB(string connectionString, out string errMessage)
        {
            try
            {
                string queryForReadData = EnergyCityQuery.DoUpdateDB;
                var sqlHelper = new MsSqlDbHelper();
                sqlHelper.Initialize(connectionString);
                // GetListStoredProcedures returns an empty list when the file or folder is
                // missing, which leads to the missing-file error below.
                var scripts = GetListStoredProcedures("UpdateToEC12.sql");
                var bodiesScriptsByName = GetBodiesAllStoredProcedures(string.Empty, scripts);
                if (bodiesScriptsByName.Count > 0)
                {
                    var scriptList = bodiesScriptsByName.Values.ToList();
                    sqlHelper.ExecuteNonQuery(true, scriptList, null);
                    // Read after the script has run. Every returned row must carry the integer 0
                    // in its first column; any other value fails the upgrade.
                    var updateResulReader = sqlHelper.ExecuteReader(0, queryForReadData);
                    foreach (var record in updateResulReader)
                    {
                        if (!record[0].Equals(0))
                        {
                            errMessage = "Ошибка при выполнении хранимой процедуры UpdateToEC12";
                            return false;
                        }
                    }
                }
                else
                {
                    errMessage = "Отсутствует в подкаталоге Scripts файл UpdateToEC12.sql";
                    return false;
                }
                // The old CreateTable and CheckTables procedures are dropped inside the
                // transaction below, just before their new bodies are recreated in it.
                var procedureCreateNames = GetListStoredProcedures("CreateTable.sql");
                var procedureCheckNames = GetListStoredProcedures("CheckTables.sql");
                var proceduresCreateBodiesByName = GetBodiesAllStoredProcedures(string.Empty, procedureCreateNames);
                var proceduresCheckBodiesByName = GetBodiesAllStoredProcedures(string.Empty, procedureCheckNames);
                var scriptsUpdate = new List<string> { EnergyCityQuery.DropProcCreateTable, EnergyCityQuery.DropProcCheckTables };
                scriptsUpdate.AddRange(proceduresCreateBodiesByName.Values);
                scriptsUpdate.AddRange(proceduresCheckBodiesByName.Values);
                // Each script becomes a batch without parameters, and ExecuteTransaction receives
                // them in list order under ReadCommitted: drops first, then new bodies.
                var batches = new List<KeyValuePair<string, IEnumerable<SqlParameterInfo>>>();
                scripts = GetListStoredProcedures("WriteData.sql");
                bodiesScriptsByName = GetBodiesAllStoredProcedures(string.Empty, scripts);
                // WriteData is dropped and replaced only when WriteData.sql is present; otherwise
                // the existing procedure is left untouched.
                if (bodiesScriptsByName.Count > 0)
                {
                    scriptsUpdate.Add(EnergyCityQuery.DropProcWriteData);
                    scriptsUpdate.AddRange(bodiesScriptsByName.Values.ToList());
                }
                foreach (var script in scriptsUpdate)
                {
                    batches.Add(new KeyValuePair<string, IEnumerable<SqlParameterInfo>>(script, null));
                }

                sqlHelper.ExecuteTransaction(IsolationLevel.ReadCommitted, batches);

                errMessage = string.Empty;
                return true;
            }
            catch (Exception e)
            {
                DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, "UpdateDB", e);
                errMessage = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Upgrades from EC 1.2 by replacing the WriteData procedure from WriteData.sql and then
        /// dropping and recreating the WtVersionBD function from EnergyCityQuery. The steps are
        /// issued as separate ExecuteNonQuery calls, not through ExecuteTransaction as UpdateDB
        /// does.
        /// </summary>
        private static bool UpdateDbEG12ToEG13(string connectionString, out string errMessage)
        {
            try
            {
                var sqlHelper = new MsSqlDbHelper();
                sqlHelper.Initialize(connectionString);

                var scripts = GetListStoredProcedures("WriteData.sql");
                var bodiesScriptsByName = GetBodiesAllStoredProcedures(string.Empty, scripts);
                var scriptList = bodiesScriptsByName.Values.ToList();
                // The file is read before anything is dropped, so a missing or empty WriteData.sql
                // leaves the database unchanged and returns an error.
                if (bodiesScriptsByName.Count > 0)
                {
                    sqlHelper.ExecuteNonQuery(EnergyCityQuery.DropProcWriteData);
                    sqlHelper.ExecuteNonQuery(true, scriptList);
                    sqlHelper.ExecuteNonQuery(EnergyCityQuery.DropFuncWtVersionBD);
                    sqlHelper.ExecuteNonQuery(EnergyCityQuery.CreateFunctionWtVersionBD);
                }
                else
                {
                    errMessage = "Отсутствует в подкаталоге Scripts файл WriteData.sql";
                    return false;
                }

                errMessage = string.Empty;
                return true;
            }
            catch (Exception e)
            {
                DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, "UpdateDB", e);
                errMessage = e.Message;
                return false;
            }
        }

        #endregion

        #region private static EDU methods


        /// <summary>
        /// Перечисляет наличие в БД необходимых хранимых процедур
        /// </summary>
        /// <param name="proceduresNames">Имена проверяемых хранимых процедур</param>
        /// <param name="connectionString"></param>
        /// <returns>Наличие имён хранимых процедур в БД</returns>
        private static IEnumerable<bool> IsProceduresExist(IEnumerable<string> proceduresNames, string connectionString)
        {
            // As an iterator, none of this body runs until the result is enumerated, including
            // creating and binding the helper. Each name then costs one query, and P is the SQL
            // Server object type code for a stored procedure.
            var sqlHelper = new MsSqlDbHelper();
            sqlHelper.Initialize(connectionString);
            string query = string.Format(EnergyCityQuery.ExistDatabaseObject, "@ObjectName", "@ObjectType");
            foreach (var procedureName in proceduresNames)
            {
                var prms = new[]
                               {
                                   new SqlParameterInfo("@ObjectName", SqlDbType.NVarChar, procedureName),
                                   new SqlParameterInfo("@ObjectType", SqlDbType.NVarChar, "P")
                               };
                var result = (int)sqlHelper.ExecuteScalar(query, prms);
                yield return result != 0;
            }
        }
        #endregion

        #region IWTStorageVersion Members

        /// <summary>
        /// Возвращает используемый в различных момениах уникальный идентификатор версии хранилища
        /// </summary>
        public string StorageNumber
        {
            // LoadSettings requires this same value in the settings' StorageVersion before it
            // reads any option.
            get { return KeeperVersion; }
        }
        /// <summary>
        /// Возвращает отображаемое название версии хранилища
        /// </summary>
        public string StorageVersionName
        {
            get { return Strings.StorageVersionEnergyCity; }
        }


        /// <summary>
        /// Не поддерживается
        /// </summary>
        public IWTStorage GetStorage()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Не поддерживается
        /// </summary>
        public bool SupportStorageEditor
        {
            get { return false; }
        }

        /// <summary>
        /// Не поддерживается
        /// </summary>
        public IWTStorageEditor GetWTStorageEditor()
        {
            throw new NotSupportedException();
        }

        public bool SupportSqlConnector
        {
            get { return true; }
        }

        /// <summary>
        /// Получает элемент управления насторойки подключения
        /// </summary>
        /// <returns>Элемент управления для изменения параметров подключения к хранилищу</returns>
        public Control GetSettingsControl()
        {
            // A new settings control is created on every call.
            return new EnergyCitySettingControl();
        }

        public void Dispose()
        {
            // Each writer is disposed and then unsubscribed; the fields keep their references
            // afterwards. The handlers were attached in the two-argument Initialize, the only
            // place where writers are created.
            if (_mTrendDataWriter != null)
            {
                _mTrendDataWriter.Dispose();
                _mTrendDataWriter.DbExceptionEvent -= _handler_DbExceptionEvent;
                _mTrendDataWriter.SendPointToFileCacheEvent -= _mTrendDataWriter_SendPointToFileCacheEvent;
            }
            if (_mCurrentDataWriter != null)
            {
                // The current-data writer had only the exception event attached, so only that one
                // is removed.
                _mCurrentDataWriter.Dispose();
                _mCurrentDataWriter.DbExceptionEvent -= _handler_DbExceptionEvent;
            }
        }

    

        /// <summary>
        /// Определяет, корректную ли структурой базы данных вызова частных методов, зависящих от конкректной редакции
        /// </summary>
        /// <param name="connectionString">Строка соединения к БД</param>
        /// <param name="errMessage">Выходная строка с текстом ошибки</param>
        /// <returns>Является ли данная БД корректной структурой для EnergyCity</returns>
        public static bool IsCorrectStructure(string connectionString, out string errMessage)
        {
            try
            {
                string message;
                // Runs the same inspection-only call as IsCorrectStructureEC, with identical
                // arguments and the same result handling.
                bool result = ComplexCheckAndUpdateDataBase(false, false, true, connectionString, out message);
                if (result)
                {
                    errMessage = string.Empty;
                    return true;
                }
                errMessage = message;
                return false;
            }
            catch (Exception ex)
            {
                errMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Инициализирует экземпляр хранилища
        /// </summary>
        /// <param name="connectionString">Строка подключения</param>
        /// <param name="settings">Опции</param>
        /// <exception cref="ArgumentNullException">Передана нулевая строка подключения</exception>
        public void Initialize(string connectionString, string settings)
        {
            // The shared helper is bound first and the settings are loaded next, so the writers
            // below are built from the loaded or default values.
            Initialize(connectionString);
            LoadSettings(settings);
            // Only the time of day of the stored DateTime is used, and milliseconds are dropped.
            // Example: the default trend value is today plus one minute, so Hour 0, Minute 1 and
            // Second 0 give 60000 ms. The default current value of 15 seconds gives 15000 ms.
            int timeWait = (int)new TimeSpan(0, m_timeWaitTrendData.Hour, m_timeWaitTrendData.Minute,
                                                   m_timeWaitTrendData.Second).TotalMilliseconds;
            _mTrendDataWriter = new EnergyCityTrendDataWriter(connectionString, timeWait, m_recordsCount);
            // Handlers are attached before Initialize is called on the trend writer, so events it
            // raises from that call onward reach this class.
            _mTrendDataWriter.DbExceptionEvent += _handler_DbExceptionEvent;
            _mTrendDataWriter.SendPointToFileCacheEvent += _mTrendDataWriter_SendPointToFileCacheEvent;
            _mTrendDataWriter.Initialize();
            int curTimePeriod = (int)new TimeSpan(0, m_timeWaitCurrentData.Hour, m_timeWaitCurrentData.Minute,
                                                   m_timeWaitCurrentData.Second).TotalMilliseconds;
            // The current-data writer takes no record count, and no Initialize call is made on it
            // here.
            _mCurrentDataWriter = new EnergyCityCurrentDataWriter(connectionString, curTimePeriod);
            _mCurrentDataWriter.DbExceptionEvent += _handler_DbExceptionEvent;


        }

        private void _mTrendDataWriter_SendPointToFileCacheEvent(object sender, SendPointsToBackFileCacheEventArgs e)
        {
            // Raises the storage's own SendPointsToFileCacheEvent, with this storage as sender
            // instead of the trend writer.
            OnSendPointsToBackFileCache(e);
        }

        private void _handler_DbExceptionEvent(object sender, DbExceptionEventArgs e)
        {
            // Shared by both writers, so subscribers of DbExceptionEvent cannot tell from the
            // sender which writer failed.
            OnDbExceptionEvent(e);
        }

        /// <summary>
        /// Инициализирует экземпляр хранилища
        /// </summary>
        /// <param name="connectionString">Строка подключения</param>
        /// <exception cref="ArgumentNullException">Передана нулевая строка подключения</exception>
        public void Initialize(string connectionString)
        {
            // Only rebinds the shared helper. No writers are created, so AddDataForWrite cannot be
            // used after this overload alone.
            m_sqlHelper.Initialize(connectionString);
        }
        public bool IsExistDataBase(string connectionString)
        {
            // Rebinds the shared helper as a side effect, so later instance calls use this
            // connection string.
            m_sqlHelper.Initialize(connectionString);
            return m_sqlHelper.IsDataBaseExist();
        }

        public void CreateDataBaseAndStructure()
        {
            // true adds the create-database step, which runs in its own ExecuteNonQuery call
            // before the batch that builds the schema.
            CreateDataBaseAndCreateTablesAndStoredProcedures(true);
        }


        /// <summary>
        /// Добавляет данные для записи в БД
        /// </summary>
        /// <param name="data">Данные для добавления в БД</param>
        /// <returns>Всегда false</returns>
        public bool AddDataForWrite(EnergyCityData data)
        {
            // Trend data goes to the trend writer and all other data to the current writer. Both
            // exist only after the two-argument Initialize, and the method returns false in every
            // case.
            if (data.IsTrend)
            {
                _mTrendDataWriter.AddDataForWrite(data);
            }
            else
            {
                _mCurrentDataWriter.AddDataForWrite(data);
            }
            return false;
        }

        public long InsertTag(KeeperTag tag)
        {
            // The query template receives parameter names, not values, so the tag name and ids
            // travel as SQL parameters. The returned scalar is converted with Convert.ToInt64.
            var sql = string.Format(EnergyCityQuery.InsertTag, "@SqlParamTagName", "@IdDataType", "@IdGroup");
            var sqlparamTagName = new SqlParameterInfo("@SqlParamTagName", SqlDbType.NVarChar, tag.Name);
            var sqlparamIdDatatype = new SqlParameterInfo("@IdDataType", SqlDbType.BigInt, tag.IdDataTypeInDb);
            var sqlparamIdGroup = new SqlParameterInfo("@IdGroup", SqlDbType.BigInt, tag.IdGroupTagWt);
            var parameters = new List<SqlParameterInfo>() { sqlparamTagName,sqlparamIdDatatype,sqlparamIdGroup };
            var objId = m_sqlHelper.ExecuteScalar(sql, parameters);
            return Convert.ToInt64(objId);
        }

        public EnergyCitySTag? GetTag(string name)
        {
            var sql = string.Format(EnergyCityQuery.GetTag, "@SqlParamTagName");
            var sqlparamTagName = new SqlParameterInfo("@SqlParamTagName", SqlDbType.NVarChar, name);
            var tags = m_sqlHelper.ExecuteReader(sql, new List<SqlParameterInfo>
                                                         {
                                                             sqlparamTagName
                                                         });
            foreach (var tag in tags)
            {
                // Each row must have exactly three columns, read in the order tag id, group id,
                // data type id; any other width throws EnergyCityException.
                if (tag.Length != 3)
                {
                    throw new EnergyCityException(EnergyCityError.GetTag);
                }
                // Name is taken from the argument rather than from the row, and the id columns are
                // cast straight to long.
                var result = new EnergyCitySTag
                {
                    Name = name,
                    IdTag = (long)tag[0],
                    IdGroupTag = (long)tag[1],
                    IdDataType = (long)tag[2]
                };
                // Only the first row is used, and an empty result gives null.
                return result;
            }
            return null;
        }

        public HashSet<long> GetIdsGroupTags()
        {
            var sql = EnergyCityQuery.SelectIdTagGroups;
            // The first column of each row is cast to long; the HashSet drops repeated ids.
            var retValue = m_sqlHelper.ExecuteReader(sql);
            var result = new HashSet<long>();
            foreach (var record in retValue)
            {
                result.Add((long)record[0]);
            }
            return result;
        }
        
        public bool IsDataForWriteInTrendDataWriter
        {
            // True while the trend writer has pending data, and also when no trend writer has been
            // created yet.
            get { return _mTrendDataWriter==null || _mTrendDataWriter.IsDataForWrite(); }
        }

        public IEnumerable<EnergyCitySTag?> GetTags()
        {
            // Lazy: the query runs when enumeration starts. Rows need four columns ordered id,
            // name, data type id and group id, which differs from the three-column order that
            // GetTag reads.
            string sql = EnergyCityQuery.GetTags;
            var tags = m_sqlHelper.ExecuteReader(sql);
            foreach (var tag in tags)
            {
                if (tag.Length != 4)
                {
                    throw new EnergyCityException(EnergyCityError.GetTag);
                }
                var result = new EnergyCitySTag
                                 {
                                     Name = (string)tag[1],
                                     IdTag = (long) tag[0],
                                     IdGroupTag = (long) tag[3],
                                     IdDataType = (long) tag[2]
                                 };
                yield return result;
            }
        }
        #endregion

        #region private instrumental methods

        private void LoadSettings(string settings)
        {
            try
            {
                // A null option value makes int.Parse or DateTime.Parse throw
                // ArgumentNullException, which the ArgumentException handler catches. Malformed
                // text throws FormatException, and both handlers restore the defaults.
                Constraints.CheckNotNullOrEmpty(settings, "settings");
                var settingsHelper = new SettingsHelper(settings);
                // Settings written for another storage version are ignored. The current values
                // then stay: the defaults, unless an earlier load replaced them.
                if (!settingsHelper.StorageVersion.Equals(KeeperVersion))
                {
                    return;
                }
                // Values are assigned one at a time, so if a later parse fails the defaults
                // overwrite any value already assigned.
                m_recordsCount = int.Parse(settingsHelper.GetOptionsValue(RecordsCountAttributeName));
                m_timeWaitTrendData = DateTime.Parse(settingsHelper.GetOptionsValue(TimeWaitTrendAttributeName));
                m_timeWaitCurrentData = DateTime.Parse(settingsHelper.GetOptionsValue(TimeWaitCurrentAttributeName));
            }
            catch (ArgumentException)
            {
                SetDefaultSettings();
            }
            catch (FormatException)
            {
                SetDefaultSettings();
            }
        }

        private void SetDefaultSettings()
        {
            // Defaults are a record count of 100 for the trend writer, a one-minute trend period
            // and a 15-second current period. The periods are stored as today's date plus the
            // interval because only the time part is read.
            m_recordsCount = 100;
            m_timeWaitTrendData = DateTime.Today.Add(new TimeSpan(0, 0, 1, 0));
            m_timeWaitCurrentData = DateTime.Today.Add(new TimeSpan(0, 0, 0, 15));
        }

        private void CreateDataBaseAndCreateTablesAndStoredProcedures(bool createDataBase)
        {
            // The database name comes from Initial Catalog of the shared helper's connection
            // string, so Initialize must have bound it first.
            var builder = new SqlConnectionStringBuilder(m_sqlHelper.ConnectionString);
            var dbName = builder.InitialCatalog;
            var commands = new List<string>();
            if (createDataBase)
            {
                var query = string.Format(EnergyCityQuery.CreateDataBase, dbName);
                commands.Add(query);
                m_sqlHelper.ExecuteNonQuery(false,commands);// если будет транзакция, то этот запрос выдаст ошибку
                commands.Clear();
            }
            // The remaining statements run in this order: USE on the database, recovery and file
            // growth settings, tables and indexes, two triggers, functions, the version function,
            // and then every script body from the folder except UpdateToEC12.
            var useDataBaseQuery = string.Format(EnergyCityQuery.UseDataBase, dbName);
            var recoverySimpleQuery = string.Format(EnergyCityQuery.SetRecoverySimple, dbName);
            var recoverySimpleSetFilegrowth = string.Format(EnergyCityQuery.SetRecoverySimpleSetFilegrowth, dbName, dbName);
            var recoverySimpleSetFileLogGrowth = string.Format(EnergyCityQuery.SetRecoverySimpleSetFileLogGrowth, dbName, dbName);
            string createTablesandIndex = EnergyCityQuery.CreateTablesAndIndex;
            string createTriggers = EnergyCityQuery.CreateTriggerVerifyDataType;
            string createTriggers2 = EnergyCityQuery.CreateTriggerReplCount;            
            string createProceduresQuery = EnergyCityQuery.CreateFunctions;
            string createFunctionWtVersionBD = EnergyCityQuery.CreateFunctionWtVersionBD;
            commands.AddRange(new[]{useDataBaseQuery, recoverySimpleQuery, recoverySimpleSetFilegrowth, 
                recoverySimpleSetFileLogGrowth, createTablesandIndex, createTriggers, createTriggers2, 
                createProceduresQuery, createFunctionWtVersionBD});

            // UpdateToEC12 is excluded by file name. Passing null scripts makes
            // GetBodiesAllStoredProcedures read every .sql file in the folder.
            commands.AddRange(GetBodiesAllStoredProcedures("UpdateToEC12", null).Values);
            m_sqlHelper.ExecuteNonQuery(false, commands);
        }
        
        
        private static List<FileInfo> GetListStoredProcedures(string fileNameOrMaska)
        {
            try
            {
                var pathStart = Application.StartupPath;
                var endIndex = pathStart.LastIndexOf('\\');
                endIndex++;
                // The folder is a sibling of the startup folder: the path is cut after its last
                // backslash and Scripts\EnergyCity is appended. Example: a startup path
                // D:\Prog\Bin keeps D:\Prog\ and gives D:\Prog\Scripts\EnergyCity. With no
                // backslash the path becomes relative.
                var scriptsPath = string.Format("{0}{1}", pathStart.Substring(0, pathStart.Length - (pathStart.Length - endIndex)), @"Scripts\EnergyCity");
                var scriptsDirInfo = new DirectoryInfo(scriptsPath);
                // An empty argument lists every .sql file; otherwise it is used as a file name or
                // mask.
                var scripts = scriptsDirInfo.GetFiles(string.IsNullOrEmpty(fileNameOrMaska) ? "*.sql" : fileNameOrMaska);
                return scripts.Select(fileScript => fileScript).ToList();
            }
            catch (Exception)
            {
                // Any error, such as a missing folder, gives an empty list instead of an
                // exception, so callers see a missing script only as an empty result.
                return new List<FileInfo>();
            }
        }

        public static Dictionary<string, string> GetBodiesAllStoredProcedures(string procedureExclude, List<FileInfo> scripts = null)
        {
            if (scripts == null)
            {
                // Null means every .sql file in the scripts folder.
                scripts = GetListStoredProcedures(string.Empty);
            }
            var bodiesScriptsByName = new Dictionary<string, string>();
            if (scripts != null)
            {
                foreach (var fileScript in scripts)
                {
                    // Files are read with code page 1251.
                    using (var reader = new StreamReader(fileScript.FullName, Encoding.GetEncoding(1251)))
                    {
                        var procedureName = Path.GetFileNameWithoutExtension(fileScript.FullName);
                        // Compared with the file name without its extension; procedureExclude must
                        // not be null, and callers pass an empty string to keep all files.
                        if (procedureExclude.Equals(procedureName))
                        {
                            continue;
                        }
                        if (!string.IsNullOrEmpty(procedureName))
                        {
                            var body = reader.ReadToEnd();
                            if (!string.IsNullOrEmpty(body))
                            {
                                // Keys are file names without extension and serve as procedure
                                // names. Empty files are skipped, and Dictionary.Add throws on a
                                // repeated key.
                                bodiesScriptsByName.Add(procedureName,body);
                            }
                        }
                    }
                }
            }
            return bodiesScriptsByName;
        }
        public bool IsDataForWriteInCurrentDataWriter
        {
            // True while the current-data writer has pending data, and also when no current-data
            // writer has been created yet.
            get { return _mCurrentDataWriter == null || _mCurrentDataWriter.IsDataForWrite(); }
        }
        public void CheckIfNotExistStoredProceduresThenAddIts()
        {
            // Every .sql body in the folder, with no exclusion, is paired with an existence check
            // for a procedure of the same name.
            var scriptList = GetBodiesAllStoredProcedures(string.Empty, null);
            var scriptLines = new List<string>();
            var sqlParameters = new List<IEnumerable<SqlParameterInfo>>();
            var builder = new SqlConnectionStringBuilder(m_sqlHelper.ConnectionString);
            var dbName = builder.InitialCatalog;
            var useDataBaseQuery = string.Format(EnergyCityQuery.UseDataBase, dbName);
            // The two lists stay index-aligned: each statement in scriptLines has its parameters,
            // or null, at the same index in sqlParameters, starting with the USE statement.
            scriptLines.Add(useDataBaseQuery);
            sqlParameters.Add(null);
            foreach (var script in scriptList)
            {
                var query = string.Format(EnergyCityQuery.ExistDatabaseObject, "@ObjectName", "@ObjectType");
                var sqlPrms = new[]
                                  {
                                      new SqlParameterInfo("@ObjectName", SqlDbType.NVarChar, script.Key),
                                      new SqlParameterInfo("@ObjectType", SqlDbType.NVarChar, "P")
                                  };
                scriptLines.Add(query);
                sqlParameters.Add(sqlPrms);
                scriptLines.Add(script.Value);
                sqlParameters.Add(null);
            }
            // Each existence query is placed immediately before the body it refers to, and the
            // whole sequence goes to the helper in one call.
            m_sqlHelper.ExecuteSQLQueriesWithCheckObjects(true, scriptLines, sqlParameters);
        }
        #endregion


        #region Events

        /// <summary>
        /// Возбуждается при возникновении ошибки в обработке БД
        /// </summary>
        public event DbExceptionEventHandler DbExceptionEvent;

        /// <summary>
        /// Raised when the trend writer's SendPointToFileCacheEvent fires; the current-data writer
        /// has no such event attached.
        /// </summary>
        public event SendPointsToBackFileCacheHandler SendPointsToFileCacheEvent;

        private void OnDbExceptionEvent(DbExceptionEventArgs e)
        {
            // The delegate is copied to a local first, so a subscriber removed between the null
            // test and the call cannot lead to invoking null.
            DbExceptionEventHandler handler = DbExceptionEvent;
            if (handler != null) handler(this, e);
        }

        private void OnSendPointsToBackFileCache(SendPointsToBackFileCacheEventArgs e)
        {
            // Same local-copy pattern; subscribers receive this storage as sender.
            SendPointsToBackFileCacheHandler handler = SendPointsToFileCacheEvent;
            if (handler != null) handler(this, e);
        }
        #endregion       
    }
}
