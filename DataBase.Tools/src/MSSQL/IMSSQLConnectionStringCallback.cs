using System.Collections.Generic;

namespace DataBase.Tools.MSSQL
{
    /// <summary>
    /// Дополнительные функции для построения строки подключения MS SQL
    /// </summary>
    public interface IMSSQLConnectionStringCallback
    {
        /// <summary>
        /// Вернуть список серверов
        /// </summary>
        List<string> GetServersNames();

        /// <summary>
        /// Вернуть список БД на к-рых можно выполнить подключение
        /// </summary>
        /// <param name="connectionString">строка соединения с сервером</param>
        List<string> GetDataBasesNames(string connectionString);
    }
}
