/*
 * Exception type whose four constructors pass their arguments straight to System.Exception, so
 * message and inner exception behave exactly as in the base class.
 */
using System;
using System.Runtime.Serialization;

namespace Ralvatix.Tools
{
    /// <summary>
    /// Thrown when a requested item is not found.
    /// </summary>
    [Serializable]
    public class ItemNotFoundException : Exception
    {
        public ItemNotFoundException()
        {
        }

        public ItemNotFoundException(string message)
            : base(message)
        {
        }

        public ItemNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Lets serialization rebuild the exception; the [Serializable] attribute relies on it.
        /// </summary>
        protected ItemNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
