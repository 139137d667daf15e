/*
 * Sets up the Oracle factory: Initialize assigns Oracle storage tools and adds one Oracle storage
 * to the inherited Storages list.
 */
using DataBase.Tools.Exceptions;
using DataBase.Tools.WT.MSSQL;

namespace DataBase.Tools.WT.Oracle
{
    internal class OracleWTFactory : WTFactory
    {
        protected override void Initialize()
         {
             this.StorageTools = new OracleWTStorageTools();
             this.Storages.Add(new OracleWTStorage11());
         }
    }
}
