/*
 * Serializes a HistoryEvent to and from a fixed-length binary record, so every stored event takes
 * the same number of bytes. Numbers, ticks and the flag are written as BinaryWriter primitives.
 * Each string goes into a slot made of an Int32 length and a fixed count of chars padded with
 * '\0'. ReadBinary reads fields in exactly the order WriteBinary writes them, so a change to one
 * must also be made to the other and to DetermineEventEntrySize, whose result is exposed as
 * EntrySize.
 */
using System;
using System.IO;
using System.Text;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage;
using Ralvatix.Tools.Alarms;
using EventType = Ralvatix.Tools.Alarms.EventType;

namespace Ralvatix.ObjectModel.AlarmService.EventStorage
{
    /// <summary>
    ///  ласс занимаетс€  бинарным сериализаци€ми
    /// </summary>
    internal sealed class EventBinaryFormatter : IBinaryFormatter<HistoryEvent>
    {
        /// <summary>
        /// Char capacity of the SourceID, ConditionName, SubConditionName and ActorID slots; longer
        /// values are cut to this length on write.
        /// </summary>
        private const int StringAttributeSize = 128;
        private const int EventCategoryNameSize = 18; //“‘енто длина поля последней категории

        /// <summary>
        /// UTF-16 little-endian without a byte order mark. The two-bytes-per-char arithmetic in
        /// StringSize only matches the stream if the reader and writer use this encoding.
        /// </summary>
        public static readonly Encoding StringEncoding = new UnicodeEncoding(false, false);

        public EventBinaryFormatter()
        {
            EntrySize = DetermineEventEntrySize();
        }

        public int EntrySize { get; private set; }

        public Encoding Encoding
        {
            get { return StringEncoding; }
        }
        //ќстаетс€ дл€ обратной совместимости, т.е. дл€ того чтобы сервис мог работать с конфигурациями ie4
        public IEventNotificationFilter[] ActiveFilters { get; set; }


        public HistoryEvent Read(BinaryReader reader)
        {
            return ReadBinary(reader);
        }

        public void Write(BinaryWriter writer, HistoryEvent value)
        {
            WriteBinary(writer, value);
        }

        public static HistoryEvent ReadBinary(BinaryReader reader)
        {
            var historyEvent = new HistoryEvent();
            // Ticks are read as UTC. WriteBinary writes Ticks without any conversion, so the Kind
            // the caller's value had is not kept.
            historyEvent.TimeStamp = new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
            historyEvent.EventType = (EventType)reader.ReadInt32();
            historyEvent.SourceID = ReadStringAttributeValue(reader, StringAttributeSize);
            historyEvent.EventCategory = reader.ReadInt32();
            historyEvent.Severity = reader.ReadInt32();
            historyEvent.Message = ReadStringAttributeValue(reader, 232);
            historyEvent.EventCategoryName = ReadStringAttributeValue(reader, EventCategoryNameSize);

            //Ѕыло InteropException ArgumentOutOfRangeException (actual time duration - 1094213500 min)
            //“аккой читаемой времени быть не может, подстараховались, чутка подправив значение времени на Min или Max.
            var activeTime = reader.ReadInt64();
            // Out-of-range ticks would make the DateTime constructor throw
            // ArgumentOutOfRangeException. Values that are too small and values that are too large
            // are both mapped to DateTime.MinValue.
            if (activeTime < DateTime.MinValue.Ticks || activeTime > DateTime.MaxValue.Ticks)
                activeTime = DateTime.MinValue.Ticks;
            historyEvent.ActiveTime = new DateTime(activeTime, DateTimeKind.Utc);

            historyEvent.ConditionName = ReadStringAttributeValue(reader, StringAttributeSize);
            historyEvent.SubConditionName = ReadStringAttributeValue(reader, StringAttributeSize);
            historyEvent.NewState = (NewState) reader.ReadInt32();
            historyEvent.Quality = reader.ReadInt32();
            historyEvent.AckRequired = reader.ReadBoolean();
            historyEvent.Time = new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
            historyEvent.ActorID = ReadStringAttributeValue(reader, StringAttributeSize);
            historyEvent.EventGroup = reader.ReadInt32();
            return historyEvent;
        }

