// Stand-in for the licence part of the WideTrack server host program (not in the repository), which
// reads the registration from the hardware key: the IRegInfo handed to Ralvatix.TDS.Tools.RegInfo.Init.
// There is no key and no registration on these machines, so it always refuses: no key, no points, no
// trial, an expired date, the hardware key failed and the projects stopped.
using System;
using Ralvatix.TDS.Tools;

namespace WideTrackServer
{
    public class RefusedRegInfo : IRegInfo
    {
        public string RegistrationKey { get { return string.Empty; } }
        public string RegistrationInfo { get { return string.Empty; } }
        public string Name { get { return string.Empty; } }
        public int Points { get { return 0; } }
        public string HardwareID { get { return string.Empty; } }
        public DateTime KeyExpirationDate { get { return DateTime.MinValue; } }
        public bool IsTrial { get { return false; } }
        public int TrialTotal { get { return 0; } }
        public int TrialLeft { get { return 0; } }
        public bool IsHardwareKey { get { return false; } }
        public bool IsProtect { get { return true; } }
        public bool IsHardwareKeyFail { get { return true; } }
        public int HardwareKeyFailTotal { get { return 0; } }
        public int HardwareKeyFailLeft { get { return 0; } }
        public bool IsProjectsStopped { get { return true; } }
        public bool IsUseSurveyModule { get { return false; } }
    }
}
