/*
 * Reads and writes a tagged binary stream of objects. Serialize and Deserialize bind a stream and
 * a UTF-8 BinaryWriter or BinaryReader to this instance, and every Write and Read method below
 * works on that shared state. Each object's own Serialize and Deserialize call back into the same
 * instance, so nested objects land in one continuous stream. Nothing in the stream names the
 * fields, so reads must follow exactly the order of the writes. The writer is set only by
 * Serialize and the reader only by Deserialize, so the matching entry call must come first.
 */
using System;
using System.IO;
using System.Text;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.CustomSerialize
{
    /// <summary>
    /// Binary serializer of <see cref="ICustomSerializable"/> objects. Each object is stored with
    /// the id it was registered under in <see cref="ObjectFactory"/>, which creates it again when
    /// read; an object of a type that is not registered is stored with its type and filled through
    /// <see cref="CustomSerializerHelper.ReadObject"/> (Deserialize, then OnDeserialization where it has one).
    /// </summary>
    public class CustomSerializer : ICustomFormatter, ICustomSerializer, ICustomDeserializer
    {
        /// <summary>
        /// Tag byte written before every object; ReadObject uses it to choose how to rebuild the
        /// object.
        /// </summary>
        private const byte NullObject = 0;
        private const byte RegisteredObject = 1;
        private const byte TypedObject = 2;

        private readonly object m_context;
        private Stream m_stream;
        private BinaryWriter m_writer;
        private BinaryReader m_reader;

        public CustomSerializer()
            : this(null)
        {
        }

        public CustomSerializer(object context)
        {
            m_context = context;
        }

        public Stream Stream
        {
            get { return m_stream; }
        }

        public object Context
        {
            get { return m_context; }
        }

        #region ICustomFormatter Members

        /// <summary>
        /// Writes one root object, and any nested objects follow recursively through
        /// Write(ICustomSerializable). The writer is flushed so the bytes reach the stream, but it
        /// is not disposed, so the stream stays open.
        /// </summary>
        public void Serialize(Stream theStream, ICustomSerializable theObject)
        {
            m_stream = theStream;
            m_writer = new BinaryWriter(theStream, Encoding.UTF8);
            Write(theObject);
            m_writer.Flush();
        }

        /// <summary>
        /// Reading has to start at the stream position where Serialize began writing.
        /// </summary>
        public T Deserialize<T>(Stream theStream) where T : ICustomSerializable
        {
            m_stream = theStream;
            m_reader = new BinaryReader(theStream, Encoding.UTF8);
            return ReadObject<T>();
        }

        #endregion

        #region ICustomSerializer Members

        public void Write(bool value) { m_writer.Write(value); }
        public void Write(byte value) { m_writer.Write(value); }
        public void Write(char value) { m_writer.Write(value); }
        public void Write(short value) { m_writer.Write(value); }
        public void Write(int value) { m_writer.Write(value); }
        public void Write(long value) { m_writer.Write(value); }
        public void Write(decimal value) { m_writer.Write(value); }
        public void Write(float value) { m_writer.Write(value); }
        public void Write(double value) { m_writer.Write(value); }

        /// <summary>
        /// A null string is written as false with no body. Otherwise true is written, then
        /// BinaryWriter's length-prefixed UTF-8 text: "ab" becomes bytes 1, 2, 'a', 'b'.
        /// </summary>
        public void Write(string value)
        {
            m_writer.Write(value != null);
            if (value != null)
                m_writer.Write(value);
        }

        /// <summary>
        /// A length of -1 marks null. An empty array writes 0 and no bytes, so ReadBytes can tell
        /// null from empty.
        /// </summary>
        public void Write(byte[] value)
        {
            m_writer.Write(value == null ? -1 : value.Length);
            if (value != null)
                m_writer.Write(value);
        }

        /// <summary>
        /// A type is stored by its assembly-qualified name, and a null type becomes a null string.
        /// </summary>
        public void Write(Type type)
        {
            Write(type == null ? null : type.AssemblyQualifiedName);
        }

        /// <summary>
        /// ToBinary keeps the DateTime's Kind along with its ticks, and ReadDateTime restores both
        /// through FromBinary.
        /// </summary>
        public void Write(DateTime value)
        {
            m_writer.Write(value.ToBinary());
        }

        /// <summary>
        /// The order is tag, then the registered id or the type name, then the object's own fields
        /// through value.Serialize(this). ReadObject reads back in the same order.
        /// </summary>
        public void Write(ICustomSerializable value)
        {
            if (value == null)
            {
                m_writer.Write(NullObject);
                return;
            }

            // The lookup uses the runtime type, not the declared type.
            string id = ObjectFactory.GetIdFromType(value.GetType());
            if (id != null)
            {
                m_writer.Write(RegisteredObject);
                Write(id);
            }
            else
            {
                m_writer.Write(TypedObject);
                Write(value.GetType());
            }
            value.Serialize(this);
        }

        #endregion

        #region ICustomDeserializer Members

        public bool ReadBoolean() { return m_reader.ReadBoolean(); }
        public byte ReadByte() { return m_reader.ReadByte(); }
        public char ReadChar() { return m_reader.ReadChar(); }
        public short ReadInt16() { return m_reader.ReadInt16(); }
        public int ReadInt32() { return m_reader.ReadInt32(); }
        public long ReadInt64() { return m_reader.ReadInt64(); }
        public decimal ReadDecimal() { return m_reader.ReadDecimal(); }
        public float ReadSingle() { return m_reader.ReadSingle(); }
        public double ReadDouble() { return m_reader.ReadDouble(); }

        public string ReadString()
        {
            return m_reader.ReadBoolean() ? m_reader.ReadString() : null;
        }

        public byte[] ReadBytes()
        {
            int length = m_reader.ReadInt32();
            return length < 0 ? null : m_reader.ReadBytes(length);
        }

        public DateTime ReadDateTime()
        {
            return DateTime.FromBinary(m_reader.ReadInt64());
        }

        /// <summary>
        /// The stored type; a type whose assembly is not at hand is looked up among the loaded
        /// assemblies by its full name.
        /// </summary>
        public Type ReadType()
        {
            string name = ReadString();
            if (name == null)
                return null;
            Type type = Type.GetType(name, false);
            if (type != null)
                return type;
            // Fallback uses the text before the first comma: "A.B, Asm, Version=..." gives "A.B".
            // It is searched in each loaded assembly and the first match wins. If none matches,
            // the thrown exception carries a TypeLoadException holding the stored name.
            string fullName = name.Split(',')[0];
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(fullName, false);
                if (type != null)
                    return type;
            }
            throw new Exception(Strings.ComponentNotFound, new TypeLoadException(name));
        }

        public T ReadObject<T>() where T : ICustomSerializable
        {
            // Tag 0 gives default(T). Tag 1 is created by ObjectFactory from the id, which gets
            // this instance to read the fields. Any other byte takes the typed path, where the
            // second CreateInstance argument lets it use a non-public parameterless constructor.
            // The cast to T fails if the stored object is not a T.
            switch (m_reader.ReadByte())
            {
                case NullObject:
                    return default(T);
                case RegisteredObject:
                    return (T)ObjectFactory.Create(ReadString(), this);
                default:
                    var value = (ICustomSerializable)Activator.CreateInstance(ReadType(), true);
                    CustomSerializerHelper.ReadObject(this, value);
                    return (T)value;
            }
        }

        /// <summary>
        /// Same result as ReadObject&lt;T&gt;.
        /// </summary>
        public T ReadRegisteregObject<T>() where T : ICustomSerializable
        {
            return ReadObject<T>();
        }

        #endregion
    }
}