        public static void WriteBinary(BinaryWriter writer, HistoryEvent historyEventNotification)
        {
            writer.Write(historyEventNotification.TimeStamp.Ticks);
            writer.Write((Int32)historyEventNotification.EventType);
            WriteStringAttributeValue(writer, historyEventNotification.SourceID, StringAttributeSize);
            writer.Write(historyEventNotification.EventCategory);
            writer.Write(historyEventNotification.Severity);
            WriteStringAttributeValue(writer, historyEventNotification.Message, 232);
            WriteStringAttributeValue(writer, historyEventNotification.EventCategoryName, EventCategoryNameSize);
            writer.Write(historyEventNotification.ActiveTime.Ticks);
            WriteStringAttributeValue(writer, historyEventNotification.ConditionName, StringAttributeSize);
            WriteStringAttributeValue(writer, historyEventNotification.SubConditionName, StringAttributeSize);
            writer.Write((Int32)historyEventNotification.NewState);
            writer.Write(historyEventNotification.Quality);
            writer.Write(historyEventNotification.AckRequired);
            writer.Write(historyEventNotification.Time.Ticks);
            WriteStringAttributeValue(writer, historyEventNotification.ActorID, StringAttributeSize);
            writer.Write(historyEventNotification.EventGroup);
        }

        /// <summary>
        /// Adds up the bytes of one record: 8+4, then SourceID 4+128*2=260, then 4+4, one 516-byte
        /// block, 260 twice, 4+4+1+8, 260 for ActorID and a final 4, for 1597 in total. The 516
        /// block is StringSize(256). It equals Message 4+232*2=468 plus EventCategoryName 4+18*2=40
        /// plus ActiveTime 8, which is why those three fields share one term.
        /// </summary>
        private static int DetermineEventEntrySize()
        {
            return unchecked(0 +
                             8 + //TimeStamp
                             4 + //EventType

                             StringSize(StringAttributeSize) + //SourceID
                             4 + //EventCategory
                             4 + //Severity
                             StringSize(256) + //Message, EventCategoryName, ActiveTime
                             StringSize(StringAttributeSize) + //ConditionName
                             StringSize(StringAttributeSize) + //SubConditionName
                             4 + //NewState
                             4 + //Quality
                             1 + //AckRequired
                             8 + //Time
                             StringSize(StringAttributeSize) + //ActorID
                             4); //EventGroup
        }

        /// <summary>
        /// Bytes in one string slot: the 4-byte length prefix plus two bytes per char, so 128 chars
        /// take 260 bytes.
        /// </summary>
        private static int StringSize(int size)
        {
            return 4 + size * 2; // 2 байт на KUnichar 
        }

        /// <summary>
        /// Always reads all size chars, whatever the stored length, so the reader ends at the start
        /// of the next field. The array is then cut to the smaller of the stored length and size,
        /// which drops the '\0' padding.
        /// </summary>
        private static string ReadStringAttributeValue(BinaryReader reader, int size)
        {
            int iSize = reader.ReadInt32();
            //если в файле остались данные ограниченные больш€м размером подобранным по версии производимого сервиса,
            //то их нам не получить.
            char[] chars = reader.ReadChars(size);
            // A negative stored length makes Array.Resize throw ArgumentOutOfRangeException.
            Array.Resize(ref chars, Math.Min(iSize, size));
            return new string(chars);
        }

        /// <summary>
        /// Null is stored as an empty string. The stored length is the value's length capped at
        /// size, and the char buffer is always size long. Writing "ABC" into a 128 slot gives
        /// length 3, the three chars and 125 '\0' chars; a 300-char message keeps only its first
        /// 232 chars.
        /// </summary>
        private static void WriteStringAttributeValue(BinaryWriter writer, string stringValue, int size)
        {
            var value = stringValue ?? string.Empty;
            //если в файле остались данные ограниченные больш€м размером подобранным по версии производимого сервиса,
            //то их нам не получить.
            var chars = new char[size];
            var bufferSize = Math.Min(value.Length, size);
            value.CopyTo(0, chars, 0, bufferSize);
            writer.Write(bufferSize);
            writer.Write(chars);
        }
    }
}
