/*
 * Factory contract that lists storage names and hands out editor, tools and version objects;
 * versions come by storage number or by checking a connection string.
 */
using System.Collections.Generic;

namespace DataBase.Tools
{
    public interface IWTFactory
    {
        List<string> GetWTStorageNames();

        WT.IWTStorageEditor GetWTStorageEditor();

        WT.IWTStorageTools GetWTStorageTools();

        WT.IWTStorageVersion GetWTStorageVersion(string storageNumber);

        WT.IWTStorageVersion CheckWTStorageVersion(string connectionString);

        WT.IWTStorageVersion CheckSimpleWTStorageVersion(string connectionString);
    }
}
