/*
 * Internal error codes for the EnergyCity storage: None is -1, and the other codes count up from
 * zero for connection, procedure and tag steps.
 */
namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
    /// <summary>
    /// Список ошибок
    /// </summary>
    internal enum EnergyCityError
    {
        /// <summary>
        /// Нет ошибки
        /// </summary>
        None = -1,
        NoConnection = 0,
        CreateProcedureCreateTable = 1,
        CreateProcedureRemoveOldTable = 2,
        CreateProcedureCheckTable = 3,
        ExecuteProcedureCheckTable = 4,
        GetTag = 5,
    }
}
