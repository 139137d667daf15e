/*
 * Writes primitive values, strings, byte arrays, types, dates and nested serializable objects to a
 * stream, with a caller-supplied context.
 */
using System;
using System.IO;

namespace Ralvatix.Tools.CustomSerialize
{
    /// <summary>
    /// Writes values of an object being serialized.
    /// </summary>
    public interface ICustomSerializer
    {
        Stream Stream { get; }
        object Context { get; }
        /// <summary>
        /// Overloads are chosen by static type: Write(1) picks the int overload while
        /// Write((short)1) picks short, so casts decide what is written.
        /// </summary>
        void Write(bool value);
        void Write(byte value);
        void Write(char value);
        void Write(short value);
        void Write(int value);
        void Write(long value);
        void Write(decimal value);
        void Write(float value);
        void Write(double value);
        void Write(string value);
        void Write(byte[] value);
        void Write(Type type);
        void Write(DateTime value);
        void Write(ICustomSerializable value);
    }
}
