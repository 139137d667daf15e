/*
 * A keyed, read-only set of SecurityObject values, looked up by string name; enumerating it yields
 * the names. It can be saved in two ways: through the custom serializer, as a version, a count and
 * then value and key pairs, or through standard .NET serialization, as a single dictionary stored
 * under "innerList". Changes are made through SecurityObjectCollectionBuilder, which produces a
 * new collection.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Ralvatix.Tools.CustomSerialize;
using System.Runtime.Serialization;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Security
{
    /// <summary>
    /// Class represents collection of <see cref="SecurityObject"/> objects.
    /// </summary>
    [Serializable]
    public class SecurityObjectCollection : ICustomSerializable, ISerializable, IEnumerable<string>, ICloneable
    {
        /// <summary>
        /// Written first in every custom stream. Deserialize accepts only this value.
        /// </summary>
        private const int CurrentSerializeVersion = 1;
        private Dictionary<string, SecurityObject> m_innerDictionary;

        #region ICustomSerializable Members

        public void Serialize(ICustomSerializer serializer)
        {
            if (serializer == null)
            {
                throw new ArgumentNullException("serializer", Strings.ArgumentNull);
            }

            serializer.Write(CurrentSerializeVersion);
            serializer.Write(m_innerDictionary.Count);
            foreach (var pair in m_innerDictionary)
            {
                // Each entry is written value first and key second. Deserialize reads them in that
                // same order, so the two methods must be changed together.
                CustomSerializerHelper.WriteObject(serializer, pair.Value);
                serializer.Write(pair.Key);
            }
        }

        public void Deserialize(ICustomDeserializer deserializer)
        {
            if (deserializer == null)
            {
                throw new ArgumentNullException("deserializer", Strings.ArgumentNull);
            }

            int version = deserializer.ReadInt32();
            if (version != CurrentSerializeVersion)
            {
                // A stream of any other version is rejected, not read partly.
                throw new NotImplementedException();
            }
            // The old contents are replaced. A stream with a count of 0 leaves an empty
            // collection.
            m_innerDictionary = new Dictionary<string, SecurityObject>();
            int count = deserializer.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                var securityObject = new SecurityObject();
                CustomSerializerHelper.ReadObject(deserializer, securityObject);
                string key = deserializer.ReadString();
                // A key that appears twice in the stream makes Add throw ArgumentException.
                m_innerDictionary.Add(key, securityObject);
            }
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Called by the runtime formatter. It reads the same "innerList" name that GetObjectData
        /// writes.
        /// </summary>
        protected SecurityObjectCollection(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info", Strings.ArgumentNull);
            }
            m_innerDictionary = (Dictionary<string, SecurityObject>)info.GetValue("innerList", typeof(Dictionary<string, SecurityObject>));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info", Strings.ArgumentNull);
            }
            info.AddValue("innerList", m_innerDictionary);
        }

        #endregion

        #region IEnumerable<string> Members

        IEnumerator<string> IEnumerable<string>.GetEnumerator()
        {
            return m_innerDictionary.Keys.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// A foreach over a variable of this class binds to this public method, so its items are
        /// typed object and must be cast to string, as the builder's constructor does.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable<string>)this).GetEnumerator();
        }

        #endregion

        public SecurityObjectCollection() : this(new Dictionary<string, SecurityObject>())
        {
        }

        public SecurityObjectCollection(IDictionary<string, SecurityObject> dictionary)
        {
            // The dictionary is copied, so later changes to the source, such as the builder's, do
            // not reach this collection. The SecurityObject instances themselves are shared.
            m_innerDictionary = new Dictionary<string, SecurityObject>(dictionary);
        }

        public int Count
        {
            get { return m_innerDictionary.Count; }
        }

        public SecurityObject this[string name]
        {
            get
            {
                // Returns null for an unknown name instead of throwing, unlike the builder's
                // indexer.
                return m_innerDictionary.ContainsKey(name) ? m_innerDictionary[name] : null;
            }
        }
        
        /// <summary>
        /// Contains the specified GUID element.
        /// </summary>
        /// <param name="name">Element to locate in the <see cref="SecurityObjectCollection"/></param>
        public bool ContainsGuid(string name)
        {
            return m_innerDictionary.ContainsKey(name);
        }

        /// <summary>
        /// Contains the specified <see cref="SecurityObject"/> element.
        /// </summary>
        /// <param name="obj">Element to locate in the <see cref="SecurityObjectCollection"/></param>
        public bool ContainsSecurityObject(SecurityObject obj)
        {
            // A linear scan over the values that relies on SecurityObject's equality.
            return m_innerDictionary.ContainsValue(obj);
        }

        public object Clone()
        {
            var result = new SecurityObjectCollection();
            foreach (var pair in m_innerDictionary)
            {
                // Each value is cloned, so the copy shares no SecurityObject instances with the
                // original.
                result.m_innerDictionary.Add(pair.Key, (SecurityObject)(pair.Value.Clone()));
            }
            return result;
        }
    }
}
