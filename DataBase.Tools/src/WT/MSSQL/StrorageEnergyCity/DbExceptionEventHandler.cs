namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
    /// <summary>
    /// Делегат для вызова события исключения БД
    /// </summary>
    public delegate void DbExceptionEventHandler(object sender, DbExceptionEventArgs e);
}
