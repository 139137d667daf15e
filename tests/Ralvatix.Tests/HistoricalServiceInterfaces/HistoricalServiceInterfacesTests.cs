/*
 * Checks the history facade and helpers of the interfaces library without a history service. With
 * no helper installed, reads come back empty, the latest-value lookup fails, appends return and
 * sync updates throw. The Interpolate extension reduces a fixed eight-point series to one or two
 * points per slice, and HistorySyncReaderWrapper passes raw and interpolated reads through a small
 * in-memory reader. The preview's points grid colours its cells by point quality. The series times
 * are offsets from one fixed UTC instant, so slice boundaries and expected values do not depend on
 * the clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.Tools;
using Xunit;

namespace Ralvatix.Tests.HistoricalServiceInterfaces
{
    public class HistoricalServiceInterfacesTests
    {
        /// <summary>
        /// Fixed UTC origin of the test series; a constant start keeps the slice boundaries and
        /// expected values repeatable.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 5, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Builds a point with the given value, stamped Start plus the given seconds; for example,
        /// Point(40, 9) is the value 9 at Start + 40 s.
        /// </summary>
        private static AttributeValue Point(int seconds, double value)
        {
            var point = new AttributeValue(value);
            point.TimeStamp = Start.AddSeconds(seconds);
            return point;
        }

        [Fact]
        public void FacadeWithoutInstalledHelperReadsNothingDropsAppendsAndRefusesUpdates()
        {
            // The host creates the log at start-up; the facade traces its warnings there.
            if (Ralvatix.Tools.Logging.Log.LogFileFolder == null) Ralvatix.Tools.Logging.Log.Create();
            // Installing null leaves the facade with no helper, so each call below must answer by
            // itself: an empty read, a false lookup, an append that returns, and an update request
            // that throws.
            HistoricalServiceHelper.InitializeHelper(null);
            var client = new object();

            Assert.Empty(HistoricalServiceHelper.ReadRaw(client, Guid.NewGuid(), "Tag", "Value", "Default", Start, Start.AddHours(1), true));
            AttributeValue last;
            Assert.False(HistoricalServiceHelper.GetLatestPointValue(client, "Tag", "Value", out last));
            HistoricalServiceHelper.Append(client, Guid.NewGuid(), "Tag", "Value", "Default", new AttributeValue(1.0));
            // ThrowsAny accepts any exception type, so the test fixes only that the call fails,
            // not how it fails.
            Assert.ThrowsAny<Exception>(() => HistoricalServiceHelper.GetHistorySyncUpdate(client, Guid.NewGuid(), "Tag", "Value", "Default"));
        }

        [Fact]
        public void InterpolateKeepsLargestOrExtremesOfEachSliceInTheCallersOrder()
        {
            // Slices of 35 s centred on 0, 35 and 70 s.
            var values = new List<AttributeValue>
            {
                Point(0, 1), Point(10, 5), Point(20, 2), Point(30, 3), Point(40, 9), Point(50, 4), Point(60, 0), Point(70, 6)
            };
            DateTime end = Start.AddSeconds(70);

            // With 2 intervals over 70 s, the slices cover −17.5..17.5, 17.5..52.5 and 52.5..87.5
            // s. They hold {1, 5}, {2, 3, 9, 4} and {0, 6}, whose maxima are 5, 9 and 6.
            var max = values.Interpolate(Start, end, 2, IntervalSplitMode.OnePointMax);
            Assert.Equal(new[] { 5.0, 9.0, 6.0 }, max.Select(v => v.AsDouble));

            var two = values.Interpolate(Start, end, 2, IntervalSplitMode.TwoPoints);
            // TwoPoints keeps each slice's minimum and maximum, here in time order: 1 then 5, 2
            // (at 20 s) then 9 (at 40 s), and 0 then 6.
            Assert.Equal(new[] { 1.0, 5.0, 2.0, 9.0, 0.0, 6.0 }, two.Select(v => v.AsDouble));

            // With both the series and the range reversed, the same slices come back starting from
            // the 70 s end, so the maxima read 6, 9, 5.
            var reversed = Enumerable.Reverse(values).ToList().Interpolate(end, Start, 2, IntervalSplitMode.OnePointMax);
            Assert.Equal(new[] { 6.0, 9.0, 5.0 }, reversed.Select(v => v.AsDouble));

            // Zero intervals returns the caller's own list object, not a copy.
            Assert.Same(values, values.Interpolate(Start, end, 0, IntervalSplitMode.OnePointMax));
            // Eight intervals in TwoPoints mode over eight values also returns the list itself,
            // unreduced.
            Assert.Same(values, values.Interpolate(Start, end, 8, IntervalSplitMode.TwoPoints));

            // A range shorter than its intervals in ticks gives slices of no length: each value is a slice of its own.
            var shortRange = System.Threading.Tasks.Task.Run(() => new[] { IntervalSplitMode.OnePointMax, IntervalSplitMode.TwoPoints }
                .Select(mode => values.Interpolate(Start, Start.AddTicks(1), 2, mode).Count).ToList());
            // The reduction runs on a pool thread with a 10 s limit, so a loop that never ends
            // fails the test instead of hanging the run.
            Assert.True(shortRange.Wait(10000), "the interpolation of a range shorter than its intervals never ends");
            // Both modes keep all eight values when every slice holds a single value.
            Assert.Equal(new[] { 8, 8 }, shortRange.Result);
        }

        [Fact]
        public void SyncReaderWrapperReadsRawAndInterpolatedPointsOfTheWrappedReader()
        {
            // The same eight points as the Interpolate test, so the wrapper's interpolated read
            // can be checked against 5, 9, 6.
            var points = new[] { Point(0, 1), Point(10, 5), Point(20, 2), Point(30, 3), Point(40, 9), Point(50, 4), Point(60, 0), Point(70, 6) };
            var wrapper = new Ralvatix.ObjectModel.HistoricalServiceInterfaces.HistoryReaders.HistorySyncReaderWrapper(new ArrayReader(points));

            AttributeValue[] raw;
            // Raw read over the full 0–70 s range; ArrayReader's range is inclusive at both ends,
            // so all eight points come back.
            wrapper.ReadRaw(Start, Start.AddSeconds(70), true, out raw);
            Assert.Equal(points.Select(v => v.AsDouble), raw.Select(v => v.AsDouble));
            // After the range come 0 and true, then 2 intervals and OnePointMax. These give the
            // same maxima as calling Interpolate directly.
            Assert.Equal(new[] { 5.0, 9.0, 6.0 },
                wrapper.ReadInterpolated(Start, Start.AddSeconds(70), 0, true, 2, IntervalSplitMode.OnePointMax).Select(v => v.AsDouble));

            wrapper.Dispose();
            // ArrayReader.IsDisposed is always false, so this true comes from the wrapper's own
            // state, not from the inner reader.
            Assert.True(wrapper.IsDisposed);
        }

        /// <summary>The preview's points grid colours a point of bad quality at an ordinary time red; a good point keeps
        /// the grid's colour.</summary>
        [Fact]
        public void PointsGridColoursABadQualityPointAtAnOrdinaryTimeRed()
        {
            // Instance | NonPublic reaches the control's private fields and handlers, which the
            // test drives directly.
            const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            var colours = new List<System.Drawing.Color>();
            UiThread.Run(delegate
            {
                using (var control = new Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design.GetDataControlEx())
                {
                    // Both points are a minute old, so they differ only in quality: row 0 has 0x00
                    // and row 1 has 0xC0.
                    control.UpdateData(new List<AttributeValue>
                    {
                        new AttributeValue(1.0) { TimeStamp = DateTime.UtcNow.AddMinutes(-1), Quality = 0x00 },
                        new AttributeValue(2.0) { TimeStamp = DateTime.UtcNow.AddMinutes(-1), Quality = 0xC0 }
                    });
                    // The grid is private; its cells get their values on demand through
                    // GridCellValueNeeded, which is called directly below.
                    var grid = (System.Windows.Forms.DataGridView)control.GetType().GetField("m_pointsGrid1", Private).GetValue(control);
                    for (int row = 0; row < 2; row++)
                    {
                        // Asks for column 1 of the row, as the grid's CellValueNeeded event would.
                        // The colour is set on the cell's style during that call and is read right
                        // after.
                        control.GetType().GetMethod("GridCellValueNeeded", Private).Invoke(control, new object[] { grid, new System.Windows.Forms.DataGridViewCellValueEventArgs(1, row) });
                        colours.Add(grid.Rows[row].Cells[1].Style.BackColor);
                    }
                }
            });

            // Row 0 is expected to be LightCoral, and row 1 to keep Color.Empty, the style's unset
            // colour.
            Assert.Equal(new[] { System.Drawing.Color.LightCoral, System.Drawing.Color.Empty }, colours);
        }

        /// <summary>Test reader: the points of an array that fall in the range.</summary>
        private sealed class ArrayReader : IHistorySyncReader
        {
            private readonly AttributeValue[] m_points;

            public ArrayReader(AttributeValue[] points)
            {
                m_points = points;
            }

            /// <summary>
            /// Always false; Dispose does nothing, since the reader holds nothing to release.
            /// </summary>
            public bool IsDisposed { get { return false; } }

            public void ReadRaw(DateTime startTime, DateTime endTime, bool isReturnBounds, out AttributeValue[] attributes)
            {
                // The three-argument read is the four-argument one with a count of 0.
                ReadRaw(startTime, endTime, 0, isReturnBounds, out attributes);
            }

            public void ReadRaw(DateTime startTime, DateTime endTime, int count, bool isReturnBounds, out AttributeValue[] attributes)
            {
                // Filters the array by an inclusive time range and keeps the array's order; count
                // and isReturnBounds are ignored.
                attributes = m_points.Where(p => p.TimeStamp >= startTime && p.TimeStamp <= endTime).ToArray();
            }

            public void Dispose()
            {
            }
        }
    }
}
