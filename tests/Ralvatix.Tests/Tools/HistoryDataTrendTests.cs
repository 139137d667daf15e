/*
 * Each test puts a storage behind a TrendStorageQueueGateway, which runs storage calls on a
 * TrendStorageTasksQueue worker; the first two tests add a HistoryDataTrend with a buffer of three
 * in front of it. Reads through the trend must join stored and buffered points in time order,
 * whether called directly or through BeginReadRaw/EndReadRaw. RecordingStorage logs each call as
 * it arrives, so the last test can prove that the queue keeps the order of appends, replacements,
 * removals and inserts. The using blocks dispose the trend, then the gateway, then the queue.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Ralvatix.Tools;
using Ralvatix.Tools.HistoryDataStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendProcessing;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.MemoryStorage;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // A trend (buffer in front of a storage behind the write queue) as 025/026 use it.
    public class HistoryDataTrendTests
    {
        private static readonly DateTime T0 = new DateTime(2024, 1, 1, 10, 0, 0, DateTimeKind.Utc);

        private static AttributeValue Point(int minute, int value)
        {
            return new AttributeValue(value) { TimeStamp = T0.AddMinutes(minute) };
        }

        private static int[] Values(System.Collections.Generic.IList<AttributeValue> points)
        {
            return points.Select(p => p.AsInt32).ToArray();
        }

        [Fact]
        public void AppendedPointsComeBackFromReads_OutOfOrderOrDuplicatePointsAreRefused()
        {
            var storage = new HistoryDataMemoryStorage<AttributeValue>("pen", 100);
            storage.Open();
            using (var queue = new TrendStorageTasksQueue(new TraceSource("trend-test"), "trend-test"))
            using (var gateway = new TrendStorageQueueGateway<AttributeValue>(storage, queue))
            using (var trend = new HistoryDataTrend<AttributeValue>(gateway, 3))
            {
                // Five points whose values are ten times their minute; with a buffer of three, the
                // reads below must combine stored and buffered points.
                for (int minute = 0; minute < 5; minute++)
                    trend.Append(Point(minute, minute * 10));

                // The first points went through the queue to the storage, the last ones are still buffered: a read
                // joins both.
                Assert.Equal(new[] { 0, 10, 20, 30, 40 }, Values(trend.ReadRaw(T0, T0.AddMinutes(4), 0, false)));
                // A start after the end reads newest first, and count 2 keeps 40 and 30.
                Assert.Equal(new[] { 40, 30 }, Values(trend.ReadRaw(T0.AddMinutes(4), T0, 2, false)));

                IAsyncResult pending = trend.BeginReadRaw(T0.AddMinutes(1), T0.AddMinutes(3), 0, false, null, null);
                // The asynchronous read gets up to ten seconds; EndReadRaw then returns the points
                // from minutes 1 to 3, valued 10, 20, 30.
                Assert.True(pending.AsyncWaitHandle.WaitOne(10000));
                Assert.Equal(new[] { 10, 20, 30 }, Values(trend.EndReadRaw(pending)));

                // Minute 2 is older than the last appended minute 4, so the trend refuses it.
                Assert.Throws<HistoryDataTrendException>(() => trend.Append(Point(2, 99)));
                // Minute 4 equals the last timestamp, so this duplicate is refused too, even with
                // a new value.
                Assert.Throws<HistoryDataTrendException>(() => trend.Append(Point(4, 99)));

            }
        }

        [Fact]
        public void AppendRangeBeyondTheBufferedRoomStoresTheUnflushedPointsToo()
        {
            var storage = new HistoryDataMemoryStorage<AttributeValue>("pen", 100);
            storage.Open();
            using (var queue = new TrendStorageTasksQueue(new TraceSource("trend-test"), "trend-test"))
            using (var gateway = new TrendStorageQueueGateway<AttributeValue>(storage, queue))
            using (var trend = new HistoryDataTrend<AttributeValue>(gateway, 3))
            {
                // One point waits in the buffer, then a range as long as the buffer goes past its room.
                trend.Append(Point(0, 0));
                // 1 buffered point plus 3 makes 4, one more than the buffer holds.
                trend.AppendRange(new[] { Point(1, 10), Point(2, 20), Point(3, 30) });
                // Two points wait, then a range shorter than the buffer goes past its room.
                trend.Append(Point(4, 40));
                trend.Append(Point(5, 50));
                // 2 buffered points plus 2 makes 4 again, although the range alone would fit.
                trend.AppendRange(new[] { Point(6, 60), Point(7, 70) });
                // Flush passes everything still buffered on to the gateway.
                trend.Flush();

                // Reads from the gateway, not the trend, so the storage itself must hold all eight
                // points in order.
                Assert.Equal(new[] { 0, 10, 20, 30, 40, 50, 60, 70 }, Values(gateway.ReadRaw(T0, T0.AddMinutes(7), 0, false)));
            }
        }

        // A storage that supports updates (the memory storage refuses them) and records the order they arrive in.
        private sealed class RecordingStorage : IHistoryDataStorage<AttributeValue>
        {
            /// <summary>
            /// Keyed by timestamp ticks, so points come back sorted by time.
            /// </summary>
            public readonly SortedDictionary<long, AttributeValue> Points = new SortedDictionary<long, AttributeValue>();
            public readonly List<string> Calls = new List<string>();
            /// <summary>
            /// Append and Insert use Add, which throws on a timestamp already present; Replace and
            /// InsertReplace overwrite through the indexer.
            /// </summary>
            public void AppendRange(IList<AttributeValue> points) { Calls.Add("append"); foreach (var p in points) Points.Add(p.TimeStamp.Ticks, p); }
            public void InsertRange(IList<AttributeValue> points) { Calls.Add("insert"); foreach (var p in points) Points.Add(p.TimeStamp.Ticks, p); }
            public void ReplaceRange(IList<AttributeValue> points) { Calls.Add("replace"); foreach (var p in points) Points[p.TimeStamp.Ticks] = p; }
            public void InsertReplaceRange(IList<AttributeValue> points) { Calls.Add("insert-replace"); foreach (var p in points) Points[p.TimeStamp.Ticks] = p; }
            public void RemoveRange(DateTime startTime, DateTime endTime)
            {
                Calls.Add("remove");
                // ToList copies the matching keys first, because the dictionary cannot change
                // while it is enumerated. Both ends of the range are inclusive.
                foreach (long key in Points.Keys.Where(k => k >= startTime.Ticks && k <= endTime.Ticks).ToList())
                    Points.Remove(key);
            }
            // While Gate is closed, a read holds the queue's worker, so the tasks queued meanwhile form one batch.
            public readonly ManualResetEvent Gate = new ManualResetEvent(true);
            public IList<AttributeValue> ReadRaw(DateTime startTime, DateTime endTime, int count, bool includeBounds)
            {
                // Blocks while Gate is reset. count and includeBounds are ignored.
                Gate.WaitOne();
                return Points.Values.Where(p => p.TimeStamp >= startTime && p.TimeStamp <= endTime).ToList();
            }
            public bool IsClosed => false;
            public void Open() { }
            public void Clear() => Points.Clear();
            public string ID => "recording";
            public ITrendStorageContainer Container => null;
            public List<DateTime> GetNextIntervalStartTimeStamp(DateTime startTime, DateTime endTime, int count, bool includeBounds) => new List<DateTime>();
            public void Dispose() { }
        }

        [Fact]
        public void GatewayRunsAppendInsertReplaceAndRemoveInQueueOrder()
        {
            var storage = new RecordingStorage();
            using (var queue = new TrendStorageTasksQueue(new TraceSource("trend-test"), "trend-test"))
            using (var gateway = new TrendStorageQueueGateway<AttributeValue>(storage, queue))
            {
                // With the gate closed, the first read blocks inside the storage.
                storage.Gate.Reset();
                IAsyncResult held = gateway.BeginReadRaw(T0, T0, 0, false, null, null);
                // Gives the worker time to pick up the held read before the writes are queued
                // behind it.
                Thread.Sleep(200);
                gateway.AppendRange(new[] { Point(0, 0), Point(1, 10), Point(2, 20) });
                gateway.ReplaceRange(new[] { Point(1, 11) });
                gateway.RemoveRange(T0.AddMinutes(2), T0.AddMinutes(2));
                gateway.InsertRange(new[] { Point(2, 22) });
                // In queue order: append gives 0, 10, 20; replace sets minute 1 to 11; remove
                // drops minute 2; insert adds 22 at minute 2; insert-replace sets minute 0 to 1
                // and adds 33. Any other order changes the values, or makes InsertRange's Add
                // throw on minute 2.
                gateway.InsertReplaceRange(new[] { Point(0, 1), Point(3, 33) });
                IAsyncResult read = gateway.BeginReadRaw(T0, T0.AddMinutes(3), 0, false, null, null);
                // Opening the gate lets the held read finish and the queued calls run.
                storage.Gate.Set();
                Assert.True(held.AsyncWaitHandle.WaitOne(10000));
                Assert.True(read.AsyncWaitHandle.WaitOne(10000));
                Assert.Equal(new[] { 1, 11, 22, 33 }, Values(gateway.EndReadRaw(read)));
                Assert.Equal(new[] { "append", "replace", "remove", "insert", "insert-replace" }, storage.Calls);
            }
        }
    }
}
