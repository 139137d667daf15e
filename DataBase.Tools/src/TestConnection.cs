using System;
using DataBase.Tools.MSSQL;

namespace DataBase.Tools
{
    /// <summary>
    /// Класс с методами для тестирования заданного подключения к базе данных.
    /// </summary>
    public sealed class TestConnection
    {
        /// <summary>
        /// Тест подключения к базе данных.
        /// </summary>
        /// <param name="dbProvider">Провайдер базы данных.</param>
        /// <param name="connectionString">строка соединения.</param>
        /// <exception cref="NotSupportedException"></exception>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="System.Data.Common.DbException">База данных недоступна или строка подключения задана неверно.</exception>
        public static void TestDBConnection(String dbProvider, String connectionString)
        {
            // Provider matching is exact and case-sensitive; only "MSSQL" is accepted, and any
            // other value, including null, throws NotSupportedException.
            if ("MSSQL".Equals(dbProvider))
            {
                MSSQLTools MTools = new MSSQLTools();
                ((IDMSTools)MTools).VerifyConnectionString(connectionString);
            }
            else
            {
                throw new NotSupportedException(String.Format("Provider {0} not found.", dbProvider));
            }
        }
    }
}
