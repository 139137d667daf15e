/*
 * Managed copy of a session client's name, domain, user and address.
 */
using System;

namespace Ralvatix.Tools.Security.TerminalManaging
{
    public class WtsClient : ICloneable
    {
        public string ClientName { get; set; }

        public string Domain { get; set; }

        public string UserName { get; set; }

        public uint ClientAddressFamily { get; set; }

        public string ClientAddress { get; set; }

        #region ICloneable Members

        /// <summary>
        /// Shallow copy; every property is a string or value type, so nothing mutable is shared.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
