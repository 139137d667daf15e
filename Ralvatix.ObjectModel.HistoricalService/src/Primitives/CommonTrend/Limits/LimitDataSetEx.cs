/*
 * Adds to LimitDataSet an array of optional limit entries, one slot per index. The set can be
 * saved with .NET serialization under "Limits", written to the custom stream, or cloned entry by
 * entry. The custom format is version 1, then the slot count, then for each slot a presence flag
 * followed by the entry's own data. The deserializer constructor reads that format back, creating
 * each present entry through a constructor of TLimitData that takes the deserializer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.Tools.CustomSerialize;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits
{
    /// <summary>
    /// Набор данных пределов, который сохраняется, восстанавливается и клонируется вместе с элементами.
    /// </summary>
    [Serializable]
    public class LimitDataSetEx<TLimitData> : LimitDataSet<TLimitData>, ISerializable, ICustomSerializable, ICloneable
        where TLimitData : class, ICustomSerializable, ICloneable
    {
        public LimitDataSetEx()
        {
        }

        protected LimitDataSetEx(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            m_limits = (TLimitData[])info.GetValue("Limits", typeof(TLimitData[]));
        }

        public LimitDataSetEx(ICustomDeserializer deserializer)
        {
            if (deserializer == null)
                throw new ArgumentNullException("deserializer");

            // Only format version 1 is read. Any other number throws NotSupportedException before
            // any slot is read.
            int version = deserializer.ReadInt32();
            if (version != 1)
                throw new NotSupportedException();

            int count = deserializer.ReadInt32();
            // The array always gets at least LimitType.Count slots, so every limit type has an
            // index. For example, a stored count of 3 gives 7 slots, with slots 3 to 6 left null.
            m_limits = new TLimitData[Math.Max(count, (int)LimitType.Count)];
            for (int i = 0; i < count; i++)
            {
                // A false flag leaves the slot null and reads nothing more. A true flag needs
                // TLimitData to have a public constructor that takes the deserializer, which
                // Activator looks up.
                if (deserializer.ReadBoolean())
                    m_limits[i] = (TLimitData)Activator.CreateInstance(typeof(TLimitData), deserializer);
            }
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Limits", m_limits);
        }

        public void Serialize(ICustomSerializer serializer)
        {
            if (serializer == null)
                throw new ArgumentNullException("serializer");

            serializer.Write(1); //version
            // The full length, including empty slots, is written so that positions line up when
            // the stream is read back.
            serializer.Write(m_limits.Length);
            foreach (TLimitData limitData in m_limits)
            {
                serializer.Write(limitData != null);
                if (limitData != null)
                    limitData.Serialize(serializer);
            }
        }

        public void Deserialize(ICustomDeserializer deserializer)
        {
            // Custom restoring goes through the constructor that takes a deserializer.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Перечисляет заданные пределы: слот, который владелец не заполняет (HAAverage у пера аналитического тренда), пропускается.
        /// </summary>
        public new IEnumerator<TLimitData> GetEnumerator()
        {
            // Because null slots are skipped, positions in this sequence do not match LimitType
            // indices.
            foreach (TLimitData limitData in m_limits)
                if (limitData != null)
                    yield return limitData;
        }

        public object Clone()
        {
            var clone = (LimitDataSetEx<TLimitData>)MemberwiseClone();
            // Each entry is cloned into a new array of the same length, so the copy can be edited
            // without touching this set. Empty slots stay null.
            clone.m_limits = new TLimitData[m_limits.Length];
            for (int i = 0; i < m_limits.Length; i++)
            {
                if (m_limits[i] != null)
                    clone.m_limits[i] = (TLimitData)m_limits[i].Clone();
            }
            return clone;
        }
    }
}
