/*
 * Stands in for a tag array with no items. Adds, loads and Clear do nothing, Count is 0 and both
 * Contains checks return false. Every lookup or Remove throws NotFoundException with the requested
 * key as its message. Saving writes only a type attribute on the element the caller has open, and
 * no child element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ralvatix.TDS.Tools.Exceptions;
using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools
{
    public class CTagArrayEmpty<T> : ITagArray<T>, ITagArrayAccess<T> where T : IName
    {
        public IEnumerable<T> GetList()
        {
            // Callers get null here, not an empty sequence, so they must check before enumerating.
            return null;
        }

        public void AddItem(string sAlgName, T pItem)
        {
        }

        public void AddItem(string sAlgoName, T pAlgoTag, IDataLoadTag iLoader)
        {
        }

        public void AddItems(IDictionary<string, T> pDic)
        {
        }

        public void Save(XmlWriter xwriter, String sTag)
        {
            xwriter.WriteAttributeString("nType", "0");
        }

        public void Save(IDataSaver iSaver, int nTag)
        {
            iSaver.WriteAttribute(EDefault.nType, 4);
        }

        public void Load(IDataLoadTag iLoader, int nTag, Func<Guid, T> getT)
        {
        }

        public bool ContansItem(string sName)
        {
            return false;
        }

        public bool ContansItem(Guid vName)
        {
            return false;
        }

        public T GetTagByName(string sName)
        {
            throw new NotFoundException(sName);
        }

        public T this[int index]
        {
            get
            {
                // The index is used only for the exception message.
                throw new NotFoundException(index.ToString());
            }
        }

        public T this[Guid index]
        {
            get
            {
                throw new NotFoundException(index.ToString());
            }
        }

        public int Count
        {
            get { return 0; }
        }

        public void Remove(string sName)
        {
            throw new NotFoundException(sName);
        }

        public void Remove(Guid vName)
        {
            throw new NotFoundException(vName.ToString());
        }

        public void Clear()
        {
        }
    }
}
