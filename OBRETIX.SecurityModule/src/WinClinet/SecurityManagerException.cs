/*
 * Base exception of the security client, from which the role- and user-not-found exceptions
 * derive; it offers the four usual exception constructors.
 */
using System;
using System.Runtime.Serialization;

namespace OBRETIX.SecurityModule.WinClinet
{
    [Serializable]
    public class SecurityManagerException : Exception
    {
        #region Constrtucturs
        public SecurityManagerException()
        {
        }
        public SecurityManagerException(String message)
            : base(message)
        {
        }
        public SecurityManagerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        /// <summary>
        /// Used by the runtime when a serialized instance is rebuilt; the derived exceptions chain
        /// their own such constructors to it.
        /// </summary>
        public SecurityManagerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
