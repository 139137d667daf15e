/*
 * Keeps a stream of timestamped values of one attribute type on top of a history stream storage
 * base. Opening builds a queue trend stream with either a new-format or an old-format header,
 * chosen at construction. It then reconciles the attribute type stored in that header with the
 * requested one, clearing the stored data when they differ. Incoming point batches are corrected
 * so that timestamps strictly increase. The class is also its own constraints factory: it puts
 * itself into the service container given to the stream, and the constraints it builds receive its
 * file-size callbacks.
 */
using Ralvatix.Clients.OPCClient;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.HistoryDataStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage.QueueTrendStream;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;

namespace Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage
{
	internal sealed class TrendValueHistoryDataStorage<T> : HistoryDataStreamStorage<TrendValue<T>>, ITrendStreamConstraintsFactory<TrendValue<T>>
	{
		/// <summary>
		/// Undefined means the type is adopted from the header on Open; a defined value that
		/// differs from the header's type causes the stored data to be cleared.
		/// </summary>
		private Ralvatix.Tools.AttributeValue.TypeCode m_attributeType;

		private readonly bool m_useOldHeader;

		/// <summary>
		/// Set only by OpenTrendStream. Open reads it right after base.Open, so Open relies on the
		/// stream having been opened there.
		/// </summary>
		internal IAttributeValueTrendStreamHeader Header
		{
			get;
			private set;
		}

		public TimeSpan DepthConstraint
		{
			get;
			set;
		}

		public int Capacity
		{
			get;
			set;
		}

		public int FileSize
		{
			get;
			set;
		}

		public TrendValueHistoryDataStorage(string streamId, IStreamService storage, Ralvatix.Tools.AttributeValue.TypeCode attributeType, bool useOldHeader)
			: base(streamId, storage)
		{
			this.m_attributeType = attributeType;
			// Defaults: capacity int.MaxValue and zero depth. FileSize -1 makes Create pass no
			// file-size check, because any value of 0 or less disables it.
			this.Capacity = 2147483647;
			this.DepthConstraint = TimeSpan.Zero;
			this.FileSize = -1;
			this.m_useOldHeader = useOldHeader;
		}

		public TrendValueHistoryDataStorage(string streamId, IStreamService storage, Ralvatix.Tools.AttributeValue.TypeCode attributeType)
			: this(streamId, storage, attributeType, false)
		{
		}

		public TrendValueHistoryDataStorage(string streamId, IStreamService storage)
			: this(streamId, storage, Ralvatix.Tools.AttributeValue.TypeCode.Undefined, false)
		{
		}

		protected override ITrendStream<TrendValue<T>> OpenTrendStream(string streamId)
		{
			IServiceProvider services = GetServices();
			IAttributeValueTrendStreamHeader attributeValueTrendStreamHeader;
			if (!this.m_useOldHeader)
			{
				AttributeValueQueueHeader attributeValueQueueHeader = new AttributeValueQueueHeader(this.m_attributeType);
				attributeValueTrendStreamHeader = attributeValueQueueHeader;
				attributeValueTrendStreamHeader = attributeValueQueueHeader;
			}
			else
			{
				OldAttributeValueQueueHeader oldAttributeValueQueueHeader = new OldAttributeValueQueueHeader(this.m_attributeType);
				attributeValueTrendStreamHeader = oldAttributeValueQueueHeader;
				attributeValueTrendStreamHeader = oldAttributeValueQueueHeader;
			}
			this.Header = attributeValueTrendStreamHeader;
			// The header is cast to IQueueTrendStreamHeader, so both header classes must implement
			// it, or the cast throws InvalidCastException.
			return new Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage.QueueTrendStream.QueueTrendStream<TrendValue<T>>(streamId, (IQueueTrendStreamHeader)this.Header, this.Header.CreateFormatter<T>(), services);
		}

