/*
 * Lets activity handlers report whether the user's password check succeeded.
 */
using System;

namespace Ralvatix.SCADA.Core.Desktops
{
    public class OnUserActivityAfterIdleTimeoutEventArgs : EventArgs
    {
        public bool PasswordCheckOk { get; set; }
    }
}
