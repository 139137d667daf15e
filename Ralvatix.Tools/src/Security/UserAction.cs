/*
 * Flag set of user actions; for example, Login | Logoff gives 3.
 */
using System;

namespace Ralvatix.Tools.Security
{
    [Flags]
    public enum UserAction
    {
        None = 0,
        Login = 0x1,
        Logoff = 0x2
    }
}
