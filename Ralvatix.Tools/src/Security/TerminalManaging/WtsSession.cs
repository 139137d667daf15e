/*
 * Managed copy of one session's state, id, station name, domain, user, and connect and logon
 * times.
 */
using System;

namespace Ralvatix.Tools.Security.TerminalManaging
{
    public class WtsSession : ICloneable
    {
        public WtsConnectState State { get; set; }

        public uint SessionId { get; set; }

        public string WinStationName { get; set; }

        public string Domain { get; set; }

        public string UserName { get; set; }

        public DateTime ConnectTime { get; set; }

        public DateTime LogonTime { get; set; }

        #region ICloneable Members

        /// <summary>
        /// A shallow copy suffices because every property is a string or value type.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
