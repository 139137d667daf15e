/*
 * Keeps collections of named tags behind the ITagArray and ITagArrayAccess interfaces, in three
 * layouts: CNamedTagArrayList keys tags by ID and pairs each with an optional TParam parameter
 * object, CTagArrayList keeps them in insertion order in a list, and CTagArray keys them by a
 * caller-supplied string. Each class is filled through AddItem/AddItems or through Load, which
 * reads one child tag per entry and turns the stored ID back into a tag through the getT callback.
 * Save writes a Type attribute and then one nTag element per entry holding the ID, the layout that
 * Load of the same class reads back. Several lookups by name, ID or position walk all entries one
 * by one.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Ralvatix.WT.Tools;
using Ralvatix.TDS.Tools.Exceptions;

namespace Ralvatix.TDS.Tools {
    public class CNamedTagArrayList<T, TParam> : ITagArray<T>, ITagArrayAccess<T> where T : IName
        where TParam : class, ISaveLoad, new() {

        /// <summary>
        /// Keyed by each tag's own ID; the value pairs the tag with its parameter object, which is
        /// null for tags added without one. Adding a tag whose ID is already present throws
        /// ArgumentException from Dictionary.Add.
        /// </summary>
        private readonly Dictionary<Guid, KeyValuePair<T, TParam>> _data = new Dictionary<Guid, KeyValuePair<T, TParam>>();

        public IEnumerable<T> GetList() {
            foreach(KeyValuePair<T, TParam> tag in _data.Values) {
                yield return tag.Key;
            }
        }

        public T GetTagByName(string sName) {
            foreach(KeyValuePair<T, TParam> param in _data.Values) {
                // If several tags share a name, the first one met in the dictionary's enumeration
                // is returned; the comparison is case-sensitive.
                if(param.Key.Name == sName) {
                    return param.Key;
                }
            }
            throw new NotFoundException(sName);
        }

        public bool ContansItem(string sName) {
            foreach(var param in _data.Values) {
                if(param.Key.Name == sName) {
                    return true;
                }
            }
            return false;
        }

        #region ITagArrayAccess<T> Members

        /// <summary>
        /// Position counts entries in the dictionary's enumeration order, so each call walks up to
        /// index entries; an index below zero or at or beyond Count ends in NotFoundException.
        /// </summary>
        T ITagArrayAccess<T>.this[int index] {
            get {
                int counter = 0;
                foreach(var param in _data.Values) {
                    if(index == counter) {
                        return param.Key;
                    }
                    counter++;
                }
                throw new NotFoundException(index.ToString());
            }
        }

        public int Count {
            get { 
                return _data.Count;
            }
        }

        #endregion

        #region ITagArrayAccess<T> Members


        T ITagArrayAccess<T>.this[Guid index] {
            // Throws KeyNotFoundException from the dictionary when no tag has this ID, unlike the
            // int indexer, which throws NotFoundException.
            get { return _data[index].Key;}
        }

        #endregion

        #region DataList Members


        public bool ContansItem(Guid vName) {
            return _data.ContainsKey(vName);
        }

        #endregion

        #region ITagArray<T> Members

        public void AddItem(string sAlgName, T pItem) {
            // The name argument is not used; the tag is stored under its own ID with a null
            // parameter, which Save then skips.
            _data.Add(pItem.ID, new KeyValuePair<T,TParam>(pItem, null));
        }

        public void AddItem(string sAlgoName, T pAlgoTag, IDataLoadTag iLoader) {
            // The parameter object is built and filled from iLoader before the dictionary is
            // touched, so an exception inside Load leaves the collection unchanged.
            TParam param = new TParam();
            param.Load(iLoader);
            _data.Add(pAlgoTag.ID, new KeyValuePair<T,TParam>(pAlgoTag, param));
        }

        public void AddItems(IDictionary<string, T> pDic) {
            foreach(var data in pDic) {
                // The dictionary's string keys are ignored and each value is keyed by its ID; a
                // duplicate ID stops the loop with the earlier entries already added.
                _data.Add(data.Value.ID, new KeyValuePair<T, TParam>(data.Value, null));
            }
        }

        public void Save(XmlWriter xwriter, string sTag) {
            throw new NotSupportedException();
        }
        
        public void Save(IDataSaver iSaver, int nTag) {

            // Each entry then becomes one nTag element holding the tag's ID, followed by whatever
            // the parameter's own Save writes when a parameter is present.
            iSaver.WriteAttribute(TagName.Type, 456);
            foreach(var param in _data.Values) {
                iSaver.WriteStartElement(nTag);

                iSaver.WriteAttribute(TagName.ID, param.Key.ID);
                if(param.Value != null) {
                    param.Value.Save(iSaver);
                }
                iSaver.WriteEndElement();
            }
        }

        public void Load(IDataLoadTag iLoader, int nTag, Func<Guid, T> getT) {
            foreach(IDataLoadTag param in iLoader.Tags) {
                Guid id;
                // The child's ID attribute is resolved to a tag through getT, and the same child
                // is then handed to a new TParam so it reads its own attributes.
                param.GetAttribute(TagName.ID, out id);
                T algo = getT(id);
                TParam archParam = new TParam();
                archParam.Load(param);
                // The entry is keyed by the ID of the tag getT returned, not by the ID read from
                // the child.
                _data.Add(algo.ID, new KeyValuePair<T,TParam>(algo, archParam));
            }
        }

        #endregion

        #region ITagArrayAccess<T> Members

        public void Remove(string sName) {
            throw new NotSupportedException();
        }

        public void Remove(Guid vName) {
            // Removing an ID that is absent does nothing.
            _data.Remove(vName);
        }

        #endregion

        #region ITagArrayAccess<T> Members


        public void Clear() {
            _data.Clear();
        }

        #endregion

        public void AddItem(TParam value, T pItem) {
            _data.Add(pItem.ID, new KeyValuePair<T, TParam>(pItem, value));
        }

        public void AddItems(IEnumerable<KeyValuePair<T, TParam>> pDic) {
            foreach(var data in pDic) {
                _data.Add(data.Key.ID, data);
            }
        }

        public TParam GetParam(Guid id) {
            return _data[id].Value;
        }

        public void SetParam(Guid id, TParam param) {
            // KeyValuePair is immutable, so the whole pair is rebuilt around the existing tag;
            // reading _data[id] first makes an unknown ID throw KeyNotFoundException instead of
            // adding a new entry.
            _data[id] = new KeyValuePair<T, TParam>(_data[id].Key, param);
        }

        public IEnumerable<KeyValuePair<T, TParam>> NamedItems {
            get {
                // Returns the dictionary's live value collection, so later adds or removes show
                // through it, and changing the collection while enumerating it throws
                // InvalidOperationException.
                return _data.Values;
            }
        }
    }

    /// <summary>
    /// Keeps tags in insertion order in a list; unlike the two keyed classes it accepts duplicate
    /// tags and duplicate IDs.
    /// </summary>
    public class CTagArrayList<T> : ITagArray<T>, ITagArrayAccess<T> where T : class, IName {
        public IEnumerable<T> GetList() {
            return m_data;
        }

        /// <summary>
        /// GetList hands out this same list object, so callers see later changes to it.
        /// </summary>
        protected List<T> m_data = new List<T>();

        public void AddItem(string sAlgName, T pItem) {
            m_data.Add(pItem);
        }

        public void AddItem(string sAlgoName, T pAlgoTag, IDataLoadTag iLoader) {
            // The loader is not read; only the tag is kept, whereas CNamedTagArrayList builds a
            // parameter from it.
            m_data.Add(pAlgoTag);
        }

        public void AddItems(IDictionary<string, T> pDic) {
            m_data.AddRange(pDic.Values);
        }
        
        public void Save(XmlWriter xwriter, string sTag) {
            // Writes nType, then one sTag element per tag carrying its name and ID under the
            // attribute names m_name and vID.
            xwriter.WriteAttributeString("nType", ((int)1).ToString());
            foreach(T tag in m_data) {
                xwriter.WriteStartElement(sTag);
                xwriter.WriteAttributeString("m_name", tag.Name);
                xwriter.WriteAttributeString("vID", tag.ID.ToString());
                xwriter.WriteEndElement();
            }
        }

        public void Save(IDataSaver iSaver, int nTag) {
            iSaver.WriteAttribute(TagName.Type, 1);
            foreach(T tag in m_data) {
                iSaver.WriteStartElement(nTag);
                iSaver.WriteAttribute(TagName.NAME, tag.Name);
                iSaver.WriteAttribute(TagName.ID, tag.ID);
                iSaver.WriteEndElement();
            }
        }

        /// <summary>
        /// Only each child's ID attribute is used; the name written by Save is not read back, and
        /// the tag comes from getT.
        /// </summary>
        public void Load(IDataLoadTag iLoader, int nTag, Func<Guid, T> getT) {
            foreach(IDataLoadTag param in iLoader.Tags) {
                Guid id;
                param.GetAttribute(TagName.ID, out id);
                T tag = getT(id);
                m_data.Add(tag);
            }
        }

        public T GetTagByName(string sName) {
            foreach(T tag in m_data) {
                if(tag.Name == sName) {
                    return tag;
                }
            }
            throw new NotFoundException(sName);
        }

        public bool ContansItem(string sName) {
            foreach(T tag in m_data) {
                if(tag.Name == sName) {
                    return true;
                }
            }
            return false;
        }

        public bool ContansItem(Guid vName) {
            // Find returns null for this class-constrained T when nothing matches, so a null
            // result means the ID is absent.
            T tag = m_data.Find(

                delegate(T t) {
                    return t.ID == vName;
                }
                );

            return tag != null;
        }



        public T this[int index] {
            // Direct list indexing: an out-of-range index throws ArgumentOutOfRangeException
            // rather than NotFoundException as in the other two classes.
            get { return m_data[index]; }
        }

        public int Count {
            get { return m_data.Count; }
        }

        public void Remove(string sName) {
            // Only the first tag with this name is removed; when none matches, Find yields null
            // and that null is passed to Remove.
            T to_remove = m_data.Find(
                delegate(T t) {
                    return t.Name == sName;
                }
                );

            m_data.Remove(to_remove);
        }

        public void Remove(Guid vName) {
            T to_remove = m_data.Find(
                delegate(T t) {
                    return t.ID == vName;
                }
                );

            m_data.Remove(to_remove);
        }

        public void Clear() {
            m_data.Clear();
        }

        #region ITagArrayAccess<T> Members

        public T this[Guid index] {
            // Returns null for an unknown ID instead of throwing, unlike CNamedTagArrayList and
            // CTagArray.
            get { return m_data.Find(delegate(T t) { return t.ID == index; }); }
        }
        #endregion
    }

    /// <summary>
    /// Keys tags by the string passed as the first AddItem argument, which need not equal the tag's
    /// Name; a repeated key throws ArgumentException.
    /// </summary>
    public class CTagArray<T> : ITagArray<T>, ITagArrayAccess<T> where T : class, IName {

        protected Dictionary<string, T> m_data = new Dictionary<string, T>();

        #region ITagArray Members

        public IEnumerable<T> GetList() {
            return m_data.Values;
        }

        public void AddItem(string sAlgName, T pItem) {
            m_data.Add(sAlgName, pItem);
        }

        public void AddItem(string sAlgoName, T pAlgoTag, IDataLoadTag iLoader) {
            m_data.Add(sAlgoName, pAlgoTag);
        }

        public void AddItems(IDictionary<string, T> pDic) {
            foreach(KeyValuePair<string, T> kp in pDic) {
                m_data.Add(kp.Key, kp.Value);
            }
        }

        public void Save(XmlWriter xwriter, string sTag) {
            // Each entry's key goes out as sAlgoName, its tag's name and ID as m_name and vID.
            xwriter.WriteAttributeString("nType", ((int)2).ToString());
            foreach(KeyValuePair<string, T> kp in m_data) {
                xwriter.WriteStartElement(sTag);
                xwriter.WriteAttributeString("sAlgoName", kp.Key);
                if(kp.Value != null) {
                    xwriter.WriteAttributeString("m_name", kp.Value.Name);
                }
                xwriter.WriteAttributeString("vID", kp.Value.ID.ToString());
                xwriter.WriteEndElement();
            }
        }

        public void Save(IDataSaver iSaver, int nTag) {
            iSaver.WriteAttribute(TagName.Type, 2);
            foreach(KeyValuePair<string, T> kp in m_data) {
                iSaver.WriteStartElement(nTag);
                // The key is written as LongString so Load can restore the same key; the tag's own
                // name is not written in this form.
                iSaver.WriteAttribute(TagName.LongString, kp.Key);
                iSaver.WriteAttribute(TagName.ID, kp.Value.ID);
                iSaver.WriteEndElement();
            }
        }

        public void Load(IDataLoadTag iLoader, int nTag, Func<Guid, T> getT) {
            foreach(IDataLoadTag val in iLoader.Tags) {
                Guid id;
                val.GetAttribute(TagName.ID, out id);
                string longString;
                val.GetAttribute(TagName.LongString, out longString);
                T tag = getT(id);
                // Entries are keyed by the stored LongString, so a tag added under a key other
                // than its name keeps that key after a save and load.
                m_data.Add(longString, tag);
            }
        }
        #endregion

        #region ITagArrayAccess<T> Members

        public bool ContansItem(string sName) {
            // Tests the dictionary key, not the tag's Name property.
            return m_data.ContainsKey(sName);
        }

        public bool ContansItem(Guid vName) {
            foreach(T tag in m_data.Values) {
                if(tag.ID == vName) {
                    return true;
                }
            }
            return false;
        }

        public T GetTagByName(string sName) {
            // Looks up the key rather than scanning Name, so a tag stored under a different key is
            // found only by that key.
            if(m_data.ContainsKey(sName)) {
                return m_data[sName];
            }
            throw new NotFoundException(sName);
        }

        public T this[int index] {
            get {
                int counter = 0;
                // Position follows the dictionary's enumeration order; an index outside 0..Count-1
                // ends in NotFoundException.
                foreach(T tag in m_data.Values) {
                    if(counter == index) {
                        return tag;
                    }
                    counter++;
                }
                throw new NotFoundException(index.ToString());
            }
        }

        public T this[Guid index] {
            get {
                foreach(T tag in m_data.Values) {
                    if(tag.ID == index) {
                        return tag;
                    }
                }
                throw new NotFoundException(index.ToString());
            }
        }

        public int Count {
            get { return m_data.Count; }
        }

        public void Remove(string sName) {
            m_data.Remove(sName);
        }

        public void Remove(Guid vName) {
            // The loop breaks right after Remove because the enumerator may not continue once the
            // dictionary has changed; only the first entry with this ID is removed.
            foreach(var kp in m_data) {
                if(kp.Value.ID == vName) {
                    m_data.Remove(kp.Key);
                    break;
                }
            }
        }

        public void Clear() {
            m_data.Clear();
        }
        #endregion
    }
}
