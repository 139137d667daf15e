using System;
using System.Runtime.Serialization;

namespace Ralvatix.Tools
{
    /// <summary>
    /// Thrown when a file does not have the format it is read as.
    /// </summary>
    [Serializable]
    public class InvalidFileFormatException : Exception
    {
        public InvalidFileFormatException()
        {
        }

        public InvalidFileFormatException(string message)
            : base(message)
        {
        }

        public InvalidFileFormatException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected InvalidFileFormatException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
