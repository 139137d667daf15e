using System.Collections.Generic;

namespace DataBase.Tools.MySQL
{
    /// <summary>
    /// Дополнительные функции для построения строки подключения MySQL
    /// </summary>
    public interface IMySQLConnectionStringCallback
    {
        /// <summary>
        /// Вернуть список БД на к-рых можно выполнить подключение
        /// </summary>
        /// <param name="connectionString">строка соединения с сервером</param>
        List<string> GetDataBasesNames(string connectionString);
    }
}
