/*
 * Enforces capacity and time-depth limits on one database trend around each write, working through
 * the container cast to IDataBaseTrendStorage. When capacity is limited, BeforeWriteData first
 * clears the trend or sets its stored capacity to what the batch leaves over. When a time depth is
 * set, it then deletes points older than the batch's last timestamp minus that depth.
 * CheckInputData trims an incoming batch to the same depth window, and AfterWriteData clears the
 * per-write flag. Length reads the point count from storage lazily and is refreshed whenever
 * capacity changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage
{
				public sealed class TrendDataBaseDepthAndCapacityConstraints<T> : TrendDataBaseConstraints<T> where T : struct, ITimed
				{
								private readonly CheckDataBaseSizeConstraint m_dataBaseSizeConstraint;
								private readonly GetDataBasePossibleValuesCount m_getPossibleValuesCount;

								/// <summary>
								/// Capacity in points, where 0 or Int32.MaxValue means unlimited.
								/// BeforeWriteData can raise it to Int32.MaxValue, and the size
								/// check can set it to 0.
								/// </summary>
								private int m_trendCapacity;
								/// <summary>
								/// Timestamp of the newest stored point, captured in
								/// BeforeWriteData; null until a write runs with a time depth set.
								/// </summary>
								private DateTime? m_tailTimeStamp;
								private readonly TimeSpan m_timeDepth;
								private long m_streamLength;
								/// <summary>
								/// Set when BeforeWriteData took the time-depth removal branch;
								/// AfterWriteData resets it.
								/// </summary>
								private bool m_isTimeConstraintFired;
								private readonly TraceSource m_traceSource;
								/// <summary>
								/// Ёмкость тренда ограничена
								/// </summary>
								private readonly bool m_capacityConstraint;

								/// <summary>
								/// traceSource must be non-null. A null fileSizeConstraint turns
								/// the database size rule off.
								/// </summary>
								public TrendDataBaseDepthAndCapacityConstraints(ITrendStorageContainer trendContainer, string trendId,
												AttributeValue.TypeCode attributeType,
												int capacity, TimeSpan timeDepth,
												CheckDataBaseSizeConstraint fileSizeConstraint,
												TraceSource traceSource,
												GetDataBasePossibleValuesCount getPossibleValuesCount)
												: base(trendContainer, trendId, attributeType)
								{
												m_trendCapacity = capacity;
												m_timeDepth = timeDepth;
												m_dataBaseSizeConstraint = fileSizeConstraint;
												m_getPossibleValuesCount = getPossibleValuesCount;

												Constraints.CheckNotNull(traceSource, "traceSource");
												m_traceSource = traceSource;

												// -1 marks the length as unread, so the first Length
												// access queries storage.
												m_streamLength = -1;

												// A capacity of 0 or Int32.MaxValue leaves capacity
												// unlimited; a value such as 500 enables the limit.
												if (capacity == 0)
												{
																m_capacityConstraint = false;
												}
												else
												{
																m_capacityConstraint = (capacity != Int32.MaxValue);
												}
								}

								// Вызывается после создания тренда
								public override void CheckInitialState()
								{
								}

								private void CheckTrendErrors()
								{
								}

								/// <summary>
								/// Clears the trend's points and logs an error that names the
								/// trend.
								/// </summary>
								private void UnknowError()
								{
												ClearData();
												m_traceSource.TraceData(TraceEventType.Error, 0, String.Format(Strings.TrendStreamUnknowError, TrendId));
								}

								private void ClearData()
								{
												IDataBaseTrendStorage storage = (IDataBaseTrendStorage) StorageContainer;
												if (storage != null)
												{
																storage.ClearPoints(TrendId);
												}
												TraceData(String.Format("Очистка хранилища трендов {0} от данных", TrendId));
								}

								// Вызывается перед началом записи
								public override void BeforeWriteData(IList<T> writeData)
								{
												IDataBaseTrendStorage storage = (IDataBaseTrendStorage) StorageContainer;

												if (storage == null)
												{
																return;
												}

												if (m_capacityConstraint)
												{
																long writeCount = writeData.Count;
																long currentStreamPointsCount = storage.GetTrendPointsCount(TrendId, AttributeType);

																// A batch larger than the capacity on its own wipes
																// all stored points, e.g. 150 points into a capacity
																// of 100.
																if (writeCount > m_trendCapacity)
																{
																				storage.ClearPoints(TrendId);
																}
																else
																{
																				long finalPointsCount = writeCount + currentStreamPointsCount;
																				long pointsToRemove = 0;

																				// Example: capacity 100, 80 stored and 30 written
																				// gives 110 >= 100, so the storage capacity is set
																				// to 100 - 30 = 70 and Length is reread. Reaching
																				// exactly the capacity also triggers this.
																				if (finalPointsCount >= m_trendCapacity)
																				{
																								pointsToRemove = m_trendCapacity - writeCount;
																								if (pointsToRemove < 0)
																								{
																												pointsToRemove = m_trendCapacity;
																								}
																								ChangeCapacity((int) pointsToRemove);
																				}
																}
												}

												// writeData must hold at least one point here, since
												// its last element's timestamp is read.
												if (IsTimeDepthConstrainted)
												{
																m_tailTimeStamp = storage.GetLastPointTimeStamp(TrendId);
																var firstTimeStamp = storage.GetFirstPointTimeStamp(TrendId);

																// Nothing is removed while the stored data plus the
																// batch spans no more than the depth. A first
																// timestamp of DateTime.MinValue always goes to the
																// branch below, which then skips RemoveRange.
																if (firstTimeStamp != DateTime.MinValue &&
																				(writeData[writeData.Count - 1].TimeStamp - firstTimeStamp <= m_timeDepth))
																{
																}
																else
																{
																				m_isTimeConstraintFired = true;
																				// Example: with a depth of 1 h, a first stored point
																				// at 08:00 and a last written point at 10:00, the
																				// span of 2 h exceeds the depth, so points from
																				// 08:00 up to 09:00 are removed.
																				var deleteTime = writeData[writeData.Count - 1].TimeStamp - m_timeDepth;
																				if (storage != null && firstTimeStamp != DateTime.MinValue)
																				{
																								storage.RemoveRange(TrendId, firstTimeStamp, deleteTime);
																				}

																				// When the batch size equals the capacity, all
																				// stored points are cleared and the tail becomes the
																				// batch's first timestamp. With no capacity limit,
																				// the in-memory capacity is also raised to
																				// Int32.MaxValue.
																				if (writeData.Count == m_trendCapacity)
																				{
																								TraceData(String.Format("Все точки тренда {0} устарели", TrendId));
																								storage.ClearPoints(TrendId);
																								m_tailTimeStamp = writeData[0].TimeStamp;

																								if (!m_capacityConstraint)
																								{
																												m_trendCapacity = Int32.MaxValue;
																								}
																				}
																				else
																				{
																								m_tailTimeStamp = storage.GetLastPointTimeStamp(TrendId);
																				}
																}
												}
								}

								/// <summary>
								/// Sets the capacity to 0 when a size delegate is supplied, the
								/// batch is non-empty and the delegate reports the limit reached.
								/// </summary>
								private void CheckFileSizeConstraints(IList<T> writeData)
								{
												Constraints.CheckNotNull(writeData, "writeData");

												if (IsDataBaseSizeConstrainted && writeData.Count > 0)
												{
																if (m_dataBaseSizeConstraint != null)
																{
																				bool reachMaxFileSize = m_dataBaseSizeConstraint();
																				bool mustClearStream = IsDataBaseSizeConstrainted && reachMaxFileSize;
																				if (mustClearStream)
																				{
																								m_trendCapacity = 0;
																				}
																}
												}
								}

								// Вызывается после окончания записи
								public override void AfterWriteData()
								{
												m_isTimeConstraintFired = false;
								}

								/// <summary>
								/// The base class's RealCapacity takes the larger of this value and
								/// Length.
								/// </summary>
								protected override long Capacity
								{
												get { return 0x1; }
								}

								/// <summary>
								/// Cached: the first read queries storage, and later reads reuse
								/// the value until ChangeCapacity refreshes it.
								/// </summary>
								public override long Length
								{
												get
												{
																if (m_streamLength < 0)
																{
																				m_streamLength = GetStreamLength();
																}
																return m_streamLength;
												}
								}

								/// <summary>
								/// Example: points from 10:00 to 12:00 with a 1 h depth give
								/// fromTime 11:00, and the range from the index FindNearestPoint
								/// returns through the last point is kept. Empty batches, batches
								/// within the depth, and trends with no depth pass through
								/// unchanged.
								/// </summary>
								public override IList<T> CheckInputData(IList<T> data)
								{
												if ((IsTimeDepthConstrainted && data.Count > 0) &&
												    (data[data.Count - 1].TimeStamp - data[0].TimeStamp > m_timeDepth))
												{
																DateTime fromTime = data[data.Count - 1].TimeStamp - m_timeDepth;
																Int32 startPointIndex;
																HistoryDataListHelper.FindNearestPoint(data, fromTime, false, out startPointIndex);

																return HistoryDataListHelper.GetRange(data, startPointIndex, data.Count - startPointIndex);
												}

												return base.CheckInputData(data);
								}

								private bool IsTimeDepthConstrainted
								{
												// A zero TimeSpan disables the time-depth rule.
												get { return m_timeDepth != TimeSpan.Zero; }
								}

								private bool IsDataBaseSizeConstrainted
								{
												get { return m_dataBaseSizeConstraint != null; }
								}

								/// <summary>
								/// Pushes the new capacity to storage, then rereads the point count
								/// so Length reflects it.
								/// </summary>
								private void ChangeCapacity(int newCapacity)
								{
												IDataBaseTrendStorage storage = (IDataBaseTrendStorage) StorageContainer;
												if (storage != null)
												{
																storage.ChangeTrendCapacity(TrendId, newCapacity, this.AttributeType);
												}

												m_streamLength = GetStreamLength();
								}

								/// <summary>
								/// Returns 0 when the storage is null or CheckStorageState reports
								/// false.
								/// </summary>
								private long GetStreamLength()
								{
												IDataBaseTrendStorage storage = (IDataBaseTrendStorage) StorageContainer;
												if (storage != null && storage.CheckStorageState())
												{
																long length = storage.GetTrendPointsCount(TrendId, AttributeType);
																return length;
												}
												return 0;
								}

								private void TraceData(string message)
								{
												// Writes only when the source's switch enables
												// Verbose.
												if (m_traceSource.Switch.ShouldTrace(TraceEventType.Verbose))
												{
																m_traceSource.TraceData(TraceEventType.Verbose, 0, message);
												}
								}
				}
}
