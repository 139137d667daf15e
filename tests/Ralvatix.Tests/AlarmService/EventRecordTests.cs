/*
 * Round-trips one event through the alarm service's binary event-store format by reflection,
 * because the record and formatter types are internal. Write wraps a notification in a
 * HistoryEvent record and serializes it with the formatter's static WriteBinary. Read turns the
 * bytes back into a notification with the static ReadBinary. Both sides use UTF-16 little-endian
 * without a byte order mark, so they agree on how strings are laid out. The tests check the
 * record's size, the values read back, the truncation of a long message and the reading of an
 * out-of-range time.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Ralvatix.ObjectModel.AlarmService;
using Ralvatix.Tools.Alarms;
using Xunit;
using EventType = Ralvatix.Tools.Alarms.EventType;

namespace Ralvatix.Tests.AlarmService
{
    /// <summary>
    /// The fixed-size event record of the events store (EventBinaryFormatter), reached by reflection: the store's
    /// record types are internal to the alarm service.
    /// </summary>
    public class EventRecordTests
    {
        /// <summary>
        /// The types are looked up by full name in the assembly that holds AlarmManager; GetType
        /// returns null for an unknown name, and every test then fails on first use.
        /// </summary>
        private static readonly Assembly Service = typeof(AlarmManager).Assembly;
        private static readonly Type Formatter = Service.GetType("Ralvatix.ObjectModel.AlarmService.EventStorage.EventBinaryFormatter");
        private static readonly Type Record = Service.GetType("Ralvatix.ObjectModel.AlarmService.HistoryEvent");

        private static byte[] Write(IEventNotification notification)
        {
            // The binding flags admit a non-public HistoryEvent constructor that takes the
            // notification as its only argument.
            object record = Activator.CreateInstance(Record, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { notification }, null);
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream, new UnicodeEncoding(false, false)))
                Formatter.GetMethod("WriteBinary").Invoke(null, new[] { writer, record });
            // MemoryStream.ToArray still works after the writer has closed the stream, and it
            // returns every byte written.
            return stream.ToArray();
        }

        private static IEventNotification Read(byte[] bytes)
        {
            using (var reader = new BinaryReader(new MemoryStream(bytes), new UnicodeEncoding(false, false)))
                return (IEventNotification)Formatter.GetMethod("ReadBinary").Invoke(null, new object[] { reader });
        }

        [Fact]
        public void RecordHasTheFormattersSizeAndReadsBackItsFields_LongTextIsCut()
        {
            var time = new DateTime(2024, 3, 4, 5, 6, 7, DateTimeKind.Utc);
            byte[] bytes = Write(new EventNotificationStub
            {
                TimeStamp = time, Time = time.AddSeconds(1), ActiveTime = time.AddSeconds(-1), EventType = EventType.Condition,
                SourceID = "Tank1", Message = new string('m', 300), EventCategory = 3, Severity = 800, EventGroup = 2,
                ConditionName = "Level", SubConditionName = "HI", NewState = NewState.Active, Quality = 192, AckRequired = true, ActorID = "op"
            });

            object formatter = Activator.CreateInstance(Formatter, true);
            // EntrySize is an instance property, so a formatter is created with its non-public
            // constructor allowed; the written length must match it exactly.
            Assert.Equal((int)Formatter.GetProperty("EntrySize").GetValue(formatter), bytes.Length);
            IEventNotification read = Read(bytes);
            Assert.Equal(time, read.TimeStamp);
            Assert.Equal(time.AddSeconds(1), read.Time);
            Assert.Equal(time.AddSeconds(-1), read.ActiveTime);
            Assert.Equal(EventType.Condition, read.EventType);
            Assert.Equal("Tank1", read.SourceID);
            // The 300-character message comes back cut to 232 characters, the Message field's
            // capacity given in the next test's offset comment.
            Assert.Equal(new string('m', 232), read.Message);
            Assert.Equal(3, read.EventCategory);
            Assert.Equal(800, read.Severity);
            Assert.Equal(2, read.EventGroup);
            Assert.Equal("HI", read.SubConditionName);
            Assert.Equal(NewState.Active, read.NewState);
            Assert.True(read.AckRequired);
            Assert.Equal("op", read.ActorID);
        }

        [Fact]
        public void ActiveTimeOutOfRangeReadsAsMinValue()
        {
            byte[] bytes = Write(new EventNotificationStub { TimeStamp = DateTime.UtcNow, Message = "m" });
            // ActiveTime follows TimeStamp, EventType, SourceID (4 + 2 * 128), EventCategory, Severity, Message (4 + 2 * 232)
            // and EventCategoryName (4 + 2 * 18).
            BitConverter.GetBytes(long.MaxValue).CopyTo(bytes, 8 + 4 + 260 + 4 + 4 + 468 + 40);
            Assert.Equal(DateTime.MinValue, Read(bytes).ActiveTime);
        }
    }
}
