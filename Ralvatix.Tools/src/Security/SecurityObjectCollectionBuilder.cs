/*
 * A mutable staging area for security objects keyed by name. It is filled from a dictionary, from
 * an existing collection or from nothing, edited with Add and Remove, and then turned into a new
 * SecurityObjectCollection.
 */
using System.Collections;
using System.Collections.Generic;

namespace Ralvatix.Tools.Security
{
    public class SecurityObjectCollectionBuilder : IEnumerable<string>
    {
        private readonly Dictionary<string, SecurityObject> m_innerDictionary;

        public SecurityObjectCollectionBuilder(IDictionary<string, SecurityObject> dictionary)
        {
            m_innerDictionary = new Dictionary<string, SecurityObject>(dictionary);
        }

        public SecurityObjectCollectionBuilder()
        {
            m_innerDictionary = new Dictionary<string, SecurityObject>();
        }

        public SecurityObjectCollectionBuilder(SecurityObjectCollection collection)
        {
            m_innerDictionary = new Dictionary<string, SecurityObject>();
            foreach (string elem in collection)
            {
                // The values are the instances stored in the source collection, so the builder and
                // the collection share them. The keys are already unique, so Add cannot throw
                // here.
                m_innerDictionary.Add(elem, collection[elem]);
            }
        }

        public SecurityObject this[string name]
        {
            // Dictionary's indexer throws KeyNotFoundException for a missing name.
            get { return m_innerDictionary[name]; }
            set { m_innerDictionary[name] = value; }
        }

        public void Add(string name, SecurityObject securityObject)
        {
            // A name that already exists is overwritten rather than rejected, so Add behaves the
            // same as the indexer's setter.
            if (m_innerDictionary.ContainsKey(name))
            {
                m_innerDictionary[name] = securityObject;
                return;
            }

            m_innerDictionary.Add(name, securityObject);
        }

        public void Remove(string name)
        {
            // Removing a name that is not present does nothing.
            if (m_innerDictionary.ContainsKey(name))
            {
                m_innerDictionary.Remove(name);
            }
        }

        public bool Contains(string name)
        {
            return m_innerDictionary.ContainsKey(name);
        }

        public SecurityObjectCollection ToSecurityObjectCollection()
        {
            // The collection's constructor copies the dictionary, so later edits to this builder
            // do not change collections it has already produced.
            return new SecurityObjectCollection(m_innerDictionary);
        }

        #region IEnumerable<string> Members

        IEnumerator<string> IEnumerable<string>.GetEnumerator()
        {
            return m_innerDictionary.Keys.GetEnumerator();
        }
        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable<string>) this).GetEnumerator();
        }
        #endregion
    }
}
