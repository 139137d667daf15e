/*
 * Reads primitive values, strings, byte arrays, dates, types and nested serializable objects from
 * a stream, with a caller-supplied context.
 */
using System;
using System.IO;

namespace Ralvatix.Tools.CustomSerialize
{
    /// <summary>
    /// Reads values of a serialized object.
    /// </summary>
    public interface ICustomDeserializer
    {
        Stream Stream { get; }
        object Context { get; }
        /// <summary>
        /// Nothing here names a field, so values must be read back in the order and types they were
        /// written.
        /// </summary>
        bool ReadBoolean();
        byte ReadByte();
        char ReadChar();
        short ReadInt16();
        int ReadInt32();
        long ReadInt64();
        decimal ReadDecimal();
        float ReadSingle();
        double ReadDouble();
        string ReadString();
        byte[] ReadBytes();
        DateTime ReadDateTime();
        Type ReadType();
        T ReadObject<T>() where T : ICustomSerializable;
        T ReadRegisteregObject<T>() where T : ICustomSerializable;
    }
}