		protected override IList<TrendValue<T>> CheckAndCorrectPoints(IList<TrendValue<T>> points, out IList<Exception> errors)
		{
			errors = new List<Exception>();
			// A single point is returned as the same list, with no errors. An empty list fails
			// below at points[0] with ArgumentOutOfRangeException.
			if (points.Count == 1)
			{
				return points;
			}
			List<TrendValue<T>> list = new List<TrendValue<T>>(points.Count)
			{
				points[0]
			};
			// Only points later than the last kept one are appended. For example, times 1, 3, 3
			// (good quality), 2 keep 1 and the second 3. That run records two errors: a
			// duplicate-timestamp error for 3 and an out-of-order error for 2.
			for (int i = 1; i < points.Count; i++)
			{
				if (list[list.Count - 1].TimeStamp < points[i].TimeStamp)
				{
					list.Add(points[i]);
					continue;
				}
				HistoryDataTrendException historyDataTrendException = (list[list.Count - 1].TimeStamp != points[i].TimeStamp) ? new HistoryDataTrendException(string.Format(Strings.PointTimeStampError, base.ID, points[i].TimeStamp)) : new HistoryDataTrendException(string.Format(Strings.TryWriteDuplicateTimeStamp, base.ID, points[i].TimeStamp));
				// A duplicate replaces the kept point only when its quality is good. The error is
				// recorded in either case.
				if (list[list.Count - 1].TimeStamp == points[i].TimeStamp && OPCQualityUtilities.IsGoodQuality(points[i].Quality))
				{
					list[list.Count - 1] = points[i];
				}
				errors.Add(historyDataTrendException);
			}
			return list;
		}

		public override void Open()
		{
			base.Open();
			// Compares against the header that base.Open has just produced.
			if (this.m_attributeType == Ralvatix.Tools.AttributeValue.TypeCode.Undefined)
			{
				this.m_attributeType = this.Header.AttributeType;
			}
			else if (this.m_attributeType != this.Header.AttributeType)
			{
				this.SetNewAttributeType(this.Header.AttributeType, this.m_attributeType);
			}
		}

		private void SetNewAttributeType(Ralvatix.Tools.AttributeValue.TypeCode oldValue, Ralvatix.Tools.AttributeValue.TypeCode newValue)
		{
			// Clearing comes before the header update, so data written under the old type is
			// removed before the new type is recorded.
			this.Clear();
			this.m_attributeType = newValue;
			this.Header.AttributeType = this.m_attributeType;
			HistoricalServiceLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.AttributeValueTypeChanged, base.ID, oldValue, newValue));
		}

		private bool CheckFileSize()
		{
			try
			{
				long storageLength = base.StreamService.GetStorageLength();
				// FileSize is in megabytes; 10 gives 10485760 bytes. When reading the length
				// fails, the error is logged and false is returned, so the limit is treated as not
				// exceeded.
				long maxLength = (long)this.FileSize * 1024 * 1024;
				return storageLength > maxLength;
			}
			catch (Exception ex)
			{
				HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0, string.Format(Strings.CheckFileSizeError, base.ID), ex);
				return false;
			}
		}

		private int GetPossibleValuesCount(int entrySize, int valuesCount)
		{
			Constraints.CheckNotNull(entrySize, "entrySize");
			Constraints.CheckNotNull(valuesCount, "valuesCount");
			try
			{
				long storageLength = base.StreamService.GetStorageLength();
				long maxLength = (long)this.FileSize * 1024 * 1024;
				long valuesLength = (long)(entrySize * valuesCount);
				long newLength = storageLength + valuesLength;
				if (newLength > maxLength)
				{
					// Subtracts the excess, counted in whole entries. For example, with a limit of
					// 1000, storage 900, entrySize 20 and valuesCount 10, the new length is 1100.
					// That leaves 100 excess, and 10 - 5 = 5 values fit. It returns -1 when none
					// fit and also on errors.
					int fittingCount = valuesCount - (int)(newLength - maxLength) / entrySize;
					if (fittingCount > 0)
					{
						return fittingCount;
					}
					return -1;
				}
				return valuesCount;
			}
			catch (Exception ex)
			{
				HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0, string.Format(Strings.CheckFileSizeError, base.ID), ex);
				return -1;
			}
		}

		private IServiceProvider GetServices()
		{
			ServiceContainer serviceContainer = new ServiceContainer();
			// The stream gets the storage service and this object as its constraints factory.
			serviceContainer.AddService(typeof(IStreamService), base.StreamService);
			serviceContainer.AddService(typeof(ITrendStreamConstraintsFactory<TrendValue<T>>), this);
			return serviceContainer;
		}

		public QueueTrendStreamConstraints<TrendValue<T>> Create(ITrendStream<TrendValue<T>> trendStream)
		{
			// A FileSize of 0 or less passes no size check, but GetPossibleValuesCount is passed
			// in every case.
			CheckFileSizeConstraint checkFileSizeCallback = (this.FileSize <= 0) ? null : new CheckFileSizeConstraint(this.CheckFileSize);
			return new TrendStreamDepthAndCapacityConstraints<TrendValue<T>>((Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage.QueueTrendStream.QueueTrendStream<TrendValue<T>>)trendStream, this.Capacity, this.DepthConstraint, checkFileSizeCallback, HistoricalServiceLog.Trace, GetPossibleValuesCount);
		}
	}
}
