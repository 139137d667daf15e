/*
 * Declares an ArgumentException subtype with no state of its own, so it can be thrown and caught
 * by type while message, parameter name and inner exception pass to the base class.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Ralvatix.Tools
{
    [Serializable]
    public class ArgumentEmptyException : ArgumentException
    {
        //
        // For guidelines regarding the creation of new exception types, see
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconerrorraisinghandlingguidelines.asp
        // and
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dncscol/html/csharp07192001.asp
        //

        public ArgumentEmptyException()
        {
        }

        public ArgumentEmptyException(string message) : base (message)
        {
        }

        public ArgumentEmptyException(string message, Exception innerException) : base (message, innerException)
        {
        }

        /// <summary>
        /// Takes the parameter name first and swaps it into the base constructor's
        /// message-then-name order.
        /// </summary>
        public ArgumentEmptyException(string parameterName, string message) : base (message, parameterName)
        {
        }

        public ArgumentEmptyException(string parameterName, string message, Exception innerException) : base(message, parameterName, innerException)
        {
        }

        /// <summary>
        /// Lets serialization rebuild the instance, together with the Serializable mark; the base
        /// class restores its own stored fields.
        /// </summary>
        protected ArgumentEmptyException(SerializationInfo info, StreamingContext context) : base (info, context)
        {
        }
    }
}
