/*
 * Event data that carries one RoleInfo. It is set once in the constructor and is read-only to
 * event handlers.
 */
using System;
using OBRETIX.SecurityModule.Common;

namespace OBRETIX.SecurityModule.WinClinet
{
    public class RoleEventArgs : EventArgs
    {
        private readonly RoleInfo _roleInfo;

        public RoleEventArgs(RoleInfo roleInfo)
        {
            _roleInfo = roleInfo;
        }

        public RoleInfo RoleInfo { get { return _roleInfo; } }
    }
}
