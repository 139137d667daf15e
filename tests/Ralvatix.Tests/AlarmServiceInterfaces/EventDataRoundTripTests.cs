/*
 * Sends alarm event data through its stored forms and compares every field of what comes back.
 * UserEvent goes through its own binary writer and reader; the filter classes go through
 * CustomSerializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.CustomSerialize;
using Xunit;

namespace Ralvatix.Tests.AlarmServiceInterfaces
{
    // Event data and filters come back unchanged from their stored forms.
    public class EventDataRoundTripTests
    {
        /// <summary>
        /// Writes with one serializer and reads with a new one after rewinding, so the copy rests
        /// only on the bytes in the stream.
        /// </summary>
        private static T RoundTrip<T>(T value) where T : ICustomSerializable
        {
            var stream = new MemoryStream();
            new CustomSerializer().Serialize(stream, value);
            stream.Position = 0;
            return new CustomSerializer().Deserialize<T>(stream);
        }

        [Fact]
        public void UserEventComesBackFromBinary()
        {
            // Kind is checked separately below, because DateTime equality compares ticks and
            // ignores Kind.
            var time = new DateTime(2021, 3, 5, 14, 7, 9, DateTimeKind.Utc);
            var sent = new UserEvent(7, 42, time, "Operator", "Tank1", "Level", new DictionaryEvent("Level high", 3, 700, 2));
            var stream = new MemoryStream();
            sent.WriteBinary(new BinaryWriter(stream));
            stream.Position = 0;
            UserEvent read = UserEvent.RestoreFromBinary(new BinaryReader(stream));

            // The fields are packed into arrays, so one assertion covers them all and reports any
            // difference.
            Assert.Equal(new object[] { 7, 42, time, DateTimeKind.Utc, "Operator", "Tank1", "Level" },
                new object[] { read.SystemNumber, read.Number, read.TimeStamp, read.TimeStamp.Kind, read.Sender, read.TagName, read.AttributeName });
            Assert.Equal(new object[] { "Level high", 3, 700, 2 },
                new object[] { read.DictionaryEvent.Message, read.DictionaryEvent.Type, read.DictionaryEvent.Severity, read.DictionaryEvent.Group });
        }

        [Fact]
        public void FiltersComeBackFromCustomSerialization()
        {
            // A new Guid is set, so the NotEqual check below tells a read id apart from the
            // default empty one.
            var filter = RoundTrip(new FilterInfo { Name = "Tanks", Id = Guid.NewGuid(), Enabled = true });
            Assert.Equal("Tanks", filter.Name);
            Assert.True(filter.Enabled);
            Assert.NotEqual(Guid.Empty, filter.Id);

            var condition = new ConditionParameter { ConditionParameterName = "From", ParаmeterId = Guid.NewGuid(), СonditionId = Guid.NewGuid() };
            var parameters = new FilterParametersInfo { FilterId = filter.Id, ConditionParameters = new List<ConditionParameter> { condition } };
            // The parameters refer to the filter by its id, and their list of one condition must
            // come back with exactly one item.
            var copy = RoundTrip(parameters);
            Assert.Equal(filter.Id, copy.FilterId);
            ConditionParameter read = Assert.Single(copy.ConditionParameters);
            // Both ids of the condition are compared with their originals.
            Assert.Equal(new object[] { "From", condition.ParаmeterId, condition.СonditionId }, new object[] { read.ConditionParameterName, read.ParаmeterId, read.СonditionId });
        }
    }
}
