using System.Data.SqlClient;

namespace DataBase.Tools.WT.MSSQL
{
    /// <summary>
    /// Делегат для выполнения SQL в методе ExecuteDBConection
    /// </summary>
    /// <param name="sqlCommand">Запрос SQL</param>
    /// <param name="sqlConnection">Соединение SQL</param>
    public delegate void ExecuteDBActionDelegate(SqlConnection sqlConnection, SqlCommand sqlCommand);
}
