using System;
using System.Data.Common;
using Npgsql;

namespace Ralvatix.Tools.DataBaseTools.PostgreSQL.Design
{
    /// <summary>
    /// Разбор и сборка строк подключения PostgreSQL для диалогов. Npgsql 4.1 не поддерживает
    /// Integrated Security под Mono: конструктор строителя с "Integrated Security=True" бросает
    /// ArgumentException, свойство IntegratedSecurity = true - NotSupportedException. Здесь такой
    /// ключ читается и убирается из строки, а установка, которую среда не поддерживает, пропускается
    /// (подключение тогда идет без имени и пароля и сообщает ошибку авторизации).
    /// </summary>
    internal static class PostgreSQLConnectionStrings
    {
        private static readonly string[] IntegratedSecurityKeys = { "Integrated Security", "IntegratedSecurity" };

        /// <summary>
        /// Создает строитель по строке подключения.
        /// </summary>
        /// <param name="connectionString">строка подключения</param>
        /// <param name="integratedSecurity">значение Integrated Security из строки</param>
        public static NpgsqlConnectionStringBuilder CreateBuilder(string connectionString, out bool integratedSecurity)
        {
            try
            {
                var builder = new NpgsqlConnectionStringBuilder(connectionString);
                integratedSecurity = builder.IntegratedSecurity;
                return builder;
            }
            catch (ArgumentException)
            {
                var generic = new DbConnectionStringBuilder { ConnectionString = connectionString };
                integratedSecurity = false;
                bool found = false;
                foreach (string key in IntegratedSecurityKeys)
                {
                    object value;
                    if (generic.TryGetValue(key, out value))
                    {
                        found = true;
                        bool enabled;
                        integratedSecurity |= bool.TryParse(Convert.ToString(value), out enabled) && enabled;
                        generic.Remove(key);
                    }
                }
                if (!found)
                    throw;
                return new NpgsqlConnectionStringBuilder(generic.ConnectionString);
            }
        }

        /// <summary>
        /// Создает строитель по строке подключения (значение Integrated Security отбрасывается).
        /// </summary>
        public static NpgsqlConnectionStringBuilder CreateBuilder(string connectionString)
        {
            bool integratedSecurity;
            return CreateBuilder(connectionString, out integratedSecurity);
        }

        /// <summary>
        /// Задает Integrated Security, если среда его поддерживает; иначе оставляет false.
        /// </summary>
        public static void SetIntegratedSecurity(NpgsqlConnectionStringBuilder builder, bool value)
        {
            try
            {
                builder.IntegratedSecurity = value;
            }
            catch (NotSupportedException)
            {
                builder.IntegratedSecurity = false;
            }
            catch (ArgumentException)
            {
                builder.IntegratedSecurity = false;
            }
        }
    }
}
