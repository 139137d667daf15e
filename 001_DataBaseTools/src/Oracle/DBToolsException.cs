using System;
using System.Data.OracleClient;

namespace DataBase.Tools.Oracle
{
    /// <summary>
    /// Both constructors throw an ApplicationException built from their arguments rather than
    /// returning.
    /// </summary>
    class DBToolsException : ApplicationException
    {
        public DBToolsException(string exc_str) { throw new ApplicationException(exc_str); }
        /// <summary>
        /// The thrown message joins both texts, e.g. "Open failed" and "timeout" give "Open failed
        /// = timeout".
        /// </summary>
        public DBToolsException(string exc_str, Exception _ex) 
        {
            throw new ApplicationException(exc_str+" = "+_ex.Message);
        }
    }
}
