 /*
  * Holds two named-mutex constants; every process that opens a mutex under the same name gets the
  * same operating-system mutex.
  */
 using Ralvatix.TDS.Tools;

namespace Ralvatix.TDS.Tools
{
    public static class ControlServiceAndAgentTypes
    {
        public const string MutexNameRunWTServerHost = "WideTrack_ControlService_SingleInstance";
        public const string MutexReStartWTServerHost = "WideTrack_ControlService_Restart";
    }
}
