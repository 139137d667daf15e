/*
 * Serializable type that carries no data, so it serializes and deserializes as an empty object.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Ralvatix.Tools
{
    /// <summary>
    /// Defines dummy generic entity.
    /// </summary>
	[Serializable]
	public class Dummy: ISerializable
	{
		public Dummy()
		{
		}

        /// <summary>
        /// Deserialization constructor that ISerializable needs; it reads nothing because
        /// GetObjectData writes nothing.
        /// </summary>
        private Dummy(SerializationInfo info, StreamingContext context)
        {
        }
   
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
		}
	}
}
