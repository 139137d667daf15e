/*
 * Signals a failure in this security code, with each constructor passing its arguments straight to
 * Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Ralvatix.Tools.Security
{
    [Serializable()]
    public class ProjectSecurityException : Exception
    {
        public ProjectSecurityException()
            : base()
        {
        }

        public ProjectSecurityException(string message)
            : base(message)
        {
        }

        public ProjectSecurityException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data when a serialized instance is read back.
        /// </summary>
        protected ProjectSecurityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
