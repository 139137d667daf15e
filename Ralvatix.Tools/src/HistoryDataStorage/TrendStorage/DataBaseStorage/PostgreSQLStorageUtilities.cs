/*
 * Checks, creates and reports problems with a PostgreSQL database that holds trend history, and
 * defines the exception type its creation methods throw. Each of the three public Check methods
 * first pings the host named in the connection string. It then opens a pooled connection and runs
 * a chain of private checks: settings rows for format and project item, then the group row in
 * grouptagwt, then the tag names in tags. The creation methods log in with superuser credentials.
 * One creates the storage role and database; the other creates the schema objects and writes the
 * ProjectItemId and StorageFormat settings that the checks later read back. Creation failures are
 * wrapped in HistoryDataBaseStorageException, which keeps its own list of exceptions, serializes
 * it and folds it into its message and text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;
using System.Text;
using Ralvatix.Tools.Utilities;
using Npgsql;
using NpgsqlTypes;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage
{
    #region Class PostgreSQLStorageUtilities

    /// <summary>
    /// Класс реализующий интерфейс работы с БД PostgreSQL
    /// </summary>
    public sealed class PostgreSQLStorageUtilities
    {
        #region Fields...
        /// <summary>
        /// Внутренний номер формата хранилища
        /// </summary>
        private const int StorageFormat = 1;
        #endregion

        #region Methods...
        /// <summary>
        /// Получить строку подключения к БД PostgreSQL
        /// </summary>
        /// <returns><see cref="string"/></returns>
        public static string GetTestConnectionString()
        {
            // Строитель строки подключения
            NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder();

            // Хост
            string host = "localhost";

            // Порт
            int port = 5432;

            // Основной пользователь
            string username = "postgres";
            
            // The builder is filled from the locals above: localhost, port 5432 and the postgres
            // user.
            builder.ApplicationName = Resources.Strings.SQLClientApplicationName;
            builder.Host = host;
            builder.Database = string.Empty;
            builder.Port = port;
            // Integrated security is off, so login goes by the user name and password fields of
            // the string, not the operating-system account.
            builder.IntegratedSecurity = false;
            builder.Username = username;
            builder.Password = string.Empty;

            return builder.ToString();
        }
        
        /// <summary>
        /// Проверить состояние для создания группы в БД
        /// </summary>
        /// <param name="connectionString">Строка подключения</param>
        /// <param name="groupName">Имя группы</param>
        /// <param name="groupId">Идентификатор группы</param>
        /// <param name="projectItemId">Идентификатор элемента проекта</param>
        /// <param name="resultMessage">Итоговая строка</param>
        /// <returns><see cref="bool"/></returns>
        public static bool CheckGroupStatus(string connectionString, string groupName, Guid groupId, Guid projectItemId, out string resultMessage)
        {
            // connectionString and groupName must be non-empty and projectItemId a non-empty Guid;
            // these checks run before any network work.
            Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");
            Constraints.CheckNotNullOrEmpty(groupName, "groupName");
            Constraints.CheckNotNullOrEmptyGuid(projectItemId, "projectItemId");

            // resultMessage stays empty on success; each failing stage replaces it with its own
            // resource text.
            resultMessage = string.Empty;
            
            var result = false;

            // Everything, including parsing the connection string and the ping, is inside this
            // try, so any exception becomes the not-connected message and a false result.
            try
            {
                var ping = new Ping();
                // Parsed only to reach Host and ApplicationName; the real connection is built from
                // a second builder below.
                NpgsqlConnectionStringBuilder js = new NpgsqlConnectionStringBuilder(connectionString);
                if (js.Host != null)
                {
                    // A 32-byte ASCII payload for the echo request.
                    string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
                    byte[] buffer = Encoding.ASCII.GetBytes(data);
                    int timeout = 500;
                    // The host must answer within 500 ms and be at most 4 hops away (TTL 4);
                    // DontFragment is set, so the packet goes out unfragmented.
                    var options = new PingOptions(4, true);
                    // SendPing disposes this Ping, so the instance cannot be used again after this
                    // call.
                    var reply = SendPing(ping, js.Host, timeout, buffer, options);
                    // The null-conditional covers a null reply; only IPStatus.Success goes on to
                    // the database.
                    if (reply?.Status == IPStatus.Success)
                    {
                        // Npgsql pools by connection string, and this application name embeds the
                        // group name and the local short time, e.g. App_St_Temps_14:05. Each group
                        // and each distinct minute therefore gets its own pool of up to 100
                        // connections.
                        NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(connectionString)
                        {
                            Pooling = true, ApplicationName = $"{js.ApplicationName}_St_{groupName}_{DateTime.Now.ToShortTimeString()}",
                            MinPoolSize = 0, MaxPoolSize = 100
                        };

                        // Создать подключение к БД PostgreSQL
                        using (NpgsqlConnection connection = new NpgsqlConnection(builder.ConnectionString))
                        {
                            // Open throws on failure, and the outer catch turns that into the
                            // not-connected message.
                            connection.Open();

                            if (connection.State == System.Data.ConnectionState.Open)
                            {
                                // Format and project are joined with short-circuit &&, so a wrong
                                // StorageFormat skips the project query. Both cases share the
                                // DataBaseNotMatchProject text.
                                if (CheckDataBaseFormat(connection) && PostgreSQLStorageUtilities.CheckDataBaseProject(projectItemId, connection))
                                {
                                    // Проверить состояние схемы БД
                                    if (PostgreSQLStorageUtilities.CheckDataBaseScheme(connection))
                                    {
                                        // Проверить наличие группы
                                        if (PostgreSQLStorageUtilities.CheckDataBaseGroup(groupName, groupId, connection))
                                        {
                                            resultMessage = string.Empty;
                                            connection.Close();
                                            connection.Dispose();
                                            // Only this branch sets result to true; every other
                                            // branch leaves it false and sets a message.
                                            result = true;
                                        }
                                        else
                                        {
                                            // The resource text is formatted with the group name,
                                            // not with its Guid.
                                            resultMessage = string.Format(Resources.Strings.NotFoundGroupInDataBase, groupName);
                                            connection.Close();
                                        }
                                    }
                                    else
                                    {
                                        resultMessage = string.Format(Resources.Strings.NotValidSchemeDataBase);
                                        connection.Close();
                                    }
                                }
                                else
                                {
                                    resultMessage = string.Format(Resources.Strings.DataBaseNotMatchProject);
                                    connection.Close();
                                }
                            }
                            else
                            {
                                resultMessage = string.Format(Resources.Strings.DataBaseNotConnected);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                //// Если возникает исключение значит соединения нет и нет смысла что-либо исправлять / проверять
                resultMessage = Resources.Strings.DataBaseNotConnected;
                // Returning inside the catch bypasses the final return of result.
                return false;
            }

            // Reached on success, after any failed stage, and when Host is null or the ping fails;
            // in the last two cases resultMessage is still as initialised above.
            return result;
        }

        /// <summary>
        /// Проверить состояние группы в БД
        /// </summary>
        /// <param name="connectionString">Строка подключения</param>
        /// <param name="groupName">Имя группы</param>
        /// <param name="groupId">Идентификатор группы</param>
        /// <param name="tags">Коллекция тэгов</param>
        /// <param name="projectItemId">Идентификатор элемента проекта</param>
        /// <param name="troubleMessage">Строка с описанием возникшего инцидента</param>
        /// <param name="isSyncTags">True- выполнить синхронизацию тэгов по группе в БД</param>
        /// <returns><see cref="bool"/></returns>
        public static bool CheckGroup(string connectionString, string groupName, Guid groupId, List<TagMetaData> tags, Guid projectItemId, out string troubleMessage, bool isSyncTags)
        {
            Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");
            Constraints.CheckNotNullOrEmpty(groupName, "groupName");
            Constraints.CheckNotNullOrEmptyGuid(projectItemId, "projectItemId");

            // message holds the first failure found; at the end, an empty message means success.
            var message = string.Empty;

            var ping = new Ping();
            NpgsqlConnectionStringBuilder js = new NpgsqlConnectionStringBuilder(connectionString);
            if (js.Host != null)
            {
                string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
                byte[] buffer = Encoding.ASCII.GetBytes(data);
                int timeout = 500;
                var options = new PingOptions(4, true);
                // Here the ping sits outside the try, so an exception from Ping.Send reaches the
                // caller instead of becoming troubleMessage.
                var reply = SendPing(ping, js.Host, timeout, buffer, options);
                if (reply?.Status == IPStatus.Success)
                {
                    // From here on, any exception is caught and reported with its own text
                    // appended after a colon.
                    try
                    {
                        // The _CheckGroup_ marker plus the local short time gives this check pool
                        // keys distinct from those of the other checks.
                        NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(connectionString)
                        {
                            Pooling = true, ApplicationName = $"{js.ApplicationName}_CheckGroup_{DateTime.Now.ToShortTimeString()}",
                            MinPoolSize = 0, MaxPoolSize = 100
                        };

                        // Создать подключение к БД PostgreSQL
                        using (NpgsqlConnection connection = new NpgsqlConnection(builder.ConnectionString))
                        {
                            connection.Open();

                            if (connection.State == System.Data.ConnectionState.Open)
                            {
                                // Format and project failures share CheckDataBaseFormatError,
                                // formatted with the name of the database this connection opened.
                                if (CheckDataBaseFormat(connection) && PostgreSQLStorageUtilities.CheckDataBaseProject(projectItemId, connection))
                                {
                                    // Проверить состояние схемы БД
                                    if (PostgreSQLStorageUtilities.CheckDataBaseScheme(connection))
                                    {
                                        // Проверить наличие группы
                                        if (PostgreSQLStorageUtilities.CheckDataBaseGroup(groupName, groupId, connection))
                                        {
                                            // Провереить состояние списка тэгов
                                            if (PostgreSQLStorageUtilities.CheckDataBaseGroupTags(groupId, tags, connection))
                                            {
                                                // Runs only after the tag check passed; its result
                                                // changes the message but does not stop the optional
                                                // sync below.
                                                if (PostgreSQLStorageUtilities.CheckDataBaseIntegrityOfStorageByTags(connection))
                                                {
                                                    message = string.Empty;
                                                }
                                                else
                                                {
                                                    // Обнаружены проблемы с целостностью хранилища
                                                    message = Resources.Strings.DataBaseIntegrityError;
                                                }

                                                // Sync runs whenever the tags matched, even if the
                                                // integrity check has just set an error message.
                                                if (isSyncTags)
                                                {
                                                    // Выполнить синхронизацию тэгов в БД
                                                    SyncTagsByGroupInDataBase(connection);
                                                }
                                            }
                                            else
                                            {
                                                // Reported when no stored tag name matches any
                                                // NameId in tags, when the group has no stored tags,
                                                // or when no single database id exists for the
                                                // group.
                                                message = Resources.Strings.CheckDataBaseTagsError;
                                            }
                                        }
                                        else
                                        {
                                            // connection.Database is the name of the database the
                                            // connection is open on.
                                            message = string.Format(Resources.Strings.CheckDataBaseGroupError, connection.Database);
                                        }
                                    }
                                    else
                                    {
                                        message = Resources.Strings.CheckDataBaseSchemeError;
                                    }
                                }
                                else
                                {
                                    message = string.Format(Resources.Strings.CheckDataBaseFormatError, connection.Database);
                                }

                                connection.Close();
                            }
                            else
                            {
                                message = Resources.Strings.CheckConnectionError;
                            }

                            // An out parameter must be assigned before the early return below.
                            // Returning from inside the using still disposes the connection on the
                            // way out.
                            troubleMessage = message;

                            if (string.IsNullOrEmpty(troubleMessage))
                            {
                                return true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // ex.Message is appended so the caller sees the underlying Npgsql or SQL
                        // error text.
                        message = Resources.Strings.CheckConnectionError + ": " + ex.Message;
                        troubleMessage = message;
                        return false;
                    }
                }
                else
                {
                    // Set when the ping times out or returns any status other than Success.
                    message = Resources.Strings.DataBaseServerNotPing;
                }
            }

            // Reached after a failed stage, after a failed ping, or when Host is null.
            troubleMessage = message;

            return string.IsNullOrEmpty(troubleMessage);
        }

        /// <summary>
        /// Проверить базу данных перед запуском хранилища
        /// </summary>
        /// <param name="connectionString">Строка подключения</param>
        /// <param name="projectItemId">Идентификатор элемента проекта</param>
        /// <param name="troubleMessage">Строка с описанием возникшего инцидента</param>
        /// <returns><see cref="bool"/></returns>
        public static bool CheckStorage(string connectionString, Guid projectItemId, out string troubleMessage)
        {
            Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");
            Constraints.CheckNotNullOrEmptyGuid(projectItemId, "projectItemId");

            var message = string.Empty;

            var ping = new Ping();
            NpgsqlConnectionStringBuilder js = new NpgsqlConnectionStringBuilder(connectionString);
            if (js.Host != null)
            {
                string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
                byte[] buffer = Encoding.ASCII.GetBytes(data);
                int timeout = 500;
                var options = new PingOptions(4, true);
                // As in CheckGroup, the ping is outside the try, so its exceptions go to the
                // caller.
                var reply = SendPing(ping, js.Host, timeout, buffer, options);
                if (reply?.Status == IPStatus.Success)
                {
                    try
                    {
                        // Pooled builder with the _CheckStorage_ marker and the local short time
                        // in the application name; the pool holds 0 to 100 connections.
                        NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(connectionString)
                        {
                            Pooling = true,
                            ApplicationName = $"{js.ApplicationName}_CheckStorage_{DateTime.Now.ToShortTimeString()}",
                            MinPoolSize = 0,
                            MaxPoolSize = 100
                        };

                        // Создать подключение к БД PostgreSQL
                        using (NpgsqlConnection connection = new NpgsqlConnection(builder.ConnectionString))
                        {
                            // Открыть соединение с базой
                            connection.Open();

                            if (connection.State == System.Data.ConnectionState.Open)
                            {
                                // Only format and project are checked here, not scheme, groups or
                                // tags; this is the gate before the storage starts.
                                if (PostgreSQLStorageUtilities.CheckDataBaseFormat(connection) && PostgreSQLStorageUtilities.CheckDataBaseProject(projectItemId, connection))
                                {
                                    message = string.Empty;
                                }
                                else
                                {
                                    // One message covers both a wrong StorageFormat and a foreign
                                    // ProjectItemId.
                                    message = string.Format(Resources.Strings.CheckDataBaseFormatError, connection.Database);
                                }

                                connection.Close();
                            }
                            else
                            {
                                message = Resources.Strings.CheckConnectionError;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // This catch does not return, so control falls through to the shared
                        // assignment of troubleMessage below.
                        message = Resources.Strings.CheckConnectionError + ":  " + ex.Message;
                    }
                }
                else
                {
                    message = Resources.Strings.DataBaseServerNotPing;
                }
            }

            troubleMessage = message;

            // True when no stage wrote a message.
            return string.IsNullOrEmpty(troubleMessage);
        }

        /// <summary>
        /// Проверить на существование группы в БД
        /// </summary>
        /// <param name="groupName">Имя группы</param>
        /// <param name="groupId">Идентификатор группы</param>
        /// <param name="connection">Открытое подключение к БД</param>
        /// <returns><see cref="bool"/></returns>
        private static bool CheckDataBaseGroup(string groupName, Guid groupId, NpgsqlConnection connection)
        {
            // Проверка соединения
            Constraints.CheckNotNull(connection, "connection");

            // Проверка аргументов
            Constraints.CheckNotNullOrEmpty(groupName, "groupName");

            // Принудительная проверка состояния соединения
            if (CheckConnection(connection))
            {
                // Groups are looked up by the default Guid text, the 36-character hyphenated
                // lower-case form, stored in grouptagwt.name.
                string groupIdName = groupId.ToString();

                // Вернется не более одной строки
                List<string> nameGroups = new List<string>();

                // SQL запрос
                string query = @"SELECT descriptiongroup FROM public.grouptagwt WHERE name = @p";

                // Создать запрос
                using (NpgsqlCommand command = new NpgsqlCommand(query, connection))
                {
                    // The Guid text is bound as parameter @p rather than formatted into the SQL
                    // text.
                    command.Parameters.AddWithValue("p", groupIdName);
                    using (NpgsqlDataReader dr = command.ExecuteReader())
                    {
                        // Выполнить все команды
                        while (dr.Read())
                        {
                            // GetString(0) reads descriptiongroup; a NULL in that column makes
                            // GetString throw.
                            nameGroups.Add(dr.GetString(0));
                        }
                    }
                }

                // True only for exactly one row whose description equals groupName by
                // case-sensitive ordinal comparison. Zero rows or duplicate rows for the same Guid
                // give false, and a stored Temps checked against temps also fails.
                if (nameGroups.Count == 1 && nameGroups[0].Equals(groupName))
                {
                    return true;
                }
            }

            // Also the result when the connection is null or not fully open.
            return false;
        }

        /// <summary>
        /// Проверить состояние схемы БД группы
        /// </summary>
        /// <param name="connection">Открытое подключение к БД</param>
        /// <returns><see cref="bool"/></returns>
        private static bool CheckDataBaseScheme(NpgsqlConnection connection)
        {
            return true;
        }

        /// <summary>
        /// Синхронизировать список тэгов в БД
        /// </summary>
        /// <param name="connection">Открытое подключение к БД</param>
        private static void SyncTagsByGroupInDataBase(NpgsqlConnection connection)
        {
            // Проверка соединения
            Constraints.CheckNotNull(connection, "connection");
        }

        /// <summary>
        /// Проверить наличие таблиц для тэгов в группе
        /// </summary>
        /// <param name="connection">Открытое подключение к БД</param>
        /// <returns><see cref="bool"/></returns>
        private static bool CheckDataBaseIntegrityOfStorageByTags(NpgsqlConnection connection)
        {
            // Проверка соединения
            Constraints.CheckNotNull(connection, "connection");

            return connection.State == System.Data.ConnectionState.Open;
        }

        /// <summary>
        /// Проверить список тэгов в БД
        /// </summary>
        /// <param name="groupId">Идентификатор группы в проекте</param>
        /// <param name="tagsList">Список с тэгами</param>
        /// <param name="connection">Открытое подключение к БД</param>
        /// <returns><see cref="bool"/></returns>
        private static bool CheckDataBaseGroupTags(Guid groupId, List<TagMetaData> tagsList, NpgsqlConnection connection)
        {
            // Проверка аргументов
            Constraints.CheckNotNull(connection, "connection");
            Constraints.CheckNotNullOrEmptyGuid(groupId, "groupName");
            Constraints.CheckNotNull(tagsList, "tagsList");

            try
            {
                // This uses the same FullState test as the other checks, so a null, busy or closed
                // connection gives false.
                if (CheckConnection(connection))
                {
                    // Получить Id группы тэгов в БД
                    long dataBaseGroupId = GetGroupBaseId(groupId, connection);
                    // -1 from GetGroupBaseId means there is no single grouptagwt row for this
                    // Guid, which ends the check with false.
                    if (dataBaseGroupId != -1)
                    {
                        // список тэгов
                        List <string> nameTags = new List<string>();

                        // SQL запрос
                        string query = @"SELECT name FROM public.tags WHERE idgrouptag = @p";

                        // Создать запрос
                        using (NpgsqlCommand command = new NpgsqlCommand(query, connection))
                        {
                            // The database group id is bound as a long, so it is sent as bigint
                            // against tags.idgrouptag.
                            command.Parameters.AddWithValue("p", dataBaseGroupId);
                            using (NpgsqlDataReader dr = command.ExecuteReader())
                            {
                                // Выполнить все команды
                                while (dr.Read())
                                {
                                    // Collects every tag name stored for the group, in reader
                                    // order.
                                    nameTags.Add(dr.GetString(0));
                                }
                            }
                        }

                        if (nameTags.Count > 0)
                        {
                            // список найденных тэгов из БД в проекте
                            List<TagMetaData> tagsFounded = new List<TagMetaData>();
                            bool founded = false;
                            // The check passes as soon as one stored name equals the NameId of
                            // some project tag. For example, stored A and B against project
                            // NameIds B and C returns true, while stored A alone against B and C
                            // returns false. Unmatched names on either side do not affect the
                            // result.
                            foreach (string nameTag in nameTags)
                            {
                                for (int i = 0; i < tagsList.Count; i++)
                                {
                                    if (tagsList[i].NameId.Equals(nameTag))
                                    {
                                        tagsFounded.Add(tagsList[i]);
                                        founded = true;
                                        // break stops at the first project tag with that NameId,
                                        // so each stored name is matched at most once.
                                        break;
                                    }
                                }
                            }

                            if (founded)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            // A group with no stored tags fails the check.
                            return false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            // Reached when the connection is not open, the group id is -1, or no name matched.
            return false;
        }

        /// <summary>
        /// Получить идентификатор группы в БД
        /// </summary>
        /// <param name="settingsGroupId">Идентификатор группы в проекте</param>
        /// <param name="connection">Открытое подключение к БД</param>
        /// <returns><see cref="long"/></returns>
        public static long GetGroupBaseId(Guid settingsGroupId, NpgsqlConnection connection)
        {
            // По умолчанию, тэг не найден
            long result = -1;

            // Принудительная проверка состояния соединения
            if (connection != null && connection.FullState == System.Data.ConnectionState.Open)
            {
                // Same key as CheckDataBaseGroup: the default Guid text compared with
                // grouptagwt.name.
                string groupIdName = settingsGroupId.ToString();

                // Вернется не более одной строки
                List<long> ids = new List<long>();

                // SQL запрос
                string query = @"SELECT idgrouptag FROM public.grouptagwt WHERE name = @p";

                // Создать запрос
                using (NpgsqlCommand command = new NpgsqlCommand(query, connection))
                {
                    command.Parameters.AddWithValue("p", groupIdName);
                    using (NpgsqlDataReader dr = command.ExecuteReader())
                    {
                        // Выполнить все команды
                        while (dr.Read())
                        {
                            // GetInt64 reads idgrouptag as a 64-bit value.
                            ids.Add(dr.GetInt64(0));
                        }
                    }
                }

                // Zero or several matching rows both leave -1; two rows with the same name give
                // -1, not the first id.
                if (ids.Count == 1)
                {
                    result = ids[0];
                }
            }

            return result;
        }

        /// <summary>
        /// Проверить доступность соединения с базой
        /// </summary>
        /// <param name="connectionString">Строка подключения</param>
        /// <param name="message">сообщение</param>
        /// <param name="openConnection">готовое подключение</param>
        /// <returns><see cref="bool"/></returns>
        private static bool CheckDataBaseConnection(string connectionString, out NpgsqlConnection openConnection, out string message)
        {
            var isConnect = false;
            // openConnection stays null on every path except the success branch.
            openConnection = null;
            message = string.Empty;
            try
            {
                var ping = new Ping();
                NpgsqlConnectionStringBuilder js = new NpgsqlConnectionStringBuilder(connectionString);
                if (js.Host != null)
                {
                    string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
                    byte[] buffer = Encoding.ASCII.GetBytes(data);
                    int timeout = 500;
                    var options = new PingOptions(4, true);
                    var reply = SendPing(ping, js.Host, timeout, buffer, options);
                    if (reply?.Status == IPStatus.Success)
                    {
                        // Unlike the public checks, this connection uses the caller's string
                        // unchanged, without the pooling and application-name overrides.
                        var connection = new NpgsqlConnection(connectionString);

                        connection.Open();

                        if (connection.State == System.Data.ConnectionState.Open)
                        {
                            isConnect = true;
                            // On success the caller receives the open connection and must close
                            // and dispose it.
                            openConnection = connection;
                        }
                        else
                        {
                            isConnect = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception from parsing, pinging or opening gives false with the
                // not-connected text. A failed ping without an exception gives false with message
                // unchanged.
                isConnect = false;
                message = Resources.Strings.DataBaseNotConnected;
            }

            return isConnect;
        }

        /// <summary>
        /// Проверить совпадение базы проекта с элементом проекта
        /// </summary>
        /// <param name="projectItemId">Идентификатор элемента проекта</param>
        /// <param name="connection">Открытое подключение к БД</param>
        /// <returns><see cref="bool"/></returns>
        private static bool CheckDataBaseProject(Guid projectItemId, NpgsqlConnection connection)
        {
            // There is no exception handling here; query errors propagate to the caller's try.
            if (CheckConnection(connection))
            {
                // GuidToName is the same conversion CreateTrendStorage used when writing
                // ProjectItemId, so both sides of the comparison share one text form.
                string groupIdName = StringUtilities.GuidToName(projectItemId);

                // Вернется не более одной строки
                List<string> guaids = new List<string>();

                // SQL запрос
                string query = string.Format(PostgreSQLTrendStorageQueres.GetSettingsParameter, "ProjectItemId");
                
                // The settings query is built with string.Format from the fixed key ProjectItemId,
                // so no caller value enters the SQL text.
                using (NpgsqlCommand command = new NpgsqlCommand(query, connection))
                {
                   using (NpgsqlDataReader dr = command.ExecuteReader())
                    {
                        // Выполнить все команды
                        while (dr.Read())
                        {
                            // The setting value is read as a string from the first column.
                            guaids.Add(dr.GetString(0));
                        }
                    }
                }

                // Exactly one settings row is required. The trace line records whatever id the
                // database holds, before the comparison.
                if (guaids.Count == 1)
                {
                    System.Diagnostics.Trace.WriteLine("БД содержит хранилище для элемента проекта c Id:" + guaids[0]);
                    // Ordinal, case-sensitive comparison with the GuidToName form of
                    // projectItemId.
                    if (guaids[0].Equals(groupIdName))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Проверить базу данных на соответствие версии
        /// </summary>
        /// <param name="connection">Открытое подключение к БД</param>
        /// <returns><see cref="bool"/></returns>
        private static bool CheckDataBaseFormat(NpgsqlConnection connection)
        {
            // Compares with StorageFormat, which is 1. GetStorageFormat returns -1 for a closed
            // connection or a missing or repeated setting, so those cases never match.
            return GetStorageFormat(connection).Equals(StorageFormat);
        }

        /// <summary>
        /// Получить версию хранилища
        /// </summary>
        /// <param name="connection">открытое подключение к БД</param>
        /// <returns><see cref="int"/></returns>
        public static int GetStorageFormat(NpgsqlConnection connection)
        {
            // -1 stands for no readable format.
            int result = -1;
            if (CheckConnection(connection))
            {
                // Вернется не более одной строки
                List<string> guaids = new List<string>();

                // SQL запрос
                string query = string.Format(PostgreSQLTrendStorageQueres.GetSettingsParameter, "StorageFormat");
                
                // Same settings query template as CheckDataBaseProject, keyed by StorageFormat,
                // the key that WriteStorageFormat fills in.
                using (NpgsqlCommand command = new NpgsqlCommand(query, connection))
                {
                    using (NpgsqlDataReader dr = command.ExecuteReader())
                    {
                        // Выполнить все команды
                        while (dr.Read())
                        {
                            guaids.Add(dr.GetString(0));
                        }
                    }
                }

                if (guaids.Count == 1)
                {
                    // The single stored value goes through int.Parse: "1" gives 1, while a
                    // non-numeric setting throws FormatException to the caller instead of
                    // returning -1.
                    result = int.Parse(guaids[0]);
                }
            }

            return result;
        }

        /// <summary>
        /// Проверить соединение на доступность
        /// </summary>
        /// <param name="connection">Открытое подключение к БД</param>
        /// <returns><see cref="bool"/></returns>
        private static bool CheckConnection(NpgsqlConnection connection)
        {
            // FullState is compared for equality with Open. A null connection fails this test, and
            // so does an open one that also carries a busy flag such as Executing or Fetching.
            if (connection != null && connection.FullState == System.Data.ConnectionState.Open)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Создать БД хранения истории
        /// </summary>
        /// <param name="connectionString">строка соединения с базой</param>
        /// <param name="superUserLoginPsw">Пара  логин / пароль суперюзера</param>
        /// <returns><see cref="bool"/></returns>
        public static bool CreateStorageDataBaseWithUser(string connectionString, KeyValuePair<string, string> superUserLoginPsw)
        {
            // Проверка аргументов
            Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");
            Constraints.CheckNotNull(superUserLoginPsw, "superUserLoginPsw");

            // Every failure, including the rethrow from the inner catch, ends up wrapped in
            // HistoryDataBaseStorageException with PostgreSqlCreateDataBaseError, so the method
            // either returns true or throws.
            try
            {
                // Строитель строки подключения
                NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(connectionString)
                {
                    Username = superUserLoginPsw.Key,
                    Password = superUserLoginPsw.Value,
                    Database = string.Empty
                };

                // The server connection logs in with the superuser pair rather than the storage
                // user from the string, because that user is created through this very connection.
                builder.Pooling = true;
                // The application name gets the _StorageDataBaseWithUser_ marker and the local
                // short time.
                builder.ApplicationName = $"{builder.ApplicationName}_StorageDataBaseWithUser_{DateTime.Now.ToShortTimeString()}";
                builder.MinPoolSize = 0;
                builder.MaxPoolSize = 100;

                // Создать подключение к БД PostgreSQL
                using (NpgsqlConnection connection = new NpgsqlConnection(builder.ConnectionString))
                {
                    // The role is created first, then the database, one after the other on the
                    // same superuser connection. Both statements take the user name, password and
                    // database name from the unmodified connectionString, passed through
                    // EscapeIdentifier or EscapeLiteral.
                    try
                    {
                        // Открыть соединение
                        connection.Open();
                        
                        // Строитель строки подключения
                        NpgsqlConnectionStringBuilder storageBuilder = new NpgsqlConnectionStringBuilder(connectionString);

                        // SQL запрос для создания роли в БД
                        string queryCreateRole = string.Format(PostgreSQLTrendStorageQueres.CreateDataBaseRole, EscapeIdentifier(storageBuilder.Username), EscapeLiteral(storageBuilder.Password));
                        
                        // Создать команду
                        using (NpgsqlCommand command = new NpgsqlCommand())
                        {
                            // Установить подключение
                            command.Connection = connection;

                            // Установить запрос
                            command.CommandText = queryCreateRole;

                            // Выполнить запрос
                            command.ExecuteNonQuery();
                        }

                        // SQL запрос для создания БД
                        string queryCreateDataBase = string.Format(PostgreSQLTrendStorageQueres.CreateDataBase, EscapeIdentifier(storageBuilder.Database), EscapeIdentifier(storageBuilder.Username));
                        
                        // Создать БД
                        using (NpgsqlCommand cmd = new NpgsqlCommand(queryCreateDataBase, connection))
                        {
                            // Выполнить команду
                            cmd.ExecuteNonQuery();
                        }

                        // Закрыть подключение
                        connection.Close();
                        connection.Dispose();
                    }
                    catch (Exception exception)
                    {
                        // Clearing every pool drops pooled connections held by the process before
                        // the error goes on to the outer catch.
                        NpgsqlConnection.ClearAllPools();
                        throw exception;
                    }
                }

                // Reached only when both statements succeeded.
                return true;
            }
            catch (Exception exception)
            {
                // The original error is kept as InnerException; the collected exception list stays
                // empty.
                throw new HistoryDataBaseStorageException(Resources.Strings.PostgreSqlCreateDataBaseError, exception);
            }
        }

        /// <summary>
        /// Создать хранилище
        /// </summary>
        /// <param name="connectionString">строка подключения</param>
        /// <param name="superUserLoginPsw">Пара  логин / пароль суперюзера</param>
        /// <param name="projectItemId">Идентификатор элемента проекта</param>
        /// <returns><see cref="bool"/></returns>
        public static bool CreateTrendStorage(string connectionString, KeyValuePair<string, string> superUserLoginPsw, Guid projectItemId)
        {
            // Проверка аргументов
            Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");
            Constraints.CheckNotNull(superUserLoginPsw, "superUserLoginPsw");
            Constraints.CheckNotNullOrEmptyGuid(projectItemId, "projectItemId");

            // As with database creation, every failure is wrapped in
            // HistoryDataBaseStorageException, here with PostgreSqlCreateStorageError.
            try
            {
                // Строитель строки подключения
                NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(connectionString)
                {
                    Username = superUserLoginPsw.Key,
                    Password = superUserLoginPsw.Value
                };

                // Unlike CreateStorageDataBaseWithUser, the database name from connectionString is
                // kept, so the objects are created inside the storage database with superuser
                // rights.
                builder.Pooling = true;
                // The application name gets the _CreateTrendStorage_ marker and the local short
                // time.
                builder.ApplicationName = $"{builder.ApplicationName}_CreateTrendStorage_{DateTime.Now.ToShortTimeString()}";
                builder.MinPoolSize = 0;
                builder.MaxPoolSize = 100;

                // Создать подключение к БД PostgreSQL
                using (NpgsqlConnection connection = new NpgsqlConnection(builder.ConnectionString))
                {
                    connection.Open();

                    if (CheckConnection(connection))
                    {
                        // Создать таблицы, типы, процедуры, функции ...
                        using (NpgsqlCommand cmd = new NpgsqlCommand(PostgreSQLTrendStorageQueres.CreateObjects, connection))
                        {
                            // If CreateObjects throws, no settings row is written and the error is
                            // wrapped below.
                            cmd.ExecuteNonQuery();
                        }

                        // настоящие Id элемента проекта
                        var idQuery = string.Format(PostgreSQLTrendStorageQueres.InsertSettings, "ProjectItemId", StringUtilities.GuidToName(projectItemId));

                        // Writes the ProjectItemId setting in the GuidToName form that
                        // CheckDataBaseProject later compares against.
                        using (NpgsqlCommand cmd = new NpgsqlCommand(idQuery, connection))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        // настоящий формат хранения
                        WriteStorageFormat(connection, StorageFormat);

                        // Closing the connection
                        connection.Close();
                    }
                }

                return true;
            }
            catch (Exception exception)
            {
                throw new HistoryDataBaseStorageException(Resources.Strings.PostgreSqlCreateStorageError, exception);
            }
        }

        /// <summary>
        /// Записать версию хранилища
        /// </summary>
        /// <param name="connection">открытое подключение к БД</param>
        /// <param name="currentVersion">текущая версия хранилища</param>
        public static void WriteStorageFormat(NpgsqlConnection connection, int currentVersion)
        {
            // Does nothing when the connection is null or not fully open.
            if (CheckConnection(connection))
            {
                // The version goes into the InsertSettings template under StorageFormat as decimal
                // text: 1 becomes "1", which GetStorageFormat parses back.
                string query = string.Format(PostgreSQLTrendStorageQueres.InsertSettings, "StorageFormat", currentVersion.ToString());
                using (NpgsqlCommand cmdVersion = new NpgsqlCommand(query, connection))
                {
                    cmdVersion.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Принудительно удалить все пулы подключений к БД
        /// </summary>
        public static void ClearAllPoolConnection()
        {
            // Affects every Npgsql pool in the process, including the minute-stamped pools the
            // checks create.
            NpgsqlConnection.ClearAllPools();
        }

        /// <summary>
        /// Экранировать идентификатор для подстановки в кавычки SQL
        /// </summary>
        /// <param name="value">Идентификатор</param>
        /// <returns><see cref="string"/></returns>
        private static string EscapeIdentifier(string value)
        {
            // Doubles each double quote so the value can sit inside a quoted identifier: a"b
            // becomes a""b. Null stays null.
            return value?.Replace("\"", "\"\"");
        }

        /// <summary>
        /// Экранировать строковый литерал для подстановки в апострофы SQL
        /// </summary>
        /// <param name="value">Значение</param>
        /// <returns><see cref="string"/></returns>
        private static string EscapeLiteral(string value)
        {
            // Doubles each apostrophe for a single-quoted literal: it's becomes it''s. Null stays
            // null.
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Отправить эхо-запрос и освободить объект Ping
        /// </summary>
        /// <returns><see cref="PingReply"/></returns>
        private static PingReply SendPing(Ping ping, string host, int timeout, byte[] buffer, PingOptions options)
        {
            // The using disposes the passed-in Ping after its single Send, whatever the outcome;
            // exceptions from Send still reach the caller.
            using (ping)
            {
                return ping.Send(host, timeout, buffer, options);
            }
        }
        #endregion
    }

    #endregion

    #region Exception

    /// <summary>
    /// Исключение хранилища
    /// </summary>
    [Serializable()]
    public class HistoryDataBaseStorageException : Exception
    {
        #region Fields...

        /// <summary>
        /// Коллекция исключений
        /// </summary>
        private List<Exception> m_exceptions;

        #endregion Fields...

        #region Constructors...
        /// <summary>
        /// Инициализирует класс <see cref="HistoryDataBaseStorageException"/>
        /// </summary>
        public HistoryDataBaseStorageException()
            : this(String.Empty, new Exception[] { }, null)
        {
        }

        /// <summary>
        /// Инициализирует класс <see cref="HistoryDataBaseStorageException"/>
        /// </summary>
        /// <param name="exceptions">Коллекция исключений</param>
        public HistoryDataBaseStorageException(IEnumerable<Exception> exceptions)
            : this(String.Empty, exceptions, null)
        {
        }

        /// <summary>
        /// Инициализирует класс <see cref="HistoryDataBaseStorageException"/>
        /// </summary>
        /// <param name="message">Сообщение исключения</param>
        public HistoryDataBaseStorageException(string message)
            : this(message, new Exception[] { }, null)
        {
        }

        /// <summary>
        /// Инициализирует класс <see cref="HistoryDataBaseStorageException"/>
        /// </summary>
        /// <param name="message">Сообщение исключения</param>
        /// <param name="exceptions">Коллекция исключений</param>
        public HistoryDataBaseStorageException(string message, IEnumerable<Exception> exceptions)
            : this(message, exceptions, null)
        {
        }

        /// <summary>
        /// Инициализирует класс <see cref="HistoryDataBaseStorageException"/>
        /// </summary>
        /// <param name="message">Сообщение исключения</param>
        /// <param name="innerException">Внутреннее исключение</param>
        public HistoryDataBaseStorageException(string message, Exception innerException)
            : this(message, new Exception[] { }, innerException)
        {
        }

        /// <summary>
        /// Инициализирует класс <see cref="HistoryDataBaseStorageException"/>
        /// </summary>
        /// <param name="message">Сообщение исключения</param>
        /// <param name="exceptions">Коллекция исключений</param>
        /// <param name="innerException">Внутреннее исключение</param>
        public HistoryDataBaseStorageException(string message, IEnumerable<Exception> exceptions, Exception innerException)
            : base(message, innerException)
        {
            // Every other public constructor chains here. A null collection becomes an empty list,
            // and a given one is copied into a new list, so later changes to the source do not
            // reach the exception.
            m_exceptions = (exceptions != null) ? new List<Exception>(exceptions) : new List<Exception>();
        }

        /// <summary>
        /// Инициализирует класс <see cref="HistoryDataBaseStorageException"/> с данными сериализации.
        /// </summary>
        /// <param name="info">
        /// Класс, хранящий все свойства, необходимые для сериализации и десериализации
        /// объекта. 
        /// </param>
        /// <param name="context">
        /// Источник и назначение сериализованного потока.
        /// </param>
        public HistoryDataBaseStorageException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Reads the list under the same "Exceptions" key that GetObjectData writes; the two
            // names must stay equal.
            m_exceptions = (List<Exception>)info.GetValue("Exceptions", typeof(List<Exception>));
        }

        #endregion Constructors...

        #region Properties...

        /// <summary>
        /// Получить сообщение исключения
        /// </summary>
        public string ExceptionMessage
        {
            // Rebuilt on each access from Message and the collected exceptions.
            get { return GetExceptionMessage(); }
        }

        /// <summary>
        /// Получить/задать массив исключений
        /// </summary>
        public Exception[] Exceptions
        {
            // Returns a new array, so changes to it do not touch the internal list.
            get { return m_exceptions.ToArray(); }

            set
            {
                // The setter copies the given array; null resets the list to empty.
                m_exceptions = (value != null) ? new List<Exception>(value) : new List<Exception>();
            }
        }

        /// <summary>
        /// Получить количество исключений
        /// </summary>
        public int Count
        {
            get { return m_exceptions.Count; }
        }

        #endregion Properties...

        #region Methods...

        /// <summary>
        /// Добавить исключение
        /// </summary>
        /// <param name="ex">Добавить исключение</param>
        public void Add(Exception ex)
        {
            // Appends in call order; ToString and ExceptionMessage list entries in this order.
            m_exceptions.Add(ex);
        }

        /// <summary>
        /// Удалить исключение
        /// </summary>
        /// <param name="ex">Исключение, которое необходимо удалить</param>
        public void Remove(Exception ex)
        {
            // Removes the first entry equal to ex, which for exceptions means the same instance
            // unless Equals is overridden; nothing happens if it is absent.
            m_exceptions.Remove(ex);
        }

        /// <summary>
        /// Appends the collected exceptions after the base text, under a header line built from
        /// Resources.Strings.Exceptions, each followed by a blank line.
        /// </summary>
        public override string ToString()
        {
            StringBuilder retVal = new StringBuilder(base.ToString());

            retVal.AppendLine();
            retVal.AppendLine();
            retVal.AppendLine("---------------" + Resources.Strings.Exceptions + "---------------");
            retVal.AppendLine();

            foreach (Exception ex in m_exceptions)
            {
                retVal.AppendLine(ex.ToString());
                retVal.AppendLine();
            }

            return retVal.ToString();
        }

        /// <summary>
        /// Получить объект данных, необходимых для сериализации
        /// </summary>
        /// <param name="info">
        /// Свойства сериализации для текущего исключения
        /// </param>
        /// <param name="context">
        /// Контекст сериализации для текущего исключения
        /// </param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first; the list is then stored under the "Exceptions" key
            // that the serialization constructor reads.
            base.GetObjectData(info, context);

            // Сохранить информацию о том, в каком порядке было выброшено исключение
            info.AddValue("Exceptions", m_exceptions);
        }

        /// <summary>
        /// Получить сообщение исключения
        /// </summary>
        /// <returns>Сообщение исключения</returns>
        private string GetExceptionMessage()
        {
            string retVal = string.Empty;
            if (Message.Length > 0)
            {
                retVal = retVal + Message + System.Environment.NewLine;
            }

            // Starts with the exception's own message and a newline when that message is
            // non-empty, then appends each collected non-empty message with its own newline. For
            // example, Message X with collected messages A and an empty one gives X, newline, A,
            // newline.
            return Exceptions.Where(exception => exception.Message.Length > 0).Aggregate(retVal, (current, exception) => current + (exception.Message + System.Environment.NewLine));
        }

        #endregion Methods...
    }

    #endregion Exception
}
