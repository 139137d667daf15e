/*
 * Marks a missing project as a NotFoundException subtype. The Guid constructor formats its message
 * as "Project = " plus the ID. The other constructors pass their arguments straight to the base
 * class, and the last one supports deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Ralvatix.TDS.Tools.Exceptions
{
    [Serializable]
    public class ProjectNotFoundException : NotFoundException
    {
        public ProjectNotFoundException()
        {
        }

        public ProjectNotFoundException(Guid vID)
            : base(String.Format("{0} = {1}", ENotFoundObject.Project, vID))
        {
        }

        public ProjectNotFoundException(string message) : base(message)
        {
        }

        public ProjectNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ProjectNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
