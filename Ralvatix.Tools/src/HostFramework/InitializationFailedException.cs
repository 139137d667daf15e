using System;
using System.Runtime.Serialization;

namespace Ralvatix.Tools.HostFramework
{
    /// <summary>
    /// Thrown when the start-up of the host cannot go on; the host logs it and Init() returns false.
    /// </summary>
    [Serializable]
    public class InitializationFailedException : Exception
    {
        public InitializationFailedException()
        {
        }

        public InitializationFailedException(string message)
            : base(message)
        {
        }

        public InitializationFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected InitializationFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
