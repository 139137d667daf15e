using System.Collections.Generic;
using DataBase.Tools.Data;

namespace DataBase.Tools
{
    /// <summary>
    /// интерфейс для работы с sql запросами длоя конкретных ИД
    /// </summary>
    public interface ISqlQueryCallback
    {
        /// <summary>
        /// вызов конструктора запросов для определенной ИД, применяется когда xml имеет <c>type = "composer"</c>
        /// </summary>
        /// <param name="sqlQueryInfo">класс определенной структуры в котором могут возвращаться любые необходимые данные</param>
        string Make(Data.SqlQueryInfo sqlQueryInfo);

        /// <summary>
        /// список таблиц
        /// </summary>
        /// <param name="connectionString">строка подключения к ИД</param>
        List<string> GetTablesNames(string connectionString);


        /// <summary>
        /// верификация таблицы
        /// </summary>
        /// <param name="connectionString">строка подключения к ИД</param>
        /// <param name="tableName">имя таблицы</param>
        bool VerifyTable(string connectionString, string tableName);

        /// <summary>
        /// информация о таблице
        /// </summary>
        /// <param name="connectionString">строка подключения к ИД</param>
        /// <param name="tableName">имя таблицы</param>
        Data.TableInfo GetTableInfo(string connectionString, string tableName);
    }
}
