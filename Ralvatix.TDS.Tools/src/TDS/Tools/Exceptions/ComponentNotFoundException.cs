/*
 * Marks a missing component as a NotFoundException subtype. The Guid constructor builds its
 * message from ENotFoundObject.Component and the ID, giving the same text as NotFoundException's
 * (type, Guid) constructor for that pair.
 */
using System;
using System.Runtime.Serialization;

namespace Ralvatix.TDS.Tools.Exceptions
{
    [Serializable]
    public class ComponentNotFoundException : NotFoundException
    {
        public ComponentNotFoundException()
        {
        }

        public ComponentNotFoundException(Guid vID)
            : base(String.Format("{0} = {1}", ENotFoundObject.Component, vID))
        {
        }

        public ComponentNotFoundException(string message) : base(message)
        {
        }

        public ComponentNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ComponentNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
