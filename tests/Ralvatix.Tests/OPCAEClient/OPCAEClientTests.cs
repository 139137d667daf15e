using System;
using System.IO;
using Ralvatix.Clients.OPCAEClient;
using Ralvatix.Clients.OPCAEClient.AEAPI;
using Ralvatix.Clients.OPCAEClient.Design;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Tools.CustomSerialize;
using Xunit;

namespace Ralvatix.Tests.OPCAEClient
{
    // No OPC AE server object can be created under Mono here (COM activation), so these tests cover
    // the subscription model and its editor; jobs that need a server are noted in the notes file.
    public class OPCAEClientTests
    {
        [Fact]
        public void FiltersEditorKeepsEventTypesAndSeverities()
        {
            using (var editor = new SubscriptionFiltersEditor())
            {
                var filter = new SubscriptionFilter { EventTypes = 1 | 4, LowSeverity = 100, HighSeverity = 700 };
                editor.SetFilter(filter);
                var copy = editor.GetFilter();
                Assert.Equal(5, copy.EventTypes);
                Assert.Equal(100, copy.LowSeverity);
                Assert.Equal(700, copy.HighSeverity);
            }
        }

        [Fact]
        public void SerializedFilterAndStateReadBackEqual()
        {
            if (ObjectFactory.GetIdFromType(typeof(SubscriptionFilter)) == null)
                ObjectFactory.Register(typeof(SubscriptionFilter), d => new SubscriptionFilter(d));
            if (ObjectFactory.GetIdFromType(typeof(SubscriptionState)) == null)
                ObjectFactory.Register(typeof(SubscriptionState), d => new SubscriptionState(d));
            var filter = new SubscriptionFilter { EventTypes = 2, LowSeverity = 10, HighSeverity = 20 };
            filter.Categories.Add(7);
            filter.Areas.Add("Plant.Area1");
            filter.Sources.Add("Plant.Area1.Pump");
            var state = new SubscriptionState { Name = "S", Active = false, BufferTime = 500, MaxSize = 9, KeepAlive = 3 };

            var stream = new MemoryStream();
            new CustomSerializer().Serialize(stream, filter);
            stream.Position = 0;
            var filterCopy = new CustomSerializer().Deserialize<SubscriptionFilter>(stream);
            stream = new MemoryStream();
            new CustomSerializer().Serialize(stream, state);
            stream.Position = 0;
            var stateCopy = new CustomSerializer().Deserialize<SubscriptionState>(stream);

            Assert.Equal(new[] { 2, 10, 20 }, new[] { filterCopy.EventTypes, filterCopy.LowSeverity, filterCopy.HighSeverity });
            Assert.Equal(new[] { 7 }, filterCopy.Categories);
            Assert.Equal(new[] { "Plant.Area1" }, filterCopy.Areas);
            Assert.Equal(new[] { "Plant.Area1.Pump" }, filterCopy.Sources);
            Assert.Equal(state.ClientHandle, stateCopy.ClientHandle);
            Assert.Equal(new object[] { "S", false, 500, 9, 3 },
                new object[] { stateCopy.Name, stateCopy.Active, stateCopy.BufferTime, stateCopy.MaxSize, stateCopy.KeepAlive });
        }

        private sealed class RecordingCallback : OPCAECallbackImpl
        {
            public EventNotification[] Received;
            public RecordingCallback() : base(Guid.Empty) { }
            protected override void OnEvent(EventNotification[] notifications, bool bRefresh, bool bLastRefresh)
            {
                Received = notifications;
            }
        }

        [Fact]
        public void SinkHandsServerEventsToAdvisedCallbacksStampedWithItsHandle()
        {
            // The server calls the sink through IOPCEventSink (internal, as COM would reach it).
            var assembly = typeof(OPCAECallbackImpl).Assembly;
            var sinkType = assembly.GetType("Ralvatix.Clients.OPCAEClient.Internal.IOPCEventSink");
            var structType = assembly.GetType("Ralvatix.Clients.OPCAEClient.Internal.OnEventStruct");
            object e = Activator.CreateInstance(structType);
            Action<string, object> set = (name, value) => structType.GetField(name).SetValue(e, value);
            set("szSource", "Plant.Pump1");
            set("szMessage", "High level");
            set("dwEventType", 4);
            set("dwEventCategory", 7);
            set("dwSeverity", 500);
            set("szConditionName", "LEVEL");
            set("szSubconditionName", "HI");
            set("wNewState", (short)(0x1 | 0x2));
            set("wQuality", (short)0xC0);
            set("bAckRequired", true);
            set("dwCookie", 42);
            long time = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc).ToFileTimeUtc();
            set("ftTime", new System.Runtime.InteropServices.ComTypes.FILETIME { dwLowDateTime = (int)(time & 0xFFFFFFFF), dwHighDateTime = (int)(time >> 32) });
            var events = Array.CreateInstance(structType, 1);
            events.SetValue(e, 0);

            var handle = Guid.NewGuid();
            var sink = new OPCAECallbackImpl(handle);
            var callback = new RecordingCallback();
            sink.Advise(callback);
            sinkType.GetMethod("OnEvent").Invoke(sink, new object[] { 1, false, false, 1, events });

            var n = Assert.Single(callback.Received);
            Assert.Equal(handle, n.ClientHandle);
            Assert.Equal(new object[] { "Plant.Pump1", "High level", 7, 500, "LEVEL", "HI", 0xC0, true, 42 },
                new object[] { n.SourceID, n.Message, n.EventCategory, n.Severity, n.ConditionName, n.SubConditionName, n.Quality, n.AckRequired, n.Cookie });
            Assert.Equal(Ralvatix.Tools.Alarms.EventType.Condition, n.EventType);
            Assert.Equal(Ralvatix.Tools.Alarms.NewState.OPC_CONDITION_ENABLED | Ralvatix.Tools.Alarms.NewState.OPC_CONDITION_ACTIVE, n.NewState);
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc), n.Time);

            sink.Unadvise(callback);
            callback.Received = null;
            sinkType.GetMethod("OnEvent").Invoke(sink, new object[] { 1, false, false, 1, events });
            Assert.Null(callback.Received);
        }

        [Fact]
        public void ServerThatCannotBeCreatedGivesOPCException()
        {
            Assert.Throws<OPCException>(() => OPCAEServer.Create(Guid.NewGuid(), null));
        }
    }
}
