/*
 * Captures a callback and its three arguments at construction, so DoCommand can make the call
 * later through IServerCommand. The arguments are fixed once the object is built.
 */
using System;

namespace Ralvatix.TDS.Tools
{
    public class ServerCommandFromServer : IServerCommand
    {
        public delegate void SMDelegate(Guid vID, string sIPC, int nId);

        private SMDelegate _pFunc;
        private Guid _vID;
        private string _sIPC;
        private int _nId;

        public ServerCommandFromServer(SMDelegate pFunc, Guid vID, string sIPC, int nId)
        {
            _pFunc = pFunc;
            _vID = vID;
            _sIPC = sIPC;
            _nId = nId;
        }

        public void DoCommand()
        {
            _pFunc(_vID, _sIPC, _nId);
        }
    }
}
