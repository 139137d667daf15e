/*
 * Reduces a series of history values to a few points per time interval, so a trend over a long
 * range can be drawn from a short list. Synchronous reads fetch raw values and pass them straight
 * to Interpolate. Asynchronous reads go through a private IAsyncResult: it starts a raw read,
 * interpolates in the storage callback, stores either the list or the caught exception, and then
 * signals waiters and the caller's callback. Interpolate handles direction, so a range given with
 * start after end is processed forward and the result is returned reversed. Each split mode walks
 * the values once and closes an interval whenever a value's timestamp passes the current boundary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
    public static class InterpolatedHistoryDataHelper
    {
        /// <summary>
        /// Reads raw values in one blocking call and reduces them with Interpolate; startTime and
        /// endTime are passed on unchanged, so a backward range takes Interpolate's reversed path.
        /// </summary>
        public static IList<AttributeValue> ReadInterpolated(
            this IHistorySyncReader syncReader,
            DateTime startTime,
            DateTime endTime,
            int count,
            bool isReturnBounds,
            int intervalsCount,
            IntervalSplitMode splitMode)
        {
            Constraints.ParameterNotNull(syncReader, "syncReader");

            AttributeValue[] values;
            syncReader.ReadRaw(startTime, endTime, isReturnBounds, out values);

            return Interpolate(values, startTime, endTime, intervalsCount, splitMode);
        }

        /// <summary>
        /// Starts the raw read at once and returns the tracking object; only that same object is
        /// accepted later by EndReadInterpolated.
        /// </summary>
        public static IAsyncResult BeginReadInterpolated(
            this IHistoryAsyncReader1 asyncReader,
            DateTime startTime,
            DateTime endTime,
            int count,
            bool includeBounds,
            int intervalsCount,
            IntervalSplitMode splitMode,
            AsyncCallback callback,
            object state)
        {
            Constraints.ParameterNotNull(asyncReader, "asyncReader");

            // Callback and state are set before InterpolateInvoke starts the read, because the
            // storage callback reads UserCallback and may fire before this method returns.
            var result = new InterpolatedAsyncResulte(asyncReader) { UserCallback = callback, AsyncState = state };
            result.InterpolateInvoke(startTime, endTime, count, includeBounds, intervalsCount, splitMode);

            return result;
        }

        /// <summary>
        /// Blocks until the background work finishes, then rethrows any exception captured during
        /// the raw read or interpolation, so errors surface here rather than in the callback.
        /// </summary>
        public static IList<AttributeValue> EndReadInterpolated(
            this IHistoryAsyncReader1 asyncReader, IAsyncResult result)
        {
            Constraints.ParameterNotNull(asyncReader, "asyncReader");
            Constraints.ParameterNotNull(result, "result");

            var resulte = result as InterpolatedAsyncResulte;
            if (resulte == null)
            {
                throw new ArgumentException(Resources.Strings.WrongAsyncResultArg);
            }

            if (!resulte.IsCompleted)
            {
                // Reading AsyncWaitHandle creates the event on demand, already signalled if
                // completion came first, so this wait cannot miss the signal.
                resulte.AsyncWaitHandle.WaitOne();
            }

            if (resulte.Error != null)
            {
                throw resulte.Error;
            }

            return resulte.InterpolatedValues;
        }

        /// <summary>
        /// Reduces values to one (OnePointMax) or two (TwoPoints) points per interval between
        /// startTime and endTime; the values are walked as if their times run in the direction of
        /// the range.
        /// </summary>
        public static IList<AttributeValue> Interpolate(
            this IList<AttributeValue> values,
            DateTime startTime,
            DateTime endTime,
            int intervalsCount,
            IntervalSplitMode splitMode)
        {
            Constraints.ParameterNotNull(values, "values");
            Constraints.CheckBounds(intervalsCount, 0, Int32.MaxValue, "intervalsCount");

            // The input list itself is returned here, not a copy. Because intervalsCount is at
            // least 0, an empty list always ends here, which keeps the First() calls in the split
            // modes from meeting an empty sequence.
            if (intervalsCount == 0 || values.Count <= intervalsCount)
            {
                return values;
            }

            if (startTime < endTime)
            {
                return InterpolateInternal(values, startTime, endTime, intervalsCount, splitMode);
            }
            else
            {
                // For a range with endTime not after startTime, the values are reversed so times
                // ascend, the bounds are swapped, and the result is reversed back into a new list.
                return InterpolateInternal(values.Reverse(), endTime, startTime, intervalsCount, splitMode).Reverse().ToList();
            }
        }

        /// <summary>
        /// Функция интерполяции значений, последовательно разбивает промежуток между
        /// startTime и endTime на заданное кол-во интервалов intervalsCount и добавляет в
        /// итоговый список максимальные(по текущему значению) значения из каждого интервала
        /// </summary>
        private static IList<AttributeValue> InterpolateInternal(this IEnumerable<AttributeValue> values,
            DateTime start, DateTime end, int intervalsCount, IntervalSplitMode splitMode)
        {
            // Any split mode other than the two handled here throws ArgumentOutOfRangeException.
            switch (splitMode)
            {
                case IntervalSplitMode.OnePointMax:
                    return InterpolateOnePointMax(values, start, end, intervalsCount);

                case IntervalSplitMode.TwoPoints:
                    return InterpolateTwoPoints(values, start, end, intervalsCount);

                default:
                    throw new ArgumentOutOfRangeException("splitMode");
            }
        }

        /// <summary>
        /// Keeps the minimum and maximum by AsDouble for each interval, so a spike and a dip in the
        /// same interval both survive.
        /// </summary>
        private static IList<AttributeValue> InterpolateTwoPoints(this IEnumerable<AttributeValue> values,
            DateTime start, DateTime end, int intervalsCount)
        {
            var intervalLength = (end - start).Ticks / intervalsCount; // длина подинтервала в тиках

            var interpolatedValues = new List<AttributeValue>();
            // The first boundary lies half an interval after start: start at tick 0, end at tick
            // 1000 and intervalsCount 4 give intervalLength 250 and boundaries at 125, 375, 625,
            // 875, 1125.
            var currentIntervalEndTime = start.AddTicks(intervalLength / 2);

            var curMaxValue = values.First();
            var curMinValue = values.First();

            foreach (var val in values)
            {
                // LastChangingTime is compared as a tick count; a value exactly on the boundary
                // stays in the current interval.
                if (val.LastChangingTime > currentIntervalEndTime.Ticks)
                {
                    AddToInterpolatedValues(interpolatedValues, curMinValue, curMaxValue);

                    // The boundary advances in whole intervals until it lies past this value, so a
                    // gap in the data skips empty intervals without emitting anything. When the
                    // range is shorter than intervalsCount ticks, intervalLength is 0 and the
                    // boundary jumps to one tick after the value.
                    while (currentIntervalEndTime <= val.LastChangingDateTime)
                    {
                        currentIntervalEndTime = intervalLength > 0
                            ? currentIntervalEndTime.AddTicks(intervalLength)
                            : val.LastChangingDateTime.AddTicks(1);
                    }

                    curMaxValue = val;
                    curMinValue = val;
                }

                // Strict comparisons mean that among equal AsDouble values the earliest one in the
                // interval is kept.
                if (val.AsDouble > curMaxValue.AsDouble)
                {
                    curMaxValue = val;
                }

                if (val.AsDouble < curMinValue.AsDouble)
                {
                    curMinValue = val;
                }
            }

            // The last interval is never closed inside the loop, so its extremes are emitted here.
            AddToInterpolatedValues(interpolatedValues, curMinValue, curMaxValue);

            return interpolatedValues;
        }

        /// <summary>
        /// Adds one point when min and max share a LastChangingTime, for example when the interval
        /// held a single value; otherwise it adds both in time order, so a minimum at tick 30 and a
        /// maximum at tick 10 go in as maximum, then minimum.
        /// </summary>
        private static void AddToInterpolatedValues(List<AttributeValue> interpolatedValues,
            AttributeValue intervalMinVal, AttributeValue intervalMaxVal)
        {
            if (intervalMinVal.LastChangingTime == intervalMaxVal.LastChangingTime)
            {
                interpolatedValues.Add(intervalMinVal);
            }
            else
            {
                interpolatedValues.AddRange(intervalMinVal.LastChangingTime < intervalMaxVal.LastChangingTime ? new[] {intervalMinVal, intervalMaxVal} : new [] {intervalMaxVal, intervalMinVal});
            }
        }
        
        /// <summary>
        /// Uses the same interval walk as InterpolateTwoPoints but keeps only the largest AsDouble
        /// value of each interval.
        /// </summary>
        private static IList<AttributeValue> InterpolateOnePointMax(this IEnumerable<AttributeValue> values,
            DateTime start, DateTime end, int intervalsCount)
        {
            var intervalLength = (end - start).Ticks / intervalsCount; // длина подинтервала в тиках

            var interpolatedValues = new List<AttributeValue>();
            var currentIntervalEndTime = start.AddTicks(intervalLength / 2);

            var curMaxValue = values.First();

            foreach (var val in values)
            {
                if (val.LastChangingTime > currentIntervalEndTime.Ticks)
                {
                    interpolatedValues.Add(curMaxValue);

                    while (currentIntervalEndTime <= val.LastChangingDateTime)
                    {
                        currentIntervalEndTime = intervalLength > 0
                            ? currentIntervalEndTime.AddTicks(intervalLength)
                            : val.LastChangingDateTime.AddTicks(1);
                    }

                    curMaxValue = val;
                }
                if (val.AsDouble > curMaxValue.AsDouble)
                {
                    curMaxValue = val;
                }
            }

            interpolatedValues.Add(curMaxValue);

            return interpolatedValues;
        }

        /// <summary>
        /// Tracks one asynchronous interpolated read. It holds the query settings until the storage
        /// callback needs them, then keeps the result or the error for EndReadInterpolated.
        /// </summary>
        private sealed class InterpolatedAsyncResulte : IAsyncResult
        {
            /// <summary>
            /// Guards creation of m_resetEvent together with IsCompleted, so a waiter and the
            /// completing callback cannot miss each other.
            /// </summary>
            private readonly object m_syncObject;
            private ManualResetEvent m_resetEvent;

            private readonly IHistoryAsyncReader1 asyncReader;

            private int intervalsCount;
            private DateTime start;
            private DateTime end;
            private IntervalSplitMode splitMode;

            public InterpolatedAsyncResulte(IHistoryAsyncReader1 asyncReader)
            {
                m_syncObject = new object();
                IsCompleted = false;

                this.asyncReader = asyncReader;
            }

            public bool IsCompleted { get; private set; }

            public WaitHandle AsyncWaitHandle
            {
                get
                {
                    // The outer check skips the lock once the event exists, and the inner check
                    // ensures only one event is made. Setting the event when IsCompleted is
                    // already true keeps a late waiter from blocking forever.
                    if (m_resetEvent == null) // на случай, когда обработка выполняется синхронно
                    {
                        lock (m_syncObject)
                        {
                            if (m_resetEvent == null)
                            {
                                m_resetEvent = new ManualResetEvent(false);
                                if (IsCompleted)
                                {
                                    m_resetEvent.Set();
                                }
                            }
                        }
                    }
                    return m_resetEvent;
                }
            }
            public object AsyncState { get; set; }

            public bool CompletedSynchronously
            {
                get { return false; }
            }

            public IList<AttributeValue> InterpolatedValues { get; private set; }

            public Exception Error { get; private set; }

            public AsyncCallback UserCallback
            {
                private get;
                set;
            }

            /// <summary>
            /// The settings are stored before BeginReadRaw because EndReadFromStorage reads them
            /// when the raw read completes; count and includeBounds go only to the raw read.
            /// </summary>
            public void InterpolateInvoke(DateTime startTime, DateTime endTime, int count, bool includeBounds,
                int interpolatedIntervalsCount, IntervalSplitMode intervalSplitMode)
            {
                start = startTime;
                end = endTime;
                intervalsCount = interpolatedIntervalsCount;
                splitMode = intervalSplitMode;

                asyncReader.BeginReadRaw(startTime, endTime, count, includeBounds, EndReadFromStorage, null);
            }

            /// <summary>
            /// Any exception from EndReadRaw or Interpolate is captured in Error instead of
            /// propagating into the storage's callback.
            /// </summary>
            private void EndReadFromStorage(IAsyncResult ar)
            {
                try
                {
                    var values = asyncReader.EndReadRaw(ar);

                    InterpolatedValues = Interpolate(values, start, end, intervalsCount, splitMode);
                }
                catch (Exception ex)
                {
                    Error = ex;
                }

                // Completion is published under the same lock as event creation and after the
                // result or error is stored, so a thread released by the event finds them set.
                lock (m_syncObject)
                {
                    IsCompleted = true;
                    if (m_resetEvent != null)
                    {
                        m_resetEvent.Set();
                    }
                }
                // Started through the delegate's BeginInvoke, so the user callback runs
                // asynchronously rather than inside this storage callback.
                if (UserCallback != null)
                {
                    UserCallback.BeginInvoke(this, null, null);
                }
            }
        }
    }
}
