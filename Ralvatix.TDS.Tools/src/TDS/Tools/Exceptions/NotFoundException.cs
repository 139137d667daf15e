/*
 * Base exception for failed lookups by name or ID. The tag arrays throw it directly, and the
 * component and project variants extend it.
 */
using System;
using System.Runtime.Serialization;

namespace Ralvatix.TDS.Tools.Exceptions
{
    [Serializable]
    public class NotFoundException : ApplicationException
    {
        public NotFoundException()
        {
        }

        /// <summary>
        /// The message is the enum member name, " = " and the Guid; for example,
        /// ENotFoundObject.Project gives "Project = " followed by the ID.
        /// </summary>
        public NotFoundException(ENotFoundObject eType, Guid vID)
            : base(String.Format("{0} = {1}", eType, vID))
        {
        }

        public NotFoundException(string message) : base(message)
        {
        }

        public NotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public NotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
