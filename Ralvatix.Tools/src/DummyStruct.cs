/*
 * Serializable value type with no fields, so it serializes and deserializes with no entries.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Ralvatix.Tools
{
    /// <summary>
    /// Defines dummy struct for serialize-deserialize support.
    /// </summary>
	[Serializable]
	public struct DummyStruct: ISerializable
	{
        /// <summary>
        /// Called by the formatter during deserialization; it reads nothing because GetObjectData
        /// adds no entries.
        /// </summary>
        private DummyStruct(SerializationInfo info, StreamingContext context)
        {
        }
   
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
		}
	}
}
