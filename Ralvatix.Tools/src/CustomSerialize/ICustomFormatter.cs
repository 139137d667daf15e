using System.IO;

namespace Ralvatix.Tools.CustomSerialize
{
    /// <summary>
    /// Serializes and deserializes objects to and from a stream.
    /// </summary>
    public interface ICustomFormatter
    {
        void Serialize(Stream theStream, ICustomSerializable theObject);
        /// <summary>
        /// T must match the type that Serialize wrote to the stream.
        /// </summary>
        T Deserialize<T>(Stream theStream) where T : ICustomSerializable;
    }
}
