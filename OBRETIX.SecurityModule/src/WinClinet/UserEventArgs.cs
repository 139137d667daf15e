/*
 * Carries the UserInfo of the user that a SecurityConfigurator user event reports, exactly as
 * given to the constructor.
 */
using System;
using OBRETIX.SecurityModule.Common;

namespace OBRETIX.SecurityModule.WinClinet
{
    public class UserEventArgs : EventArgs
    {
        private readonly UserInfo _userInfo;

        public UserEventArgs(UserInfo userInfo)
        {
            _userInfo = userInfo;
        }

        public UserInfo UserInfo { get { return _userInfo; } }
    }
}
