/*
 * Keeps a time-ordered list of intervals that have been loaded, each holding its own TimedValue
 * items, so a caller can tell which parts of a requested time range still have to be fetched.
 * TimeIntervalCache exposes the loaded items as one flat index across all intervals. It asks
 * GetQueryInterval for an uncovered part of a range and hands loaded data back through
 * AddInterval. The extension methods in TimeIntervalHelper find uncovered gaps and splice a new
 * interval into the list. GetEmpty and Merge both rely on the list staying sorted by time, and
 * AddInterval keeps it sorted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.HistoryDataStorage;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Window
{
	internal sealed class TimeIntervalCache
	{
		public bool IsEmpty { get { return filledIntervals.Count < 1; } }

		private readonly List<TimeInterval<TimedValue>> filledIntervals = new List<TimeInterval<TimedValue>>();

		/// <summary>
		/// Walks the intervals in order and subtracts each one's item count until the remainder
		/// falls inside one of them; for counts 5 and 4, index 7 skips the first (7 &lt; 5 fails,
		/// sum becomes 5) and returns the second interval's item 2.
		/// </summary>
		public TimedValue this[int index]
		{
			get
			{
				int count = GetCount();
				Constraints.CheckBounds(index, 0, count - 1, "index");
				int sum = 0;
				foreach (var interval in filledIntervals)
				{
					if ((index - sum) < interval.Items.Count)
						return interval.Items[index - sum];
					sum += interval.Items.Count;
				}
				throw new ArgumentOutOfRangeException("index");
			}
		}

		/// <summary>
		/// First() and Last() make this and GetEnd throw when IsEmpty is true, so callers must
		/// check IsEmpty first.
		/// </summary>
		public DateTime GetStart()
		{
			return filledIntervals.First().Start;
		}

		public DateTime GetEnd()
		{
			return filledIntervals.Last().End;
		}

		public int GetCount()
		{
			return filledIntervals.Sum(item => item.Items.Count);
		}

		/// <summary>
		/// Returns only the latest uncovered gap, or null when the range is fully loaded; with
		/// [0,10] and [20,30] loaded, asking for [5,35] yields gaps [10,20] and [30,35], and
		/// [30,35] is returned.
		/// </summary>
		public TimeInterval<TimedValue>? GetQueryInterval(DateTime start, DateTime end)
		{
			IList<TimeInterval<TimedValue>> queryInterval = TimeIntervalHelper.GetEmpty<TimedValue>(filledIntervals, new TimeInterval<TimedValue>(start, end));
			if (queryInterval.Count < 1)
				return null;
			return queryInterval.Last();
		}

		/// <summary>
		/// Merge needs at least one interval to compare against, so the first interval is added
		/// directly.
		/// </summary>
		public void AddInterval(DateTime startTime, DateTime endTime, IList<TimedValue> intervalValues)
		{
			if (filledIntervals.Count > 0)
				TimeIntervalHelper.Merge(filledIntervals, new TimeInterval<TimedValue>(startTime, endTime, intervalValues));
			else
				filledIntervals.Add(new TimeInterval<TimedValue>(startTime, endTime, intervalValues));
		}

		public void Clear()
		{
			filledIntervals.Clear();
		}
	}

	internal static class TimeIntervalHelper
	{
		/// <summary>
		/// Lists the sub-ranges of the requested interval that no filled interval covers, in time
		/// order; the whole request comes back when nothing is loaded or the request lies
		/// completely before or after the loaded span.
		/// </summary>
		public static IList<TimeInterval<T>> GetEmpty<T>(this IList<TimeInterval<T>> filledIntervals, TimeInterval<T> asckableInterval) where T : struct, ITimed
		{
			List<TimeInterval<T>> empty = new List<TimeInterval<T>>();

			if (filledIntervals.Count < 1 || asckableInterval.Start > filledIntervals.Last().End || asckableInterval.End < filledIntervals.First().Start)
			{
				empty.Add(asckableInterval);
				return empty;
			}

			int startIndex = filledIntervals.GetStart(asckableInterval.Start);
			int endIndex = filledIntervals.GetEnd(asckableInterval.End);

			// This happens when the request sits wholly inside a gap, e.g. [12,18] against [0,10]
			// and [20,30]: startIndex is 1 and endIndex is 0.
			if (startIndex > endIndex)
				return new List<TimeInterval<T>>() { asckableInterval };

			var firstInterval = filledIntervals[startIndex];

			if (firstInterval.Start > asckableInterval.Start)
				empty.Add(new TimeInterval<T>(asckableInterval.Start, firstInterval.Start));

			for (int i = startIndex; i < endIndex; i++)
				empty.Add(new TimeInterval<T>(filledIntervals[i].End, filledIntervals[i + 1].Start));

			var lastInterval = filledIntervals[endIndex];

			if (lastInterval.End < asckableInterval.End)
				empty.Add(new TimeInterval<T>(lastInterval.End, asckableInterval.End));

			return empty;
		}

		/// <summary>
		/// Index of the first interval that ends at or after the given time; that is the first
		/// interval the time can touch.
		/// </summary>
		private static int GetStart<T>(this IList<TimeInterval<T>> filledIntervals, DateTime start) where T : struct, ITimed
		{
			for (int i = 0; i < filledIntervals.Count; i++)
				if (filledIntervals[i].Start >= start || filledIntervals[i].End >= start)
					return i;

			return filledIntervals.Count - 1;
		}

		/// <summary>
		/// Index of the last interval that starts at or before the given time, scanning from the
		/// end.
		/// </summary>
		private static int GetEnd<T>(this IList<TimeInterval<T>> filledIntervals, DateTime end) where T : struct, ITimed
		{
			for (int i = filledIntervals.Count - 1; i >= 0; i--)
				if (filledIntervals[i].End <= end || filledIntervals[i].Start <= end)
					return i;

			return 0;
		}

		/// <summary>
		/// Expects a non-empty, sorted list. The new interval is appended, prepended or inserted
		/// into a gap when it overlaps nothing. Otherwise every interval it touches is replaced by
		/// one interval spanning all of them.
		/// </summary>
		public static IList<TimeInterval<T>> Merge<T>(this List<TimeInterval<T>> baseIntervals, TimeInterval<T> newInterval) where T : struct, ITimed
		{
			if (newInterval.Start > baseIntervals.Last().End)
			{
				baseIntervals.Add(newInterval);
				return baseIntervals;
			}

			if (newInterval.End < baseIntervals.First().Start)
			{
				baseIntervals.Insert(0, newInterval);
				return baseIntervals;
			}

			int startIndex = baseIntervals.GetStart(newInterval.Start);
			int endIndex = baseIntervals.GetEnd(newInterval.End);

			// The new interval fits wholly into the gap before startIndex, so inserting there
			// keeps the list sorted.
			if (startIndex > endIndex)
			{
				baseIntervals.Insert(startIndex, newInterval);
				return baseIntervals;
			}

			List<T> mergedItems = new List<T>();

			DateTime startMergedTime;

			// The new items replace all stored items inside its span; only the first touched
			// interval's items up to newInterval.Start are kept ahead of them.
			if (baseIntervals[startIndex].Start < newInterval.Start)
			{
				startMergedTime = baseIntervals[startIndex].Start;
				mergedItems.AddRange(baseIntervals[startIndex].Items.Where(item => item.TimeStamp <= newInterval.Start));
			}
			else
			{
				startMergedTime = newInterval.Start;
				mergedItems.AddRange(newInterval.Items);
			}

			if (baseIntervals[startIndex].Start < newInterval.Start)
				mergedItems.AddRange(newInterval.Items);

			DateTime endMergedTime;

			// For [0,10] and [20,30] merged with [5,25], the result is [0,30]: items of the first
			// interval up to 5, then the new items, then items of the second interval after 25.
			if (baseIntervals[endIndex].End > newInterval.End)
			{
				endMergedTime = baseIntervals[endIndex].End;
				mergedItems.AddRange(baseIntervals[endIndex].Items.Where(item => item.TimeStamp > newInterval.End));
			}
			else
			{
				endMergedTime = newInterval.End;
			}

			TimeInterval<T> merged = new TimeInterval<T>(startMergedTime, endMergedTime, mergedItems);

			// Items of intervals lying wholly between startIndex and endIndex are not copied,
			// because the new items already cover that time.
			baseIntervals.RemoveRange(startIndex, endIndex - startIndex + 1);
			baseIntervals.Insert(startIndex, merged);
			return baseIntervals;
		}

		/// <summary>
		/// True only when the timestamps strictly increase; equal neighbours fail, and empty or
		/// one-item lists pass.
		/// </summary>
		public static bool CheckTimeOrder<T>(this IList<T> values) where T : ITimed
		{
			if (values.Count < 1)
				return true;

			DateTime time = values[0].TimeStamp;
			for (int i = 1; i < values.Count(); i++)
			{
				if (values[i].TimeStamp <= time)
					return false;
				time = values[i].TimeStamp;
			}

			return true;
		}
	}
}
