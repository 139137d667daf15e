/*
 * Keeps the headlines of one XML exporter and links each headline back to this list. Add and the
 * non-generic IList.Add set the headline's Owner before appending. The deserialization callback
 * restores Owner on every item, because XmlHeadline does not serialize that link.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalService.Export.XmlExport.Design;

namespace Ralvatix.ObjectModel.HistoricalService.Export.XmlExport
{
    /// <summary>
    /// Заголовки (колонтитулы) xml-экспортера.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(XmlHeadlineCollectionConverter))]
    internal sealed class XmlHeadlineCollection : List<XmlHeadline>, IList, IDeserializationCallback
    {
        private readonly XmlExporter m_owner;

        public XmlHeadlineCollection(XmlExporter owner)
        {
            Constraints.CheckNotNull(owner, "owner");
            m_owner = owner;
        }

        public XmlHeadlineCollection(XmlExporter owner, int capacity)
            : base(capacity)
        {
            Constraints.CheckNotNull(owner, "owner");
            m_owner = owner;
        }

        /// <summary>Экспортер, которому принадлежат заголовки.</summary>
        public XmlExporter Owner
        {
            get { return m_owner; }
        }

        public new void Add(XmlHeadline item)
        {
            item.Owner = this;
            base.Add(item);
        }

        /// <summary>
        /// The cast throws InvalidCastException for a value that is not an XmlHeadline. The result
        /// is the index of the appended item, e.g. 0 for the first one.
        /// </summary>
        int IList.Add(object value)
        {
            Add((XmlHeadline)value);
            return Count - 1;
        }

        /// <summary>
        /// Deserialization fills the list without calling Add, and each headline's owner is still
        /// null at this point.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            foreach (XmlHeadline item in this)
                item.Owner = this;
        }
    }
}
