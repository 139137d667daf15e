/*
 * Sets up the MSSQL factory: Initialize assigns its storage tools and appends MSSQLWTStorage12,
 * MSSQLWTStorage11 and EnergyCityStorage to Storages.
 */
using DataBase.Tools.WT.MSSQL.StorageVersion12;
using DataBase.Tools.WT.MSSQL.StrorageEnergyCity;
using DataBase.Tools.WT.MSSQL.StrorageVersion11;

namespace DataBase.Tools.WT.MSSQL
{
    /// <summary>
    /// Фабрика по созданию обьекта для работы с  БД  MSSQLServer.
    /// </summary>
    public class MSSQLWTFactory : WTFactory
    {
        protected override void Initialize()
        {
            StorageTools = new MSSQLWTStorageTools();
            // Storages is appended to, not replaced, so the three entries follow this insertion
            // order.
            Storages.Add(new MSSQLWTStorage12());
            Storages.Add(new MSSQLWTStorage11());
            Storages.Add(new EnergyCityStorage());
        }
    }
}
