/*
 * Wraps an exception from database work so it can be passed to database-exception event
 * subscribers; the property is set once in the constructor.
 */
using System;

namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
    /// <summary>
    /// Аргументы исобытия - исключения базы данных
    /// </summary>
    public class DbExceptionEventArgs : EventArgs
    {
        public Exception GetDbException { get; private set; }
        public DbExceptionEventArgs(Exception strException)
        {
            GetDbException = strException;
        }
    }
}
