/*
 * Exception type for the SQL connector, with the usual message and inner-exception constructors
 * plus the protected constructor that rebuilds an instance from SerializationInfo during
 * formatter-based serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Ralvatix.Connectors.SQLConnector
{
    [Serializable]
    public class SQLConnectorException : Exception
    {
        public SQLConnectorException()
            : base()
        {
        }

        public SQLConnectorException(string message)
            : base(message)
        {
        }

        public SQLConnectorException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected SQLConnectorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
