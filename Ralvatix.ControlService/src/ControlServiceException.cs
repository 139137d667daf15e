/*
 * Exception type for control service errors, with the usual message, inner-exception and
 * serialization constructors, each passing straight to ApplicationException.
 */
using System;
using System.Runtime.Serialization;


namespace Ralvatix.ControlService
{
    [Serializable]
    public class ControlServiceException : ApplicationException
    {
        public ControlServiceException() { }

        public ControlServiceException(string message)
            : base(message) { }

        public ControlServiceException(string message, Exception innerException)
            : base(message, innerException) { }

        /// <summary>
        /// Used during deserialization; the base class restores the message and inner exception
        /// from the serialized data.
        /// </summary>
        public ControlServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}
