/*
 * Names the OBD store for security sessions; SecurityModule.Load looks it up by this ID and
 * rebuilds the session manager from its elements.
 */
using System;
using Ralvatix.TDS.Tools;
using WT.DataBase.Setting;

namespace OBRETIX.SecurityModule.Server
{
    public class SecurityOBDSavingModule : IndexedOBDSavingModule
    {
        public static readonly Guid _id = new Guid("88888888-1111-0000-0000-D1E372486062");

        private const String _csSecurityOBD = "SecurityOBD";

        public override Guid ID
        {
            get { return _id; }
        }

        public override String Name
        {
            get { return _csSecurityOBD; }
        }
    }
}
