/*
 * Holds a list of historical values and the period it covers, so a caller can fetch only what is
 * missing for a new period. DetermineUpToDateDomains compares a requested period with the cached
 * one and reports either a full reload or the left and right gaps to fetch. Update,
 * AddLeftUpToDate and AddRightUpToDate store the results, and RemoveOutOfDate trims points outside
 * the request. The binary searches expect values in ascending LastChangingTime order, with left
 * additions earlier and right additions later than existing points.
 */
using System;
using cm = System.Collections.ObjectModel;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource
{
    internal class TrendCache: ICloneable
	{
        public int PointCount
        {
            get { return _values.Count; }
        }

		public AttributeValue[] Values
		{
			get { return _values.ToArray(); }
		}

		/// <summary>
		/// The type comes from the first value only.
		/// </summary>
		public AttributeValue.TypeCode AttributeType
		{
			get
			{
				if(_values.Count <= 0)
				{
					return AttributeValue.TypeCode.Undefined;
				}
				else
				{
					return _values[0].ValueType;
				}
			}
		}

		/// <summary>
		/// For example, with a cache of 10:00–11:00: a request for 10:15–10:45 needs nothing;
		/// 12:00–13:00 needs a full update; 9:00–11:30 gives left 9:00–10:00 and right 11:00–11:30;
		/// 10:30–11:30 gives right 11:00–11:30 only.
		/// </summary>
		public void DetermineUpToDateDomains(TimePeriod timePeriod, out bool needFullUpdate, out TimePeriod leftUpToDatePeriod, out TimePeriod rightUpToDatePeriod)
		{
			leftUpToDatePeriod = null;
			rightUpToDatePeriod = null;

			if(_values.Count == 0)
			{
				// An empty cache forces a full update whatever _cachePeriod holds.
				needFullUpdate = true;
			}
			else if(_cachePeriod.LowerTime <= timePeriod.LowerTime && timePeriod.UpperTime <= _cachePeriod.UpperTime)
			{
				needFullUpdate = false;
			}
			else if(timePeriod.UpperTime < _cachePeriod.LowerTime || _cachePeriod.UpperTime < timePeriod.LowerTime)
			{
				needFullUpdate = true;
			}
			else
			{
				needFullUpdate = false;
				if(timePeriod.LowerTime <= _cachePeriod.LowerTime && _cachePeriod.UpperTime <= timePeriod.UpperTime)
				{
					// Each gap starts or ends exactly on a cached bound, so the gaps and the cache
					// share their boundary instants.
					leftUpToDatePeriod = new TimePeriod(timePeriod.LowerTime, _cachePeriod.LowerTime);
					rightUpToDatePeriod = new TimePeriod(_cachePeriod.UpperTime, timePeriod.UpperTime);
				}
				else if (timePeriod.LowerTime < _cachePeriod.LowerTime)
				{
					leftUpToDatePeriod = new TimePeriod(timePeriod.LowerTime, _cachePeriod.LowerTime);
				}
				else
				{
					rightUpToDatePeriod = new TimePeriod(_cachePeriod.UpperTime, timePeriod.UpperTime);
				}
			}
		}

		public void Update(IEnumerable<AttributeValue> values, TimePeriod timePeriod)
		{
			_values.Clear();
			_values.AddRange(values);
			// Cloned because TimePeriod is mutable and the caller's instance could change
			// afterwards.
			_cachePeriod = (TimePeriod)timePeriod.Clone();
		}

		public void AddLeftUpToDate(IEnumerable<AttributeValue> values, DateTime leftTimeBound)
		{
			_values.InsertRange(0, values);
			// Only the bound moves; incoming values are inserted as given, without merging or
			// deduplication.
			_cachePeriod.LowerTime = leftTimeBound;
		}

		public void AddRightUpToDate(IEnumerable<AttributeValue> values, DateTime rightTimeBound)
		{
			_values.AddRange(values);
			_cachePeriod.UpperTime = rightTimeBound;
		}

		public void RemoveOutOfDate(TimePeriod timePeriod)
		{
			if(_values.Count == 0)
			{
				return;
			}

			int leftIndex = 0;

			// Keeps one point before the new lower bound. With an exact match at index i,
			// everything before i−1 is removed; otherwise the last point earlier than the bound
			// becomes the first one kept. For example, with times 1,3,5,7 and bound 4, the search
			// ends with endindex=1, so only time 1 is removed.
			if(_cachePeriod.LowerTime < timePeriod.LowerTime)
			{
				long timet = timePeriod.LowerTime.Ticks;

				int startindex = 0, endindex = _values.Count - 1, currindex;
				bool isFound = false;

				while (startindex <= endindex)
				{
					currindex = startindex + ((endindex - startindex) >> 1);

					AttributeValue val1 = _values[currindex];
					if (val1.LastChangingTime == timet)
					{
						leftIndex = currindex > 0 ? currindex - 1 : currindex;
						isFound = true;
						break;
					}

					AttributeValue val2 = _values[currindex];
					if (val2.LastChangingTime < timet)
					{
						startindex = currindex + 1;
					}
					else
					{
						endindex = currindex - 1;
					}
				}

				if (!isFound && startindex > endindex)
				{
					leftIndex = endindex >= 0 ? endindex : 0;
				}
			}

			// The lower bound is moved only when points were actually removed.
			if(leftIndex > 0)
			{
				_values.RemoveRange(0, leftIndex);
				_cachePeriod.LowerTime = timePeriod.LowerTime;
			}

			int rightIndex = _values.Count - 1;

			// Mirror of the left trim, keeping one point after the new upper bound. For example,
			// with times 1,3,5,7 and bound 4, startindex ends at 2 (time 5), so only time 7 is
			// removed.
			if(timePeriod.UpperTime < _cachePeriod.UpperTime)
			{
				long timet = timePeriod.UpperTime.Ticks;

				int startindex = 0, endindex = _values.Count - 1, currindex;

				bool isFound = false;

				while (startindex <= endindex)
				{
					currindex = startindex + ((endindex - startindex) >> 1);

					AttributeValue value = _values[currindex];
					if (value.LastChangingTime == timet)
					{
						rightIndex = currindex < _values.Count - 1 ? currindex + 1 : currindex;
						isFound = true;
						break;
					}

					if (_values[currindex].LastChangingTime < timet)
					{
						startindex = currindex + 1;
					}
					else
					{
						endindex = currindex - 1;
					}
				}

				if (!isFound && startindex > endindex)
				{
					rightIndex = startindex < _values.Count ? startindex : _values.Count - 1;
				}
			}

			if(rightIndex < _values.Count - 1)
			{
				_values.RemoveRange(rightIndex + 1, _values.Count - 1 - rightIndex);
				_cachePeriod.UpperTime = timePeriod.UpperTime;
			}
		}

		public void Clear()
		{
			// The period is left as it was; with no values, DetermineUpToDateDomains asks for a
			// full update anyway.
			if(_values.Count != 0)
			{
				_values.Clear();
			}
		}

		public AttributeValue this[int index]
		{
			get { return _values[index]; }
		}

		public object Clone()
		{
			TrendCache newCache = (TrendCache)MemberwiseClone();

			// A new list, so the clone and the original can be trimmed or extended independently.
			newCache._values = new List<AttributeValue>(_values);

			newCache._cachePeriod = (TimePeriod)_cachePeriod.Clone();

			return newCache;
		}

		private List<AttributeValue> _values = new List<AttributeValue>();
		/// <summary>
		/// Both bounds are DateTime.MinValue until the first Update.
		/// </summary>
		private TimePeriod _cachePeriod = new TimePeriod();

	}
}
