/*
 * Holds the ITableItemInfo entries an editor offers, typed on top of CollectionBase, with a lookup
 * by item type.
 */
using System;
using System.Collections;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
    public class TableItemInfoCollection : CollectionBase
    {
        public ITableItemInfo this[int index]
        {
            get
            {
                return (ITableItemInfo)this.InnerList[index];
            }
            set
            {
                InnerList[index] = value;
            }
        }

        public void Add(ITableItemInfo value)
        {
            // Add goes through List, which runs CollectionBase's validation and insert hooks;
            // AddRange, Insert and the indexer setter write InnerList directly and skip those
            // hooks.
            List.Add(value);
        }

        public void AddRange(ITableItemInfo[] c)
        {
            InnerList.AddRange(c);
        }

        public void Insert(int index, ITableItemInfo value)
        {
            InnerList.Insert(index, value);
        }

        public ITableItemInfo Find(System.Type type)
        {
            for ( int i = 0; i < Count ; ++i )
            {
                // Needs an exact Type match, so a derived type does not match its base type's
                // entry; returns the first match, or null.
                if ( this[i].Type == type )
                    return this[i];
            }
            return null;
        }
    }
}
