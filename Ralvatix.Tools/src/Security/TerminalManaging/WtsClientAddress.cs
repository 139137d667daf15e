/*
 * Managed client address family and text; Clone copies both, sharing no mutable state.
 */
using System;
using System.Net.Sockets;

namespace Ralvatix.Tools.Security.TerminalManaging
{
    public class WtsClientAddress : ICloneable
    {
        public AddressFamily Family { get; set; }

        public string Address { get; set; }

        #region ICloneable Members

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
