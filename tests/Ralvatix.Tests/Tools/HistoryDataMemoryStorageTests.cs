/*
 * Appends minutes 0 to 3 to a storage that holds three points, so minute 0 is dropped. It then
 * checks how ReadRaw handles range, count, direction and bounds against the remaining minutes 1, 2
 * and 3; each point's value equals its minute.
 */
using System;
using System.Linq;
using Ralvatix.Tools;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.MemoryStorage;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // The in-memory trend storage: a full storage drops its oldest points; raw reads follow OPC HDA
    // (bounding points on request, count limit, newest first when the start is after the end).
    public class HistoryDataMemoryStorageTests
    {
        private static readonly DateTime T0 = new DateTime(2024, 1, 1, 10, 0, 0, DateTimeKind.Utc);

        private static AttributeValue Point(int minute)
        {
            return new AttributeValue(minute) { TimeStamp = T0.AddMinutes(minute) };
        }

        private static int[] Minutes(System.Collections.Generic.IList<AttributeValue> points)
        {
            return points.Select(p => (int)(p.TimeStamp - T0).TotalMinutes).ToArray();
        }

        [Fact]
        public void FullStorageDropsOldest_RawReadsHonourBoundsCountAndDirection()
        {
            var storage = new HistoryDataMemoryStorage<AttributeValue>("pen", 3);
            storage.Open();
            storage.AppendRange(new[] { Point(0), Point(1), Point(2), Point(3) });

            // Count 0 means no limit, and minute 0 is gone, so the full range yields 1, 2, 3.
            Assert.Equal(new[] { 1, 2, 3 }, Minutes(storage.ReadRaw(T0, T0.AddMinutes(3), 0, false)));
            Assert.Equal(new[] { 3, 2 }, Minutes(storage.ReadRaw(T0.AddMinutes(3), T0, 2, false)));
            // From minute 1.5 to 2.5 only minute 2 lies inside; with bounds, the nearest points
            // outside the range, 1 and 3, are added.
            Assert.Equal(new[] { 2 }, Minutes(storage.ReadRaw(T0.AddSeconds(90), T0.AddSeconds(150), 0, false)));
            Assert.Equal(new[] { 1, 2, 3 }, Minutes(storage.ReadRaw(T0.AddSeconds(90), T0.AddSeconds(150), 0, true)));
            // A range after the last point returns nothing.
            Assert.Empty(storage.ReadRaw(T0.AddMinutes(5), T0.AddMinutes(6), 0, false));
            // Reading backwards with count 1 gives the newest point, whose value is 3.
            Assert.Equal(3, storage.ReadRaw(T0.AddMinutes(3), T0, 1, false)[0].AsInt32);
        }
    }
}
