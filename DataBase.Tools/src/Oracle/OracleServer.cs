/*
 * Holds one host name from the TNS file together with its alias list, which is stored by reference
 * and grown later by DBObjectDescription.AddTwinStr.
 */
using System.Collections.Generic;

using Ralvatix.Tools.Utilities;

namespace DataBase.Tools.Oracle
{
    public class OracleServer
    {
        public OracleServer(string serverDB, List<string> db)
        {
            Constraints.CheckNotNullOrEmpty(serverDB, "serverDB");
            Constraints.CheckNotNull(db, "db");

            ServerName = serverDB;
            DataBase = db;
        }

        public string ServerName
        {
            get;
            private set;
        }

        public List<string> DataBase
        {
            get;
            private set;
        }
    }
}
