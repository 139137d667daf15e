using System;
using System.Runtime.Serialization;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Exceptions
{
    /// <summary>
    /// Represents an exception in the notifications module.
    /// </summary>
    [Serializable]
    public class NotificationException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationException"/> class.
        /// </summary>
        public NotificationException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationException"/> class.
        /// </summary>
        /// <param name="message">The error description message.</param>
        public NotificationException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationException"/> class.
        /// </summary>
        /// <param name="message">The error description message.</param>
        /// <param name="innerException">The <see cref="Exception"/> causing this one.</param>
        public NotificationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationException"/> class.
        /// </summary>
        /// <param name="info">Holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">Contains contextual information about the source or destination.</param>
        protected NotificationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
