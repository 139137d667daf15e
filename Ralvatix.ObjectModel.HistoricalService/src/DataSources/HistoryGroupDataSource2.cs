/*
 * Builds a report table of historical tag values in which each row is one reporting interval and
 * each history item fills three columns: value, quality name and quality. QueryData resolves the
 * historical manager, the end time, the interval count and an optional granulation from the query
 * parameters. It then reads raw samples for each history item through QueryHistoryInternal,
 * retrying failed reads. FillTable splits the time span into intervals and asks GetValue for the
 * single value of each item in each interval, aggregating when several samples fall inside it.
 * Gaps get a carried-forward or typed empty value, and when every item uses
 * PointInIntervalIfNone.None, rows empty for all items are removed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCHDAClient;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.DateTimeTools;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{
	/// <summary>
	/// Its descriptor must be a HistoryGroupDataSource2Descriptor, since the Descriptor property
	/// casts to that type without a check.
	/// </summary>
	[Serializable]
	internal class HistoryGroupDataSource2 : DataSource
	{
		#region Constructor

		/// <summary>
		/// Upper bound for the interval-count parameter; QueryData accepts values from 0 to this
		/// number inclusive.
		/// </summary>
		private const Int32 MaxIntervalParameter = 10000;
		/// <summary>
		/// Number of reads tried per history item before that item is left with no samples.
		/// </summary>
		private const Int32 MaxOperationAttempts = 3;
		/// <summary>
		/// Pause in milliseconds after each failed read, including the last one, so one failing
		/// item can add about 15 seconds.
		/// </summary>
		private const Int32 AttemptTimeout = 5000;

		public HistoryGroupDataSource2(DataSourceDescriptor dataSourceDescriptor, IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
			: base(dataSourceDescriptor, dataRuntimeProvider)
		{
		}

		#endregion

		#region Methods

		private HistoryGroupDataSource2Descriptor Descriptor
		{
			get
			{
				return (HistoryGroupDataSource2Descriptor)DataSourceDescriptor;
			}
		}

		/// <summary>
		/// Returns null when no historical manager is available or the granulation parameter is not
		/// positive; otherwise it returns a table, which may have no rows.
		/// </summary>
		protected override DataTable QueryData(ParameterValuesCollection parameters)
		{
			// Clone copies only the column structure, so rows start empty and FillTable adds them.
			var table = Descriptor.QuerySchema().Clone();
			var manager =
				(IHistoricalManager)
					((ProjectItemBoundObject)this.Descriptor.GetOnwnerNode()).GetService(typeof(IHistoricalManager));
			if (manager == null)
			{
				HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, Resources.Strings.HistoricalManagerNotSupported);
				return null;
			}
			// Without a usable end-time parameter, the report ends at the current UTC time.
			var reportingEndTime = DateTime.UtcNow;
			if (!String.IsNullOrEmpty(Descriptor.EndTimeParameter))
			{
				ParameterValue endTimePrm = parameters[Descriptor.EndTimeParameter];
				if (endTimePrm.Value != null)
				{
					if (endTimePrm.Value is DateTime)
					{
						var endTimeValue = (DateTime)endTimePrm.Value;
						// A DateTime of unspecified kind is taken to be UTC already, not local
						// time.
						if (endTimeValue.Kind == DateTimeKind.Unspecified)
						{
							endTimeValue = DateTime.SpecifyKind(endTimeValue, DateTimeKind.Utc);
						}
						if (endTimeValue.Kind == DateTimeKind.Local)
						{
							endTimeValue = endTimeValue.ToUniversalTime();
						}
						reportingEndTime = endTimeValue;
					}
				}
			}
			Int32 interval = Descriptor.Interval.Interval;
			DateTimeInterval dateTimeInterval = Descriptor.Interval;
			if (!string.IsNullOrEmpty(this.Descriptor.IntervalParameter))
			{
				ParameterValue intervalPrm = parameters[this.Descriptor.IntervalParameter];
				if (intervalPrm.Value != null)
				{
					// The parameter value must be a boxed Int32, or this cast throws.
					var reqInterval = (Int32)intervalPrm.Value;
					// An out-of-range request, such as 20000, is only logged, and the descriptor's
					// own interval count is kept.
					if (reqInterval < 0 || reqInterval > MaxIntervalParameter)
					{
						if (HistoricalServiceLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
						{
							HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, StringUtilities.Format(Strings.InvalidReportIntervalParameter, reqInterval, 0, MaxIntervalParameter));
						}
					}
					else
					{
						interval = reqInterval;
					}
				}
			}
			if (!string.IsNullOrEmpty(this.Descriptor.GranulationParameter))
			{
				ParameterValue granulationPrm = parameters[this.Descriptor.GranulationParameter];
				if (granulationPrm.Value != null)
				{
					if ((Int32)granulationPrm.Value > 0)
					{
						// The granulation applies to this query only; the descriptor keeps its
						// own interval.
						var ib = new DateTimeIntervalBuilder(Descriptor.Interval) { Granulation = (Int32)granulationPrm.Value };
						dateTimeInterval = ib.ToDateTimeInterval();
					}
					else
					{
						// A granulation of zero or less aborts the whole query rather than falling
						// back to the descriptor's granulation.
						HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0,
			String.Format(Resources.Strings.GranulationParameterInvalidValue, granulationPrm.Value));
						return null;
					}
				}
			}
			DateTime startTime;
			DateTime endTime;
			// Computes the read window from the end time, the interval count and the possibly
			// granulated interval, using the machine's current time zone.
			dateTimeInterval.GetIntervalBounds(reportingEndTime, interval, out startTime, out endTime, TimeZone.CurrentTimeZone);

            var node = this.Descriptor.GetOnwnerNode();
            // Each item is first given an empty array, so an item whose reads all fail still has
            // an entry and later shows as empty intervals instead of causing a missing-key error.
            var values = new Dictionary<HistoryItemSettings, AttributeValue[]>(this.Descriptor.HistoryGroup.Count);
            foreach (HistoryItemSettings setting in this.Descriptor.HistoryGroup)
            {
                values[setting] = new AttributeValue[0];
                for (int i = 0; i < MaxOperationAttempts; i++)
                {
                    try
                    {
                        var res = new AttributeValue[0];
                        res = QueryHistoryInternal(manager, setting, node, startTime, endTime);
                        values[setting] = res;
                        break;
                    }
                    catch (HistoryOperationException)
                    {
                        // Only HistoryOperationException is retried; QueryHistoryInternal wraps
                        // every read error in that type.
                        Thread.Sleep(AttemptTimeout);
                    }
                }
            }
			this.FillTable(table, reportingEndTime, dateTimeInterval, interval, values);
			return table;
		}

		/// <summary>
		/// Returns an empty array when the manager yields no reader; any error is logged and
		/// rethrown as HistoryOperationException so QueryData can retry.
		/// </summary>
		private static AttributeValue[] QueryHistoryInternal(IHistoricalManager manager, HistoryItemSettings setting,
			ObjectTreeNode context, DateTime startTime, DateTime endTime)
		{
			var res = new AttributeValue[0];
			try
			{
				// The reader is disposed after the single raw read.
				using (IHistorySyncReader reader = (IHistorySyncReader)manager.QueryHistorySyncReader(setting.Locator.BaseLocator,
					context, setting.Locator.TagDescriptorName, setting.Locator.AttributeDescriptorName,
					setting.HistoryGroup))
				{
					if (reader != null)
					{
						reader.ReadRaw(startTime, endTime, true, out res);
					}
				}
				return res;
			}
			catch (Exception e)
			{
				var exn = new HistoryOperationException("QueryHistoryInternal", e);
				HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, exn);
				throw exn;
			}
		}

		/// <summary>
		/// reportingTimes holds interval boundaries, so n boundaries give n-1 rows, each stamped
		/// with the end of its interval. The values dictionary must contain every HistoryGroup
		/// item.
		/// </summary>
		public void FillTable(DataTable table, DateTime initialTime, DateTimeInterval dateTimeInterval, Int32 overridedInterval, IDictionary<HistoryItemSettings, AttributeValue[]> values)
		{
			DateTime[] reportingTimes = dateTimeInterval.GetSplittedInterval(initialTime, false, TimeZone.CurrentTimeZone, overridedInterval);
			if (reportingTimes.Length == 0)
				return;
			for (Int32 j = 1; j < reportingTimes.Length; j++)
			{
				// Only the time cell is set here; GetValue or the gap handling fills each item's
				// three columns below.
				var cells = new object[this.Descriptor.HistoryGroup.Count + 1];
				cells[0] = reportingTimes[j];
				table.Rows.Add(cells);
			}
			var emptyIntervals = new Int32[reportingTimes.Length];
			for (Int32 i = 0; i < this.Descriptor.HistoryGroup.Count; i++)
			{
				var value = values[this.Descriptor.HistoryGroup[i]];
				for (Int32 j = 1; j < reportingTimes.Length; j++)
				{
					// Item i owns columns 1+3i to 3+3i; for example, item 2 writes its value,
					// quality name and quality to columns 7, 8 and 9.
					Int32 column = 1 + i * 3;
					DateTime start = reportingTimes[j - 1];
					DateTime end = reportingTimes[j];
					AttributeValue attVal;
					AttributeDescriptorLocator attDescrLocator = this.Descriptor.HistoryGroup[i].Locator;
					if (!GetValue(start, end, this.Descriptor.HistoryGroup[i], value, out attVal))
					{
						switch (this.Descriptor.HistoryGroup[i].PointInIntervalIfNone)
						{
							case PointInIntervalIfNone.Previuos:
								// Row j-1 holds interval j, so j-2 is the previous row; for the
								// first interval (j=1) there is nothing to carry forward and an
								// empty value is written.
								Int32 previousIndex = (j - 2);
								if (previousIndex == -1)
								{
									GetEmptyValueToTable(table, column, j, attDescrLocator);
								}
								else if (previousIndex >= 0 && (table.Rows.Count != 0 && table.Rows.Count >= previousIndex))
								{
									var ucol = column;
									DataRow previousElem = table.Rows[(j - 2)];
									if (previousElem != null)
									{
										// Copies the previous row's three cells for this item, so
										// a gap repeats the last shown value, which may itself be
										// a carried or empty one.
										table.Rows[j - 1][column++] = previousElem[ucol++];
										table.Rows[j - 1][column++] = previousElem[ucol++];
										table.Rows[j - 1][column] = previousElem[ucol];
									}
								}
								break;
							case PointInIntervalIfNone.None:
								{
									// Counts items with no value in interval j; only None and
									// other settings count, Previuos gaps are not counted.
									emptyIntervals[j] += 1;
									GetEmptyValueToTable(table, column, j, attDescrLocator);
									break;
								}
							default:
								{
									emptyIntervals[j] += 1;
									GetEmptyValueToTable(table, column, j, attDescrLocator);
									break;
								}
						}
					}
					else
					{
						table.Rows[j - 1][column++] = attVal.AsObject;
						table.Rows[j - 1][column++] = OPCHDAQualityUtilities.GetHDAQualityVisibleName(attVal.Quality);
						table.Rows[j - 1][column] = attVal.Quality;
					}
				}
			}
			// Rows are removed only when every item uses None, so a Previuos item keeps all rows
			// in the table.
			if (this.Descriptor.HistoryGroup.Count(historyItemSettingse => historyItemSettingse.PointInIntervalIfNone == PointInIntervalIfNone.None) == Descriptor.HistoryGroup.Count)
			{
				//удаление значений
				for (int j = 1; j < emptyIntervals.Length; j++)
				{
					if (emptyIntervals[j] > 0
						&& emptyIntervals[j] == Descriptor.HistoryGroup.Count)
					{
						var dataForDel = new List<DataRow>();
						foreach (DataRow dataRow in table.Rows)
						{
							// The row is found by its time cell, because earlier removals shift
							// row positions away from j-1.
							if ((DateTime)dataRow[0] == reportingTimes[j])
							{
								dataForDel.Add(dataRow);
							}
						}
						foreach (DataRow var in dataForDel)
						{
							table.Rows.Remove(var);
						}
					}
				}
			}
		}


		/// <summary>
		/// Writes a typed empty value with the quality name for the fixed code 64 and the Uncertain
		/// detailed quality; it does nothing when the table has no rows.
		/// </summary>
		private void GetEmptyValueToTable(DataTable table, Int32 column, Int32 j, AttributeDescriptorLocator locator)
		{
			Constraints.CheckNotNull(locator, "locator");
			Constraints.CheckNotNull(table, "table");
			if (table.Rows != null && table.Rows.Count > 0)
			{
				object emptyValue = GetEmptyValue(locator);
				table.Rows[j - 1][column++] = emptyValue;
				table.Rows[j - 1][column++] = OPCHDAQualityUtilities.GetHDAQualityVisibleName(64);
				table.Rows[j - 1][column] = OPCQualityDetailed.Uncertain;
			}
		}


		/// <summary>
		/// Chooses a placeholder from the attribute's value type: zero for integers and decimal,
		/// NaN for floating types, false, a default DateTime, or an empty string. Any other type
		/// returns a plain object.
		/// </summary>
		private object GetEmptyValue(AttributeDescriptorLocator locator)
		{
			Constraints.CheckNotNull(locator, "locator");
			AttributeValue.TypeCode data =
				((TagDescriptor)locator.Find(this.Descriptor)).AttributeDescriptors[locator.AttributeDescriptorName].
					ValueType;
			object o = new object();
			switch (data)
			{
				case AttributeValue.TypeCode.Byte:
					o = (Byte)0;
					break;
				case AttributeValue.TypeCode.Int16:
					o = (Int16)0;
					break;
				case AttributeValue.TypeCode.Int32:
					o = 0;
					break;
				case AttributeValue.TypeCode.Int64:
					o = (Int64)0;
					break;
				case AttributeValue.TypeCode.Single:
					o = Single.NaN;
					break;
				case AttributeValue.TypeCode.Double:
					o = Double.NaN;
					break;
				case AttributeValue.TypeCode.Decimal:
					o = decimal.Zero;
					break;
				case AttributeValue.TypeCode.Boolean:
					o = false;
					break;
				case AttributeValue.TypeCode.DateTime:
					o = new DateTime();
					break;
				case AttributeValue.TypeCode.String:
					o = string.Empty;
					break;
			}
			return o;
		}

		/// <summary>
		/// Picks the one value that represents the interval [startTime, endTime) from time-ordered
		/// samples and returns false when the interval has none.
		/// </summary>
		private static bool GetValue(DateTime startTime, DateTime endTime, HistoryItemSettings settings, IList<AttributeValue> values, out AttributeValue value)
		{
			value = new AttributeValue(111d);
			if (values.Count == 0)
			{
				return false;
			}
			Int32 index;
			var startMarker = new AttributeValue(AttributeValue.TypeCode.Byte) { LastChangingTime = startTime.Ticks };
			// Both searches compare only LastChangingDateTime, so the values list must be sorted
			// by time.
			ArrayUtilities.BinarySearch(values, startMarker, out index,
				(time1, time2) => DateTime.Compare(time1.LastChangingDateTime, time2.LastChangingDateTime));
			var endMarker = new AttributeValue(AttributeValue.TypeCode.Byte) { LastChangingTime = endTime.Ticks };
			Int32 index2;
			ArrayUtilities.BinarySearch(values, endMarker, out index2,
				(time1, time2) => DateTime.Compare(time1.LastChangingDateTime, time2.LastChangingDateTime));

			var range = new List<AttributeValue>(values.Count);
			// Both indices at Count means both bounds lie after the last sample; that sample is
			// taken and then rejected by the bounds check below.
			if (index == index2 && index2 == values.Count)
			{
				range.Add(values[values.Count - 1]);
			}
			else if (index == index2)
			{
				// Skips the case where the interval ends at or before the first sample, for
				// example an interval ending 10:00 when the first sample is at 10:05.
				if (!(index2 == 0 && endTime <= values[index].LastChangingDateTime))
				{
					range.Add(values[index]);
				}
			}
			else
			{
				// Takes the samples from index up to but excluding index2 as the interval's
				// candidates.
				for (Int32 i = index; i < index2; i++)
				{
					if (i < values.Count)
					{
						range.Add(values[i]);
					}
				}
			}
			if (range.Count == 0)
			{
				return false;
			}
			if (range.Count == 1)
			{
				// A lone sample outside [startTime, endTime) counts as no value; a
				// PointInIntervalIfNone other than None or Previuos throws here.
				if (startTime > range[0].LastChangingDateTime || endTime <= range[0].LastChangingDateTime)
				{
					switch (settings.PointInIntervalIfNone)
					{
						case PointInIntervalIfNone.None:
							return false;
						case PointInIntervalIfNone.Previuos:
							return false;
						default:
							throw new ArgumentOutOfRangeException();
					}
				}
				value = range[0];
				return true;
			}
			var count = 0;
			// If the first candidate lies before startTime, count becomes 1 and is passed to each
			// helper; for First it skips that sample and picks range[1].
			if (startTime > range[0].LastChangingDateTime)
			{
				count = 1;
			}
			switch (settings.PointInIntervalIfMany)
			{
				case (PointInIntervalIfMany.Middle):
					TrendUtilites.GetMiddle(count, (IList<AttributeValue>)range, out value);
					// Aggregated results are stamped with the interval start, while First and Last
					// keep their own sample times.
					value.LastChangingTime = startTime.Ticks;
					return true;
				case PointInIntervalIfMany.Maximum:
					TrendUtilites.GetMaximum(count, (IList<AttributeValue>)range, out value);
					value.LastChangingTime = startTime.Ticks;
					return true;
				case PointInIntervalIfMany.Minimum:
					TrendUtilites.GetMinimum(count, (IList<AttributeValue>)range, out value);
					value.LastChangingTime = startTime.Ticks;
					return true;
				case PointInIntervalIfMany.First:
					value = range[count];
					return true;
				case PointInIntervalIfMany.Last:
					value = range[range.Count - 1];
					return true;
				case PointInIntervalIfMany.Sum:
					TrendUtilites.GetSum(count, (IList<AttributeValue>) range, out value);
					value.LastChangingTime = startTime.Ticks;
					return true;
				default:
					// A PointInIntervalIfMany value not handled above throws rather than picking a
					// value.
					throw new ArgumentOutOfRangeException();
			}
		}

		#endregion
	}
}
