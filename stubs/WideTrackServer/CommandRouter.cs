// Stand-in for the command router of the WideTrack server host program (not in the repository): the
// subclass of Ralvatix.TDS.Tools.CCommandRouter that the server runs on its command thread. It holds
// the server's control commands and hands the control-command XML of a session to ExecuteCommands.
using System;
using Ralvatix.TDS.Tools;
using Ralvatix.Tools.ControlCommands;

namespace WideTrackServer
{
    public class ServerCommandRouter : CCommandRouter
    {
        public void RegisterCommand(IControlCommand command)
        {
            m_pCommands[command.Name] = command;
        }

        public string ExecuteControlCommands(Guid vSessionID, string sCmdInXML)
        {
            return ExecuteCommands(vSessionID, sCmdInXML);
        }
    }
}
