/*
 * Keeps the headlines of one CSV exporter and links each headline back to this list. Adding
 * through Add or the non-generic IList.Add sets the headline's Owner before it is appended. After
 * deserialization the callback sets Owner again for every item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalService.Export.CsvExport.Design;

namespace Ralvatix.ObjectModel.HistoricalService.Export.CsvExport
{
    /// <summary>
    /// Заголовки (колонтитулы) csv-экспортера.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(CsvHeadlineCollectionConverter))]
    internal sealed class CsvHeadlineCollection : List<CsvHeadline>, IList, IDeserializationCallback
    {
        private readonly CsvExporter m_owner;

        public CsvHeadlineCollection(CsvExporter owner)
        {
            Constraints.CheckNotNull(owner, "owner");
            m_owner = owner;
        }

        public CsvHeadlineCollection(CsvExporter owner, int capacity)
            : base(capacity)
        {
            Constraints.CheckNotNull(owner, "owner");
            m_owner = owner;
        }

        /// <summary>Экспортер, которому принадлежат заголовки.</summary>
        public CsvExporter Owner
        {
            get { return m_owner; }
        }

        public new void Add(CsvHeadline item)
        {
            item.Owner = this;
            base.Add(item);
        }

        /// <summary>
        /// The cast throws InvalidCastException for a value that is not a CsvHeadline. The result
        /// is the index the item was appended at: after adding to a list of two, Count is 3 and 2
        /// is returned.
        /// </summary>
        int IList.Add(object value)
        {
            Add((CsvHeadline)value);
            return Count - 1;
        }

        /// <summary>
        /// Deserialization refills the list without calling Add, so the owner links are restored
        /// here.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            foreach (CsvHeadline item in this)
                item.Owner = this;
        }
    }
}
