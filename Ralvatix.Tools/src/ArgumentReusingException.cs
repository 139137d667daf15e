/*
 * Declares a second ArgumentException subtype, built like the empty-argument one: it has no extra
 * fields, and each constructor only forwards its arguments to the base class, so the type itself
 * is what handlers tell it apart by.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Ralvatix.Tools
{
    [Serializable]
    public class ArgumentReusingException : ArgumentException
    {
        //
        // For guidelines regarding the creation of new exception types, see
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconerrorraisinghandlingguidelines.asp
        // and
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dncscol/html/csharp07192001.asp
        //

        public ArgumentReusingException()
        {
        }

        public ArgumentReusingException(string message) : base (message)
        {
        }

        public ArgumentReusingException(string message, Exception innerException) : base (message, innerException)
        {
        }

        /// <summary>
        /// Parameter name comes before message here, the reverse of ArgumentException, and is
        /// reordered when forwarded.
        /// </summary>
        public ArgumentReusingException(string parameterName, string message) : base (message, parameterName)
        {
        }

        public ArgumentReusingException(string parameterName, string message, Exception innerException) : base(message, parameterName, innerException)
        {
        }

        /// <summary>
        /// Used when an instance of this Serializable type is deserialized.
        /// </summary>
        protected ArgumentReusingException(SerializationInfo info, StreamingContext context) : base (info, context)
        {
        }
    }
}
