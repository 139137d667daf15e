namespace Ralvatix.Tools.CustomSerialize
{
    /// <summary>
    /// Object able of writing and reading its own state.
    /// </summary>
    public interface ICustomSerializable
    {
        void Serialize(ICustomSerializer serializer);
        /// <summary>
        /// Deserialize must read fields in the same order Serialize wrote them.
        /// </summary>
        void Deserialize(ICustomDeserializer deserializer);
    }
}
