/*
 * Extension methods that write values through an ICustomSerializer and read them back through an
 * ICustomDeserializer. Each Write method has a matching Read method that must consume the same
 * fields, in the same order and with the same types. Sequences go out as an Int32 count followed
 * by the elements, so a Read method first reads the count and then loops. Some writers turn a null
 * array or collection into a count of 0, and null strings into empty strings, so these come back
 * as empty values rather than null. Objects that are not ICustomSerializable can go through
 * BinaryFormatter, which writes directly into the shared Stream and resolves types through
 * Binder.Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


namespace Ralvatix.Tools.CustomSerialize
{
    public static class CustomSerializerHelper
    {
        public static void WriteCollection(this ICustomSerializer serializer, IList<Guid> collection)
        {
            // Each Guid is written as a byte array through WriteGuid, so ReadGuid must be used to
            // read it back.
            serializer.Write(collection.Count);
            foreach (Guid guid  in collection)
            {
                serializer.WriteGuid(guid);
            }
        }

        public static void ReadCollection(this ICustomDeserializer deserializer, IList<Guid> collection)
        {
            // Items are appended to the list the caller passes in, which is not cleared first, so
            // any existing items stay in front.
            int count = deserializer.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                collection.Add(deserializer.ReadGuid());
            }
        }

        public static void ReadCollection<T>(this ICustomDeserializer deserializer, IList<T> collection)
            where T : ICustomSerializable
        {
            // Assumes the elements were stored as registered objects. Call the overload below with
            // false to read them through ReadObject instead.
            deserializer.ReadCollection(collection, true);
        }

        public static void ReadCollection<T>(this ICustomDeserializer deserializer, IList<T> collection,
            bool isRegistered)
            where T : ICustomSerializable
        {
            int count = deserializer.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // The isRegistered flag picks the read method for every element alike, so it must
                // match how the writer stored the items.
                collection.Add(isRegistered ? deserializer.ReadRegisteregObject<T>() : deserializer.ReadObject<T>());
            }
        }

        /// <summary>
        /// A List&lt;T&gt; is both an IList and an IList&lt;T&gt;; these two overloads settle which is meant.
        /// </summary>
        public static void ReadCollection<T>(this ICustomDeserializer deserializer, List<T> collection)
            where T : ICustomSerializable
        {
            // The cast to IList<T> selects the generic overload, which removes the ambiguity
            // between the IList and IList<T> overloads.
            deserializer.ReadCollection((IList<T>)collection, true);
        }

        public static void WriteCollection<T>(this ICustomSerializer serializer, List<T> collection)
            where T : ICustomSerializable
        {
            // The cast sends the call to the IList<T> overload, so the non-generic IList overload
            // is not chosen by mistake.
            serializer.WriteCollection((IList<T>)collection);
        }

        public static void WriteCollection(this ICustomSerializer serializer, IList collection)
        {
            serializer.Write(collection.Count);
            for (int i = 0; i < collection.Count; i++)
            {
                // A non-null element that does not implement ICustomSerializable throws
                // InvalidCastException here, partway through writing.
                serializer.Write((ICustomSerializable) collection[i]);
            }
        }

        /// <summary>
        /// A Ralvatix.Tools.Collections.Collection is both an IList and an IList&lt;T&gt;; this overload settles which is meant.
        /// </summary>
        public static void WriteCollection<T, TSynchronizer>(this ICustomSerializer serializer, Collections.Collection<T, TSynchronizer> collection)
            where T : ICustomSerializable
            where TSynchronizer : Synchronization.ISynchronizer, new()
        {
            // The cast picks the IList<T> writer, so the non-generic one is not used.
            serializer.WriteCollection((IList<T>)collection);
        }

        public static void WriteCollection<T>(this ICustomSerializer serializer, IList<T> collection)
            where T : ICustomSerializable
        {
            serializer.Write(collection.Count);
            for (int i = 0; i < collection.Count; i++)
            {
                // T is constrained to ICustomSerializable, so this cast always succeeds and no
                // per-element type check is needed.
                serializer.Write((ICustomSerializable) collection[i]);
            }
        }

        public static void ReadCollection(this ICustomDeserializer deserializer, IList collection)
        {
            // Defaults to reading registered objects, in the same way as the generic overload.
            deserializer.ReadCollection(collection, true);
        }

        public static void ReadCollection(this ICustomDeserializer deserializer, IList collection, bool isRegistered)
        {
            int count = deserializer.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Elements are read as ICustomSerializable, so the target list must accept that
                // type, or Add fails.
                collection.Add(isRegistered
                    ? deserializer.ReadRegisteregObject<ICustomSerializable>()
                    : deserializer.ReadObject<ICustomSerializable>());
            }
        }

        public static void WriteCollection(this ICustomSerializer serializer, StringCollection collection)
        {
            // A null collection is written as count 0, so it reads back as an empty
            // StringCollection and not null.
            if (collection != null)
            {
                serializer.Write(collection.Count);
                for (int i = 0; i < collection.Count; i++)
                {
                    if (collection[i] != null)
                    {
                        serializer.Write(collection[i]);
                    }
                    else
                    {
                        // Null entries become empty strings, which keeps the count and the
                        // positions of the elements.
                        serializer.Write(string.Empty);
                    }
                }
            }
            else
            {
                serializer.Write(0);
            }
        }

        /// <summary>
        /// Always returns a new collection, which is empty when the count is 0.
        /// </summary>
        public static StringCollection ReadCollection(this ICustomDeserializer deserializer)
        {
            var stringCollection = new StringCollection();
            int count = deserializer.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                stringCollection.Add(deserializer.ReadString());
            }
            return stringCollection;
        }

        public static void WriteDictionaryGuidString(this ICustomSerializer serializer, IDictionary<Guid, string> dictionary)
        {
            // Each entry is written as a Guid key followed by its string value, in the
            // dictionary's enumeration order.
            serializer.Write(dictionary.Count);
            foreach (KeyValuePair<Guid, string> kvp in dictionary)
            {
                WriteGuid(serializer,kvp.Key);
                serializer.Write(kvp.Value);
            }
        }

        public static IDictionary<Guid, string> ReadDictionaryGuidString(this ICustomDeserializer deserializer)
        {
            int count = deserializer.ReadInt32();
            // The count is used as the initial capacity. A duplicate Guid key in the stream makes
            // Add throw ArgumentException.
            var dict = new Dictionary<Guid, string>(count);
            for (int i = 0; i < count; i ++)
            {
                dict.Add(ReadGuid(deserializer), deserializer.ReadString());
            }
            return dict;
        }

        public static void WriteGuid(this ICustomSerializer serializer, Guid guid)
        {
            // Guid.ToByteArray yields 16 bytes, which are written as one byte array.
            serializer.Write(guid.ToByteArray());
        }

        public static Guid ReadGuid(this ICustomDeserializer deserializer)
        {
            // The Guid(byte[]) constructor throws ArgumentException unless exactly 16 bytes were
            // read.
            return new Guid(deserializer.ReadBytes());
        }

        public static void WriteStrings(this ICustomSerializer serializer, string[] strings)
        {
            // Null handling matches WriteCollection(StringCollection): a null array writes count
            // 0, and null entries write as empty strings.
            if (strings != null)
            {
                serializer.Write(strings.Length);
                for (int i = 0; i < strings.Length; i++)
                {
                    if (strings[i] != null)
                    {
                        serializer.Write(strings[i]);
                    }
                    else
                    {
                        serializer.Write(string.Empty);
                    }
                }
            }
            else
            {
                serializer.Write(0);
            }
        }

        public static string[] ReadStrings(this ICustomDeserializer deserializer)
        {
            int length = deserializer.ReadInt32();
            // The array is sized from the stored count, so a count of 0 gives an empty array.
            var strings = new string[length];
            for (int i = 0; i < length; i++)
            {
                strings[i] = deserializer.ReadString();
            }
            return strings;
        }

        public static void WriteInts(this ICustomSerializer serializer, int[] array)
        {
            // A null array writes count 0 and reads back as an empty int array.
            if (array != null)
            {
                serializer.Write(array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    serializer.Write(array[i]);
                }
            }
            else
            {
                serializer.Write(0);
            }
        }

        public static int[] ReadInts(this ICustomDeserializer deserializer)
        {
            int length = deserializer.ReadInt32();
            var array = new int[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = deserializer.ReadInt32();
            }
            return array;
        }

        public static void WriteObject(this ICustomSerializer serializer, object obj)
        {
            // Only the object's own Serialize output is written, with no count or type marker. The
            // reader must therefore already know the concrete type.
            var customSerializer = obj as ICustomSerializable;
            if (customSerializer != null)
            {
                customSerializer.Serialize(serializer);
                return;
            }
            // Objects that are not ICustomSerializable are not supported here.
            // WriteWithBinaryFormatter handles arbitrary serializable objects.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Fills an existing instance in place rather than creating a new one.
        /// </summary>
        public static void ReadObject(this ICustomDeserializer deserializer, object obj)
        {
            var customSerializer = obj as ICustomSerializable;
            if (customSerializer == null)
            {
                throw new NotImplementedException();
            }
            customSerializer.Deserialize(deserializer);
            var callback = obj as IDeserializationCallback;
            if (callback != null)
            {
                // The callback runs only after all fields have been read, so it sees the complete
                // state.
                callback.OnDeserialization(null);
            }
        }

        public static void WritePointFs(this ICustomSerializer serializer, PointF[] points)
        {
            // points must not be null: unlike WriteInts, there is no case that turns null into a
            // count of 0.
            serializer.Write(points.Length);
            for (int i = 0; i < points.Length; i++)
            {
                serializer.Write(points[i].X);
                serializer.Write(points[i].Y);
            }
        }

        public static PointF[] ReadPointFs(this ICustomDeserializer deserializer)
        {
            int length = deserializer.ReadInt32();
            var points = new PointF[length];
            for (int i = 0; i < length; i++)
            {
                // C# evaluates arguments left to right, so X is read before Y, matching the order
                // of the writer.
                points[i] = new PointF(deserializer.ReadSingle(), deserializer.ReadSingle());
            }
            return points;
        }

        public static void WriteColor(this ICustomSerializer serializer, Color color)
        {
            // ToArgb packs alpha, red, green and blue into one Int32. FromArgb restores the
            // channels but not the known-color name, so Color.Red does not compare equal to the
            // result.
            serializer.Write(color.ToArgb());
        }

        public static Color ReadColor(this ICustomDeserializer deserializer)
        {
            return Color.FromArgb(deserializer.ReadInt32());
        }

        public static void WriteFont(this ICustomSerializer serializer, Font font)
        {
            // Six fields in a fixed order: name, size as float, style and unit as Int32,
            // GdiCharSet as byte, and GdiVerticalFont as bool. ReadFont reads them back in this
            // order.
            serializer.Write(font.Name);
            serializer.Write(font.Size);
            serializer.Write((int)font.Style);
            serializer.Write((int)font.Unit);
            serializer.Write(font.GdiCharSet);
            serializer.Write(font.GdiVerticalFont);
        }

        public static Font ReadFont(this ICustomDeserializer deserializer)
        {
            string name = deserializer.ReadString();
            float size = deserializer.ReadSingle();
            var style = (FontStyle)deserializer.ReadInt32();
            var unit = (GraphicsUnit)deserializer.ReadInt32();
            byte gdiCharSet = deserializer.ReadByte();
            bool gdiVertical = deserializer.ReadBoolean();
            return FontHelper.CreateFont(name, size, style, unit, gdiCharSet, gdiVertical);
        }

        public static void WriteWithBinaryFormatter(this ICustomSerializer serializer, object obj)
        {
            // A leading bool marks null, so null is never passed to BinaryFormatter.Serialize,
            // which would throw ArgumentNullException.
            bool notNull = obj != null;
            serializer.Write(notNull);
            if (notNull)
            {
                var formatter = new BinaryFormatter();
                // The formatter writes straight into the serializer's underlying Stream, so its
                // bytes sit between the fields written before and after.
                formatter.Serialize(serializer.Stream, obj);
            }
        }

        public static object ReadWithBinaryFormatter(this ICustomDeserializer deserializer)
        {
            bool notNull = deserializer.ReadBoolean();
            if (notNull)
            {
                // Binder.Instance maps type names registered through AddTypeBinding to their
                // replacement types. Unregistered names resolve as usual.
                var formatter = new BinaryFormatter { Binder = Binder.Instance };
                return formatter.Deserialize(deserializer.Stream);
            }
            return null;
        }

        public static void WriteTimeSpan(this ICustomSerializer serializer, TimeSpan obj)
        {
            // Ticks keeps the full 100-nanosecond precision as a single Int64.
            serializer.Write(obj.Ticks);
        }

        public static TimeSpan ReadTimeSpan(this ICustomDeserializer deserializer)
        {
            return new TimeSpan(deserializer.ReadInt64());
        }
    }
}
