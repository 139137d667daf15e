using System;
using System.Collections.Generic;
using System.IO;

using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.RemotingWork
{
    /// <summary>
    /// Packs user events as an Int32 count followed by each event's own binary form, using UTF-16
    /// for strings on both sides.
    /// </summary>
    static class UserEventsConversionHelper
    {
        /// <summary>
        /// Convert array of UserEvent to Byte array
        /// </summary>
        /// <param name="userEvents">Array of UserEvent</param>
        /// <returns>Bytes Array</returns>
        public static byte[] UserEventsToBytesArray(UserEvent[] userEvents)
        {
            byte[] packedUserEvents;

            using (MemoryStream membuff = new MemoryStream())
            {
                using (BinaryWriter br = new BinaryWriter(membuff, System.Text.Encoding.Unicode))
                {
                    // The count goes first so the reader knows how many records follow; zero
                    // events gives just these four bytes.
                    br.Write(userEvents.Length);
                    foreach (UserEvent userEvent in userEvents)
                    {
                        userEvent.WriteBinary(br);
                    } //foreach
                    // Flush before ToArray so buffered writer data reaches the stream; ToArray
                    // still works after the writer disposes the stream.
                    br.Flush();
                } //using()
                membuff.Flush();
                packedUserEvents = membuff.ToArray();
            } //using()

            return packedUserEvents;
        }//eof UserEventsToBytesArray


        /// <summary>
        /// Convert Bytes Array to array of USer Events
        /// </summary>
        /// <param name="userEventsAsByteArray">Packed data</param>
        /// <returns>Array if User Events</returns>
        public static UserEvent[] BytesArrayToUserEvents(byte[] userEventsAsByteArray)
        {
            UserEvent[] arrayOfUserEvents;

            using (MemoryStream membuff = new MemoryStream(userEventsAsByteArray))
            {
                using (BinaryReader bf = new BinaryReader(membuff, System.Text.Encoding.Unicode))
                {
                    // Must mirror the writer: count first, then records, same Unicode encoding, or
                    // strings misread.
                    int userEventArraySize = bf.ReadInt32();
                    // A negative count means corrupt input; a count larger than the data makes
                    // RestoreFromBinary hit end of stream.
                    if (userEventArraySize < 0)
                    {
                        throw new InvalidDataException("Invalid user event count.");
                    }

                    List<UserEvent> userEvents = new List<UserEvent>();

                    for (int i = 0; i < userEventArraySize; i++)
                    {
                        userEvents.Add(UserEvent.RestoreFromBinary(bf));
                    }//for

                    arrayOfUserEvents = userEvents.ToArray();
                } //using()
            } //using()

            return arrayOfUserEvents;
        } //eof BytesArrayToUserEvents

    } //eof class
} //eof namespace
