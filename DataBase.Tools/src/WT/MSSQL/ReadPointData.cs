/*
 * Holds one point read for a tag: its id, quality, two timestamps, value type, value and saved
 * attributes. All are set once by the constructor and have private setters, so outside code can
 * only read them.
 */
using System;
using System.Collections.Generic;
using DataBase.Tools.WT.Data;

namespace DataBase.Tools.WT.MSSQL
{
    /// <summary>
    /// Прочитанная точка тега.
    /// </summary>
    public class ReadPointData
    {
        public ReadPointData(int tagId, double quality, DateTime timeStamp, DateTime timeStampWt, KeeperValueType tagType, object value, List<StorageSavedAttribute> attributes)
        {
            TagId = tagId;
            Quality = quality;
            TimeStamp = timeStamp;
            TimeStampWt = timeStampWt;
            TagType = tagType;
            Value = value;
            // The list is stored by reference, so later changes to the caller's list show through
            // Attributes.
            Attributes = attributes;
        }

        public int TagId { get; private set; }
        public double Quality { get; private set; }
        public DateTime TimeStamp { get; private set; }
        public DateTime TimeStampWt { get; private set; }
        public KeeperValueType TagType { get; private set; }
        /// <summary>
        /// Nothing here checks that the runtime type of Value matches TagType.
        /// </summary>
        public object Value { get; private set; }
        public List<StorageSavedAttribute> Attributes { get; private set; }
    }
}
