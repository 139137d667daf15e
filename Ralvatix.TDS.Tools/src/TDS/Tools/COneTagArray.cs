/*
 * Holds a single tag of type T behind the same interfaces that multi-item tag arrays use, so
 * callers can treat one item as a one-element collection. Every add path overwrites the stored
 * item, and lookups compare against it by name or ID. Count is fixed at 1. Saving writes a type
 * attribute on the element already open, then one child element carrying the item's ID. Load turns
 * IDs read from child tags back into items through the supplied callback.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ralvatix.TDS.Tools.Exceptions;
using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools
{
    public class COneTagArray<T> : ITagArray<T>, ITagArrayAccess<T> where T : IName
    {
        /// <summary>
        /// This stays at its default until an add method or Load runs. The name and ID lookups
        /// dereference it, so with a reference type T an item must be stored first.
        /// </summary>
        private T m_pItem;

        public void AddItem(string sAlgName, T pItem)
        {
            m_pItem = pItem;
        }

        public void AddItem(string sAlgoName, T pAlgoTag, IDataLoadTag iLoader)
        {
            m_pItem = pAlgoTag;
        }


        /// <summary>
        /// Only the value of the first pair enumerated is kept. An empty dictionary leaves the
        /// current item as it is.
        /// </summary>
        public void AddItems(IDictionary<string, T> pDic)
        {
            if (pDic.Count > 0)
            {
                foreach (var pair in pDic)
                {
                    m_pItem = pair.Value;
                    break;
                }
            }
        }

        public void Save(XmlWriter xwriter, String sTag)
        {
            // This is written before WriteStartElement, so the attribute lands on the element the
            // caller already has open, not on the child.
            xwriter.WriteAttributeString("nType", "2");
            xwriter.WriteStartElement(sTag);
            xwriter.WriteAttributeString("m_name", m_pItem.Name);
            xwriter.WriteAttributeString("vID", m_pItem.ID.ToString());
            xwriter.WriteEndElement();
        }

        public void Save(IDataSaver iSaver, int nTag)
        {
            iSaver.WriteAttribute(EDefault.nType, 2);
            iSaver.WriteStartElement(nTag);
            iSaver.WriteAttribute(EDefault.vID, m_pItem.ID);
            iSaver.WriteEndElement();
        }

        public void Load(IDataLoadTag iLoader, int nTag, Func<Guid, T> getT)
        {
            Guid vID;
            // Each child tag overwrites the item, so with several children the last one resolved
            // wins.
            foreach (var node in iLoader.Tags)
            {
                node.GetAttribute(EDefault.vID, out vID);
                m_pItem = getT(vID);
            }
        }
        public void Remove(string sName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Remove(Guid vName)
        {
            throw new Exception("The method or operation is not implemented.");
        }


        public void Clear()
        {
        }

        public IEnumerable<T> GetList()
        {
            yield return m_pItem;
        }

        public T GetTagByName(string sName)
        {
            if (m_pItem.Name == sName)
            {
                return m_pItem;
            }
            throw new NotFoundException(sName);
        }

        public bool ContansItem(string sName)
        {
            return m_pItem.Name == sName;
        }

        public bool ContansItem(Guid vName)
        {
            return m_pItem.ID == vName;
        }

        /// <summary>
        /// Every index, including negative or large ones, returns the same single item.
        /// </summary>
        public T this[int index]
        {
            get { return m_pItem; }
        }

        public T this[Guid index]
        {
            get
            {
                if (m_pItem.ID == index)
                {
                    return m_pItem;
                }
                throw new NotFoundException(index.ToString());
            }
        }

        public int Count
        {
            get { return 1; }
        }
    }
}
