/*
 * A serializable exception type that passes an optional message and inner exception unchanged to
 * the matching base Exception constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Ralvatix.ObjectModel.HistoricalService
{
    [Serializable]
    public class HistoryOperationException : Exception
    {
        public HistoryOperationException()
        { }
        public HistoryOperationException(string message) : base(message)
        { }
        public HistoryOperationException(string message, Exception innerException) : base(message, innerException)
        {
        }
        /// <summary>
        /// Rebuilds the exception from serialized data during deserialization; it stores no fields
        /// beyond those of Exception.
        /// </summary>
        protected HistoryOperationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

}
