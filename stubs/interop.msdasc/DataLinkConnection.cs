// Stand-in for the ADO connection object (msado15.dll, COM) that the Data Links dialog hands back: it carries
// the connection string the dialog built, which is all its callers read. ADO and OLE DB providers are not on
// these machines, so opening the connection or running anything on it is not supported here.
using System;
using interop.adodb;

namespace interop.msdasc
{
    internal class DataLinkConnection : _Connection
    {
        private const string NoAdo = "ADO is not on this machine: this connection only carries its connection string.";

        public string ConnectionString { get; set; } = string.Empty;

        public void Close() { throw new NotSupportedException(NoAdo); }

        public Recordset Execute(string CommandText, out object RecordsAffected, int Options = -1) { throw new NotSupportedException(NoAdo); }

        public int BeginTrans() { throw new NotSupportedException(NoAdo); }

        public void CommitTrans() { throw new NotSupportedException(NoAdo); }

        public void RollbackTrans() { throw new NotSupportedException(NoAdo); }

        public void Open(string ConnectionString = "", string UserID = "", string Password = "", int Options = -1) { throw new NotSupportedException(NoAdo); }

        public Recordset OpenSchema(SchemaEnum Schema, object Restrictions, object SchemaID) { throw new NotSupportedException(NoAdo); }

        public void Cancel() { throw new NotSupportedException(NoAdo); }
    }
}
