/*
 * Converts event notifications to and from a byte array. The layout is an Int32 count followed by
 * each event as written by EventBinaryFormatter, with strings in UTF-16 on both sides. The two
 * methods have to stay symmetric, because reading relies on the leading count.
 */
using System;
using System.IO;
using System.Text;
using Ralvatix.ObjectModel.AlarmService.EventStorage;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel.AlarmService.RemotingWork
{
    internal static class EventsConversionHelper
    {
        public static byte[] UserEventsToBytesArray(IEventNotification[] events)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode))
            {
                writer.Write(events.Length);
                foreach (var ev in events)
                {
                    // Each notification is wrapped in a HistoryEvent for writing. On reading,
                    // whatever ReadBinary returns is cast straight back to IEventNotification.
                    EventBinaryFormatter.WriteBinary(writer, new HistoryEvent(ev));
                }
                // Flushing the writer before ToArray makes sure its buffered bytes are in the
                // stream when it is copied.
                writer.Flush();
                stream.Flush();
                return stream.ToArray();
            }
        }

        public static IEventNotification[] BytesArrayToUserEvents(Byte[] eventsAsByteArray)
        {
            using (MemoryStream stream = new MemoryStream(eventsAsByteArray))
            using (BinaryReader reader = new BinaryReader(stream, Encoding.Unicode))
            {
                // A count of 0 gives an empty array and reads nothing further.
                var count = reader.ReadInt32();
                IEventNotification[] events = new IEventNotification[count];
                for (var i = 0; i < count; i++)
                {
                    events[i] = (IEventNotification)EventBinaryFormatter.ReadBinary(reader);
                }
                return events;
            }
        }
    }
}
