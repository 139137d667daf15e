namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
    /// <summary>
    /// Делегат для вызова события сброса списка точек в файл кэша
    /// </summary>
    public delegate void SendPointsToBackFileCacheHandler(object sender, SendPointsToBackFileCacheEventArgs e);
}
