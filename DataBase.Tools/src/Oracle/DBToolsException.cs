using System;
using System.Data.OracleClient;

namespace DataBase.Tools.Oracle
{
    /// <summary>
    /// Both constructors build the exception message from their arguments.
    /// </summary>
    class DBToolsException : ApplicationException
    {
        public DBToolsException(string exc_str) : base(exc_str) { }
        /// <summary>
        /// The thrown message joins both texts, e.g. "Open failed" and "timeout" give "Open failed
        /// = timeout".
        /// </summary>
        public DBToolsException(string exc_str, Exception _ex) 
            : base(exc_str+" = "+_ex.Message, _ex)
        {
        }
    }
}
