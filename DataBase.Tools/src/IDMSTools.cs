using System.Collections.Generic;
using DataBase.Tools.Data;

namespace DataBase.Tools
{
    /// <summary>
    /// Интерфейс предоставляющий API для работы с DMS
    /// </summary>
    public interface IDMSTools
    {
        /// <summary>
        /// запускает тест подключения с определенной строкой, результат выводит в отдельном окне
        /// используя interop
        /// </summary>
        /// <param name="connectionString">строка подключения к ИД</param>
        /// <returns>результат подключения к ИД</returns>
        bool VerifyConnectionString(string connectionString);

        /// <summary>
        /// верификация sql запроса
        /// </summary>
        /// <param name="connectionString">строка подключения к ИД</param>
        /// <param name="sqlQuery">sql запрос</param>
        bool VerifySqlQuery(string connectionString, string sqlQuery);

        /// <summary>
        /// информация о таблице
        /// </summary>
        /// <param name="connectionString">строка подключения к ИД</param>
        /// <param name="sqlQuery">sql запрос</param>
        Data.TableInfo GetTableInfo(string connectionString, string sqlQuery);

        /// <summary>
        /// возвращает значения колонок
        /// </summary>
        /// <param name="connectionString">строка подключения</param>
        /// <param name="sqlQuery">sql запрос</param>
        /// <param name="columnName">имя колонки</param>
        List<object> GetColumnValues(string connectionString, string sqlQuery, string columnName);

        /// <summary>
        /// тестирование строки подключения через open или с помощью других средств, без отдельного окна
        /// </summary>
        /// <param name="connectionString">строка подключения</param>
        /// <returns>открылось или нет подключение</returns>
        bool TestConnection(string connectionString);

        /// <summary>
        /// Таймаут подключения к базе данных, если возможно.
        /// </summary>
        /// <param name="connectionString">строка подключения</param>
        /// <returns>Возвращает таймаут подключения к базе данных. -1 если он не может быть получен.</returns>
        int GetConnectionTimeout(string connectionString);

        /// <summary>
        /// Проверяет имя БД на доступность и корректность.
        /// </summary>
        /// <param name="dbName">Имя БД</param>
        bool CheckDBName(string dbName);

        /// <summary>
        /// Checks only the format of a connection string, as opposed to TestConnection, which
        /// actually opens a connection.
        /// </summary>
        bool CheckConnectionStringFormat(string connectionString);
    }
}
