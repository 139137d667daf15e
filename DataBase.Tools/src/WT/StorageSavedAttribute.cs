/*
 * Carries one saved attribute of a storage point: its ID, its value and, optionally, an edited
 * value. Name, type, trend flag, timestamps and quality are set afterwards through public setters.
 */
using System;
using DataBase.Tools.WT.Data;

namespace DataBase.Tools.WT
{
    /// <summary>
    /// Атрибут сохранённой точки.
    /// </summary>
    public class StorageSavedAttribute
    {
        public StorageSavedAttribute(int id, object value)
        {
            ID = id;
            Value = value;
        }

        public StorageSavedAttribute(int id, object value, object editedValue)
            : this(id, value)
        {
            EditedValue = editedValue;
        }

        /// <summary>
        /// Only the constructors set ID.
        /// </summary>
        public int ID { get; private set; }
        public string Name { get; set; }
        public KeeperValueType Type { get; set; }
        public object Value { get; set; }
        public object EditedValue { get; set; }
        public bool Trend { get; set; }
        public DateTime Timestamp { get; set; }
        public DateTime TimestampWT { get; set; }
        public double Quality { get; set; }
    }
}
