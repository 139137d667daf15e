/*
 * Defers a call to a callback that takes one user ID. Both are captured in the constructor, and
 * DoCommand invokes the callback with that ID.
 */
using System;

namespace Ralvatix.TDS.Tools
{
    public class ServerCommandFromUser : IServerCommand
    {
        private SMDelegate _pFunc;
        private Guid _vUserID;

        public delegate void SMDelegate(Guid vUserID);

        public ServerCommandFromUser(SMDelegate pFunc, Guid vUserID)
        {
            _pFunc = pFunc;
            _vUserID = vUserID;
        }

        public void DoCommand()
        {
            _pFunc(_vUserID);
        }
    }
}
