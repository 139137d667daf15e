/*
 * Carries an ICustomSerializable through standard .NET serialization. The target is converted to
 * bytes with CustomSerializer once, at construction, and only that MemoryStream is stored under
 * "Buffer".
 */
using System;
using System.Runtime.Serialization;
using System.IO;

namespace Ralvatix.Tools.CustomSerialize
{
    [Serializable]
    public class SerializationWrapper : ISerializable
    {
        public SerializationWrapper(ICustomSerializable target)
        {
            m_stream = new MemoryStream();
            new CustomSerializer().Serialize(m_stream, target);
        }

        public SerializationWrapper(SerializationInfo info, StreamingContext context)
        {
            m_stream = (MemoryStream)info.GetValue("Buffer", typeof(MemoryStream));
        }

        public T GetObject<T>() where T : ICustomSerializable
        {
            // Rewinding the stream lets GetObject be called repeatedly, since each read leaves the
            // position at the end.
            m_stream.Position = 0;
            return new CustomSerializer().Deserialize<T>(m_stream);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Buffer", m_stream);
        }

        private readonly MemoryStream m_stream;
    }
}
