using System.Collections.Generic;

namespace DataBase.Tools.Oracle
{
    /// <summary>
    /// Вспомогательные функции.
    /// </summary>
    public interface IOracleConnectionStringTools
    {
        /// <summary>
        /// Получить информацию о доступных серверах и базах данных.
        /// </summary>
        List<OracleServer> GetDbAndServer();
    }
}
