/*
 * Stores the points of one trend ID in a database-backed trend container and falls back to a local
 * cache whenever the database cannot take them. Every write first goes through TryGetPoints, which
 * keeps timestamps strictly increasing. AppendRangeInternal then drops points that are not newer
 * than the last stored one, runs the constraints object and either writes to the container or
 * queues the batch. Up to ten batches wait in memory before they are spilled to a compressed file
 * under the project's TrendCache folder. When storage is reachable again, ReleaseCache sends the
 * file batches, then the memory batches, to the database in one call. m_state is only assigned by
 * CreateConstraintsInternal, so that method has to run before any append or replace.
 */
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.HistoryDataStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage
{

	internal sealed class TrendValueHistoryDataStorageFromDataBase<T> : IHistoryDataStorage<TrendValue<T>>, ITrendDataBaseConstraintsFactory<TrendValue<T>>
	{
		/// <summary>
		/// Built by CreateConstraints; it filters input through CheckInputData and is told before
		/// and after each database write.
		/// </summary>
		TrendDataBaseConstraints<TrendValue<T>> m_state;

		/// <summary>
		/// When the memory queue already holds this many batches, the whole queue is spilled to the
		/// cache file before the next batch is enqueued.
		/// </summary>
		const int MaxCacheCount = 10;
		/// <summary>
		/// Age limit in whole days; IsCacheFile deletes an older cache file instead of replaying
		/// it.
		/// </summary>
		const int FileCacheLifeTime = 3;

		Queue<PenTrendValue<TrendValue<T>>> m_cacheQueue = new Queue<PenTrendValue<TrendValue<T>>>();

		/// <summary>
		/// Running count of points enqueued in memory; ReleaseCache resets it to zero, but spilling
		/// to the file does not.
		/// </summary>
		int m_totalCachePointsCount;

		AttributeValue.TypeCode m_attributeType;

		/// <summary>
		/// Null means not yet known: AppendRangeInternal loads it lazily, a successful write or
		/// Open refreshes it, and Clear sets it back to null.
		/// </summary>
		DateTime? m_lastPointTimeStamp;

		/// <summary>
		/// Set when batches were spilled to the file or a fresh file was found; cleared once the
		/// file has been read back.
		/// </summary>
		bool m_isFileCache;
		/// <summary>
		/// Set while storage is unreachable; the first write after it comes back only goes to the
		/// cache, and the flush waits for the following write.
		/// </summary>
		bool m_firstConnectStorage;

		/// <summary>
		/// The type code picks the concrete database formatter in CreateFormatter.
		/// </summary>
		public TrendValueHistoryDataStorageFromDataBase(string trendId, ITrendStorageContainer storage, AttributeValue.TypeCode attributeType)
		{
			m_attributeType = attributeType;
			ID = trendId;
			Container = storage;
		}

		public TrendValueHistoryDataStorageFromDataBase(string trendId, ITrendStorageContainer storage)
			: this(trendId, storage, AttributeValue.TypeCode.Object)
		{
		}

		/// <summary>
		/// The cast goes through object because the compiler cannot relate a concrete formatter to
		/// AttributeValueDataBaseFormatter&lt;T1&gt;. If T1 does not match the chosen formatter, an
		/// InvalidCastException is thrown at run time. Type codes with no case here throw
		/// NotSupportedException.
		/// </summary>
		static AttributeValueDataBaseFormatter<T1> CreateFormatter<T1>(AttributeValue.TypeCode attributeType)
		{
			if (attributeType == AttributeValue.TypeCode.Object)
			{
				return (AttributeValueDataBaseFormatter<T1>)(object)new TrendValueDataBaseObjectFormatter();
			}
			switch (attributeType)
			{
				case AttributeValue.TypeCode.Byte:
					return (AttributeValueDataBaseFormatter<T1>)(object)new TrendValueDataBaseByteFormatter();
				case AttributeValue.TypeCode.Int16:
					return (AttributeValueDataBaseFormatter<T1>)(object)new TrendValueDataBaseShortFormatter();
				case AttributeValue.TypeCode.Int32:
					return (AttributeValueDataBaseFormatter<T1>)(object)new TrendValueDataBaseIntFormatter();
				case AttributeValue.TypeCode.Int64:
					return (AttributeValueDataBaseFormatter<T1>)(object)new TrendValueDataBaseLongFormatter();
				case AttributeValue.TypeCode.Single:
					return (AttributeValueDataBaseFormatter<T1>)(object)new TrendValueDataBaseSingleFormatter();
				case AttributeValue.TypeCode.Double:
					return (AttributeValueDataBaseFormatter<T1>)(object)new TrendValueDataBaseDoubleFormatter();
				case AttributeValue.TypeCode.Decimal:
					return (AttributeValueDataBaseFormatter<T1>)(object)new TrendValueDataBaseDecimalFormatter();
				case AttributeValue.TypeCode.Boolean:
					return (AttributeValueDataBaseFormatter<T1>)(object)new TrendValueDataBaseBoolFormatter();
				case AttributeValue.TypeCode.String:
					return (AttributeValueDataBaseFormatter<T1>)(object)new TrendValueDataBaseStringFormatter();
				case AttributeValue.TypeCode.DateTime:
					return (AttributeValueDataBaseFormatter<T1>)(object)new TrendValueDataBaseDateTimeFormatter();
				default:
					throw new NotSupportedException("attributeType");
			}
		}

		#region ITrendDataBaseConstraintsFactory Members

		/// <summary>
		/// Uses the type code given to the constructor, which defaults to Object.
		/// </summary>
		public IDataBaseTrendValueFormatter<TrendValue<T1>> CreateFormatter<T1>()
		{
			return CreateFormatter<T1>(m_attributeType);
		}

		public void CreateConstraintsInternal()
		{
			m_state = CreateConstraints(Container, ID);
		}

		#endregion

		#region Private Functions

		/// <summary>
		/// Exposes the storage container and this instance as its constraints factory.
		/// </summary>
		IServiceProvider GetServices()
		{
			ServiceContainer services = new ServiceContainer();
			services.AddService(typeof(ITrendStorageContainer), Container);
			services.AddService(typeof(ITrendDataBaseConstraintsFactory<TrendValue<T>>), this);
			return services;
		}

		/// <summary>
		/// Keeps only the points newer than storageLastTimeStamp; the input is assumed to be sorted
		/// by TryGetPoints. Example with points at 10, 20, 30 and 40: a stored time of 5 returns
		/// the list unchanged. A stored time of 40 returns an empty list and adds one error that
		/// carries the count 4. A single stale point is dropped with no error.
		/// </summary>
		IList<TrendValue<T>> CorrectPoints(IList<TrendValue<T>> points, DateTime storageLastTimeStamp, ICollection<Exception> errors)
		{
			IList<TrendValue<T>> resultPoints = new List<TrendValue<T>>();
			if (storageLastTimeStamp < points[0].TimeStamp)
			{
				return points;
			}

			if (storageLastTimeStamp >= points[points.Count - 1].TimeStamp)
			{
				if (points.Count > 1)
				{
					errors.Add(new HistoryDataTrendException(string.Format(Strings.TryWriteWrongDataList, ID, points.Count)));
				}

				return resultPoints;
			}

			int startIndex;
			// If the helper reports a match, the matching point is skipped too, because a point
			// equal to the stored time is not newer.
			bool found = HistoryDataListHelper.FindNearestPoint(points, storageLastTimeStamp, false, out startIndex);
			if (found)
			{
				startIndex++;
			}

			// Errors are recorded only when at least two leading points are dropped.
			if (startIndex >= 2)
			{
				for (int i = 0; i < startIndex; i++)
				{
					errors.Add(new HistoryDataTrendException(string.Format(Strings.PointTimeStampError, ID, points[i].TimeStamp)));
				}
			}

			resultPoints = HistoryDataListHelper.GetRange(points, startIndex, points.Count - startIndex);
			return resultPoints;
		}

		/// <summary>
		/// Returns false, with no errors, for an empty input. Otherwise it replaces points with the
		/// checked list and leaves the errors for the caller to publish after writing.
		/// </summary>
		bool TryGetPoints(ref IList<TrendValue<T>> points, out IList<Exception> errors)
		{
			if (points.Count < 1)
			{
				errors = new List<Exception>(0);
				return false;
			}

			points = CheckAndCorrectPoints(points, out errors);
			if (points.Count < 1)
			{
				if (errors.Count > 0)
				{
					throw new HistoryDataBaseStorageException(string.Format("Point List For Write In Storage {0} Error", ID), errors);
				}

				return false;
			}

			return true;
		}

		/// <summary>
		/// Makes a single pass that keeps only timestamps rising strictly above the last kept
		/// point. Example: 10, 20, 20 (good quality), 15, 30 gives 10, the second 20, and 30, with
		/// two errors. An equal timestamp replaces the kept point only when its quality is good,
		/// and an earlier one is dropped.
		/// </summary>
		IList<TrendValue<T>> CheckAndCorrectPoints(IList<TrendValue<T>> points, out IList<Exception> errors)
		{
			errors = new List<Exception>();
			if (points.Count == 1)
			{
				return points;
			}

			List<TrendValue<T>> outputPointsValues = new List<TrendValue<T>>(points.Count);
			outputPointsValues.Add(points[0]);
			for (int i = 1; i < points.Count; i++)
			{
				if (outputPointsValues[outputPointsValues.Count - 1].TimeStamp < points[i].TimeStamp)
				{
					outputPointsValues.Add(points[i]);
				}
				else
				{
					Exception error;
					if (outputPointsValues[outputPointsValues.Count - 1].TimeStamp == points[i].TimeStamp)
					{
						if (Clients.OPCClient.OPCQualityUtilities.IsGoodQuality(points[i].Quality))
						{
							outputPointsValues[outputPointsValues.Count - 1] = points[i];
						}

						error = new HistoryDataTrendException(string.Format(Strings.TryWriteDuplicateTimeStamp, ID, points[i].TimeStamp));
					}
					else
					{
						error = new HistoryDataTrendException(string.Format(Strings.PointTimeStampError, ID, points[i].TimeStamp));
					}

					errors.Add(error);
				}
			}

			return outputPointsValues;
		}

		/// <summary>
		/// Throws only after the valid points have been written or cached, so the errors surface
		/// without losing that data.
		/// </summary>
		void PublishWriteErrors(ICollection<Exception> errors)
		{
			if (errors.Count > 0)
			{
				throw new HistoryDataBaseStorageException(string.Format("WritePointsListError {0}", ID), errors);
			}
		}

		#endregion

		#region IHistoryDataStorage Members

		public bool IsClosed
		{
			get;
			private set;
		}

		/// <summary>
		/// Spills any batches still in memory to the file cache so that they survive; the database
		/// is not touched here.
		/// </summary>
		public void Dispose()
		{
			IsClosed = true;
			if (m_cacheQueue.Count > 0)
			{
				SavePenTrendValueToFileCache(m_cacheQueue);
			}
		}

		public string ID
		{
			get;
			private set;
		}

		/// <summary>
		/// This value, Capacity and FileSize are read only by CreateConstraints, so changes take
		/// effect only after CreateConstraintsInternal runs again.
		/// </summary>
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

		/// <summary>
		/// CheckFileSize multiplies this by 1024 * 1024; a value of zero or less turns off the size
		/// check.
		/// </summary>
		public int FileSize
		{
			get;
			set;
		}

		public ITrendStorageContainer Container
		{
			get;
			private set;
		}

		/// <summary>
		/// Passed to the container and used for every database read and write, so it must be set
		/// before use.
		/// </summary>
		internal IDataBaseTrendValueFormatter<TrendValue<T>> Formatter
		{
			get;
			set;
		}

		/// <summary>
		/// If the container is not an IDataBaseTrendStorage, the points are discarded and only the
		/// check errors are thrown.
		/// </summary>
		public void AppendRange(IList<TrendValue<T>> points)
		{
			IList<Exception> errors;
			if (!TryGetPoints(ref points, out errors))
			{
				return;
			}

			IDataBaseTrendStorage container = Container as IDataBaseTrendStorage;
			if (container != null)
			{
				AppendRangeInternal(points, container, errors);
			}

			PublishWriteErrors(errors);
		}

		void AppendRangeInternal(IList<TrendValue<T>> points, IDataBaseTrendStorage container, IList<Exception> errors)
		{
			// True when the database is reachable; this picks between writing and caching below.
			bool checkInStorage = container.CheckStorageState();

			if (!m_lastPointTimeStamp.HasValue)
			{
				if (checkInStorage)
				{
					var lastTimeStamp = container.GetLastPointTimeStamp(ID);
					m_lastPointTimeStamp = lastTimeStamp;
				}
				else
				{
					// While storage is unreachable, MinValue means nothing is trimmed by
					// CorrectPoints.
					m_lastPointTimeStamp = DateTime.MinValue;
				}
			}

			points = CorrectPoints(points, m_lastPointTimeStamp.Value, errors);

			IList<TrendValue<T>> dataForWrite = m_state.CheckInputData(points);
			if (dataForWrite.Count < 1)
			{
				return;
			}

			if (checkInStorage)
			{
				if (m_firstConnectStorage)
				{
					AppendRangeToCache(ID, dataForWrite, Formatter);
					m_firstConnectStorage = false;
					return;
				}

				// When cached data exists, the new batch is queued first so that ReleaseCache
				// writes it after the older points.
				if (CheckCache())
				{
					AppendRangeToCache(ID, dataForWrite, Formatter);
					ReleaseCache();
				}
				else
				{
					AppendDataToContainer(dataForWrite);
				}
			}
			else
			{
				m_firstConnectStorage = true;
				AppendRangeToCache(ID, dataForWrite, Formatter);
			}
		}

		/// <summary>
		/// Wraps every failure in HistoryDataBaseStorageException. The memory queue never grows
		/// beyond MaxCacheCount batches, because a full queue is written to the file and emptied
		/// first.
		/// </summary>
		public void AppendRangeToCache(string id, IList<TrendValue<T>> dataForWrite, IDataBaseTrendValueFormatter<TrendValue<T>> formatter)
		{
			try
			{
				PenTrendValue<TrendValue<T>> penValue = new PenTrendValue<TrendValue<T>>(id, dataForWrite);
				if (m_cacheQueue.Count == MaxCacheCount)
				{
					SavePenTrendValueToFileCache(m_cacheQueue);
				}

				m_cacheQueue.Enqueue(penValue);
				m_totalCachePointsCount += penValue.Points.Count;

				HistoricalServiceLog.Trace.TraceData(TraceEventType.Information, 0, "Объем кэша " + ID + " " + m_cacheQueue.Count);
			}
			catch (Exception error)
			{
				throw new HistoryDataBaseStorageException(string.Format("AppendRangeToCacheError {0}", ID), error);
			}
		}

		/// <summary>
		/// Appends one record to the trend's cache file: a 4-byte length, the compressed
		/// BinaryFormatter image of the whole queue, then the same length again. The trailing
		/// length lets the reader walk the file backward from its end; for example, a 500-byte
		/// payload makes a 508-byte record.
		/// </summary>
		void SavePenTrendValueToFileCache(Queue<PenTrendValue<TrendValue<T>>> cacheQueue)
		{
			Constraints.CheckNotNull(cacheQueue, "cacheQueue");

			if (cacheQueue.Count == 0)
			{
				return;
			}

			var dir = new DirectoryInfo(Path.GetDirectoryName(Project.Instance.FileName) + "\\TrendCache");
			if (!dir.Exists)
			{
				dir.Create();
			}

			string file = dir.FullName + "\\trend" + ID + ".bin";

			byte[] buffer;
			using (MemoryStream memStream = new MemoryStream())
			{
				BinaryFormatter binFormatter = new BinaryFormatter();
				binFormatter.Serialize(memStream, cacheQueue);
				// The queue is emptied as soon as it has been serialized, so the caller's queue is
				// empty afterward.
				cacheQueue.Clear();
				memStream.Seek(0, SeekOrigin.Begin);
				MemoryStream buffStream = (MemoryStream)StreamUtilities.Compress(memStream);
				buffer = buffStream.ToArray();
				memStream.Close();
				buffStream.Close();
			}

			if (buffer.Length != 0)
			{
				byte[] length = BitConverter.GetBytes(buffer.Length);
				using (FileStream fstream = new FileStream(file, FileMode.Append))
				{
					if (fstream.CanWrite)
					{
						fstream.Write(length, 0, length.Length);
						fstream.Write(buffer, 0, buffer.Length);
						fstream.Write(length, 0, length.Length);
						fstream.Close();
					}
				}
			}

			m_isFileCache = true;
		}

		/// <summary>
		/// Reads records from the end of the file, shortening the file after each one, and returns
		/// all batches oldest first. It deletes the file once it is empty and the folder once it
		/// has no files left.
		/// </summary>
		Queue<PenTrendValue<TrendValue<T>>> ReadPenTrendValueFromFileCache()
		{
			Queue<PenTrendValue<TrendValue<T>>> cacheQueue = new Queue<PenTrendValue<TrendValue<T>>>();

			var dir = new DirectoryInfo(Path.GetDirectoryName(Project.Instance.FileName) + "\\TrendCache");
			if (dir.Exists)
			{
				string file = dir.FullName + "\\trend" + ID + ".bin";
				bool endOfFile = false;

				FileInfo fileInfo = new FileInfo(file);
				if (fileInfo.Exists && fileInfo.Length > 0)
				{
					using (FileStream fstream = new FileStream(file, FileMode.Open, FileAccess.ReadWrite))
					{
						while (!endOfFile)
						{
							// The last 4 bytes hold the length of the newest remaining record's
							// payload.
							fstream.Seek(fstream.Length - 4, SeekOrigin.Begin);
							byte[] tempBuffer = new byte[4];
							fstream.Read(tempBuffer, 0, 4);

							int length = BitConverter.ToInt32(tempBuffer, 0);
							tempBuffer = new byte[length];
							fstream.Seek(-(length + 4), SeekOrigin.End);
							fstream.Read(tempBuffer, 0, length);
							// Cuts off the payload plus both length fields, so the next pass finds
							// the previous record's trailing length.
							fstream.SetLength(fstream.Length - (length + 4 + 4));

							if (fstream.Length.Equals(0))
							{
								endOfFile = true;
							}

							Queue<PenTrendValue<TrendValue<T>>> queue;
							using (MemoryStream compressStream = new MemoryStream(tempBuffer))
							using (MemoryStream decompressStream = (MemoryStream)StreamUtilities.Decompress(compressStream))
							{
								BinaryFormatter binaryFormatter = new BinaryFormatter();
								queue = (Queue<PenTrendValue<TrendValue<T>>>)binaryFormatter.Deserialize(decompressStream);
								decompressStream.Close();
								compressStream.Close();
							}

							// The batches read so far are newer, so they go behind the batch just
							// read, which keeps the file order.
							foreach (PenTrendValue<TrendValue<T>> queueItem in cacheQueue)
							{
								queue.Enqueue(queueItem);
							}
							cacheQueue = queue;
						}

						fstream.Close();
					}

					if (endOfFile)
					{
						File.Delete(file);
					}
				}

				if (dir.Exists)
				{
					try
					{
						if (dir.GetFiles().Length == 0)
						{
							dir.Delete();
						}
					}
					catch (IOException)
					{
						HistoricalServiceLog.Trace.TraceData(TraceEventType.Information, 0, Strings.CanNotDeleteCacheFolder + dir.FullName);
					}
				}

				m_isFileCache = false;
			}

			return cacheQueue;
		}

		/// <summary>
		/// Also true when only the flag or the memory queue shows pending data, even if no file
		/// exists.
		/// </summary>
		public bool CheckCache()
		{
			if (IsCacheFile())
			{
				return true;
			}

			if (m_cacheQueue.Count > 0 || m_isFileCache)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Has side effects: a fresh file sets m_isFileCache, and a stale file is deleted. Because
		/// TimeSpan.Days counts whole days, an age of 2 days 23 hours is still used, while exactly
		/// 3 days is not.
		/// </summary>
		bool IsCacheFile()
		{
			var dir = new DirectoryInfo(Path.GetDirectoryName(Project.Instance.FileName) + "\\TrendCache");
			if (dir.Exists)
			{
				string filePath = dir.FullName + "\\trend" + ID + ".bin";
				FileInfo fileInfo = new FileInfo(filePath);
				if (fileInfo.Exists && fileInfo.Length > 0)
				{
					DateTime lastWriteTime = File.GetLastWriteTime(filePath);
					TimeSpan timeSpan = DateTime.Now - lastWriteTime;
					if (timeSpan.Days < FileCacheLifeTime)
					{
						m_isFileCache = true;
						return true;
					}

					try
					{
						File.Delete(filePath);
					}
					catch (IOException)
					{
						HistoricalServiceLog.Trace.TraceData(TraceEventType.Information, 0, Strings.CanNotDeleteCacheFile + filePath);
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Сброс кэша в БД
		/// </summary>
		public void ReleaseCache()
		{
			// The file batches come first because they are older than anything still in memory.
			try
			{
				int i = 0;
				IList<TrendValue<T>> dataForWrite = new List<TrendValue<T>>();

				Stopwatch sw = new Stopwatch();
				sw.Start();

				//считать и конвертировать файловый кэш
				if (m_isFileCache)
				{
					Queue<PenTrendValue<TrendValue<T>>> fileQueue = ReadPenTrendValueFromFileCache();
					if (fileQueue != null && fileQueue.Count > 0)
					{
						while (fileQueue.Count > 0)
						{
							PenTrendValue<TrendValue<T>> queueItem = fileQueue.Dequeue();
							foreach (TrendValue<T> point in queueItem.Points)
							{
								dataForWrite.Add(point);
							}
							i += queueItem.Points.Count;
						}
					}
				}

				//сбросить кэш
				while (m_cacheQueue.Count > 0)
				{
					PenTrendValue<TrendValue<T>> queueItem = m_cacheQueue.Dequeue();
					foreach (TrendValue<T> point in queueItem.Points)
					{
						dataForWrite.Add(point);
					}
					i += queueItem.Points.Count;
				}

				//Записать в БД
				if (dataForWrite.Count > 0)
				{
					// All cached points go in one write; if it fails, AppendDataToContainer puts
					// the combined list back into the cache as a single batch.
					AppendDataToContainer(dataForWrite);
				}

				sw.Stop();

				//сброс счетчика
				m_totalCachePointsCount = 0;

				HistoricalServiceLog.Trace.TraceData(TraceEventType.Information, 0, "Сброс кэша в хранилище " + ID + " " + sw.ElapsedMilliseconds);
				Trace.WriteLine("Сброс кэша " + ID + " " + sw.ElapsedMilliseconds + "мс, точек " + i);
			}
			catch (Exception error)
			{
				throw new HistoryDataBaseStorageException(string.Format("ReleaseCache {0}", ID), error);
			}
		}

		/// <summary>
		/// Any failure, whether a false result or an exception, puts the points back into the
		/// cache, so a database error does not reach the caller. On success, the last timestamp is
		/// reloaded from the container.
		/// </summary>
		void AppendDataToContainer(IList<TrendValue<T>> points)
		{
			try
			{
				IDataBaseTrendStorage container = Container as IDataBaseTrendStorage;

				m_state.BeforeWriteData(points);
				if (container.AppendRange(ID, points, Formatter))
				{
					m_lastPointTimeStamp = container.GetLastPointTimeStamp(ID);
					m_state.AfterWriteData();
				}
				else
				{
					AppendRangeToCache(ID, points, Formatter);
				}
			}
			catch (Exception)
			{
				AppendRangeToCache(ID, points, Formatter);
			}
		}

		/// <summary>
		/// Takes the same path as AppendRange, so points older than the last stored one are
		/// dropped, not inserted.
		/// </summary>
		public void InsertRange(IList<TrendValue<T>> points)
		{
			IList<Exception> errors;
			if (!TryGetPoints(ref points, out errors))
			{
				return;
			}

			IDataBaseTrendStorage container = Container as IDataBaseTrendStorage;
			if (container != null)
			{
				AppendRangeInternal(points, container, errors);
			}

			PublishWriteErrors(errors);
		}

		/// <summary>
		/// Unlike the append path, this writes directly to the container, with no timestamp
		/// trimming and no cache. It throws when the trend has no points yet.
		/// </summary>
		public void ReplaceRange(IList<TrendValue<T>> points)
		{
			IList<Exception> errors;
			if (!TryGetPoints(ref points, out errors))
			{
				return;
			}

			IDataBaseTrendStorage container = Container as IDataBaseTrendStorage;
			if (container != null)
			{
				if (container.GetTrendPointsCount(ID, m_attributeType) < 1)
				{
					throw new HistoryDataTrendException("AbsentReplacingPoints");
				}

				IList<TrendValue<T>> dataForWrite = m_state.CheckInputData(points);
				if (dataForWrite.Count < 1)
				{
					return;
				}

				m_state.BeforeWriteData(dataForWrite);

				container.ReplaceRange(ID, dataForWrite);
				m_lastPointTimeStamp = container.GetLastPointTimeStamp(ID);

				m_state.AfterWriteData();
			}

			PublishWriteErrors(errors);
		}

		/// <summary>
		/// Also follows the append path, so older points are not replaced.
		/// </summary>
		public void InsertReplaceRange(IList<TrendValue<T>> points)
		{
			IList<Exception> errors;
			if (!TryGetPoints(ref points, out errors))
			{
				return;
			}

			IDataBaseTrendStorage container = Container as IDataBaseTrendStorage;
			if (container != null)
			{
				AppendRangeInternal(points, container, errors);
			}

			PublishWriteErrors(errors);
		}

		/// <summary>
		/// Does nothing when the trend holds no points.
		/// </summary>
		public void RemoveRange(DateTime startTime, DateTime endTime)
		{
			IDataBaseTrendStorage container = Container as IDataBaseTrendStorage;
			if (container != null)
			{
				if (container.GetTrendPointsCount(ID, m_attributeType) < 1)
				{
					return;
				}

				container.RemoveRange(ID, startTime, endTime);
			}
		}

		/// <summary>
		/// Reads only the database, so points still waiting in the memory or file cache are not
		/// returned.
		/// </summary>
		public IList<TrendValue<T>> ReadRaw(DateTime startTime, DateTime endTime, int count, bool includeBounds)
		{
			var points = ((IDataBaseTrendStorage)Container).ReadRaw(ID, startTime, endTime, count, includeBounds, Formatter);
			return new List<TrendValue<T>>(points);
		}

		/// <summary>
		/// For a database container, reopens the storage and reloads the last stored timestamp.
		/// </summary>
		public void Open()
		{
			IDataBaseTrendStorage container = Container as IDataBaseTrendStorage;
			if (container != null)
			{
				IsClosed = false;
				m_lastPointTimeStamp = container.GetLastPointTimeStamp(ID);
			}
		}

		public void Clear()
		{
			IDataBaseTrendStorage container = Container as IDataBaseTrendStorage;
			if (container != null)
			{
				if (container.GetTrendPointsCount(ID, m_attributeType) < 1)
				{
					return;
				}

				container.ClearPoints(ID);
				// Null makes the next append reload the last timestamp from the container.
				m_lastPointTimeStamp = null;
			}
		}

		/// <summary>
		/// Returns an empty list on every path; the point count it fetches is not used.
		/// </summary>
		public List<DateTime> GetNextIntervalStartTimeStamp(DateTime startTime, DateTime endTime, int count, bool includeBounds)
		{
			var points = new List<DateTime>();
			var container = Container as IDataBaseTrendStorage;
			if (container != null)
			{
				container.GetTrendPointsCount(ID, m_attributeType);
				return points;
			}

			return points;
		}

		/// <summary>
		/// Used as the size-check delegate for the constraints. Example: a FileSize of 2 gives a
		/// limit of 2,097,152, which is compared with the storage length. Errors are logged and
		/// treated as within the limit.
		/// </summary>
		bool CheckFileSize()
		{
			try
			{
				IDataBaseTrendStorage storage = Container as IDataBaseTrendStorage;
				if (storage != null)
				{
					int length = storage.GetStorageLength();
					long maxKb = (long)FileSize * 1024 * 1024;

					return length > maxKb;
				}

				return false;
			}
			catch (Exception error)
			{
				HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0, new object[] { string.Format(Strings.CheckFileSizeError, ID), error });
				return false;
			}
		}

		/// <summary>
		/// Returns valuesCount unchanged; entrySize does not affect the result.
		/// </summary>
		int GetPossibleValuesCount(int entrySize, int valuesCount)
		{
			Constraints.CheckNotNull(entrySize, "entrySize");
			Constraints.CheckNotNull(valuesCount, "valuesCount");

			try
			{
				return valuesCount;
			}
			catch (Exception error)
			{
				HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0, new object[] { string.Format(Strings.CheckFileSizeError, ID), error });
				return -1;
			}
		}

		#endregion

		public TrendDataBaseConstraints<TrendValue<T>> CreateConstraints(ITrendStorageContainer container, string id)
		{
			// With no positive FileSize, no size-check delegate is passed.
			CheckDataBaseSizeConstraint dbSizeContraint = FileSize > 0 ? (CheckDataBaseSizeConstraint)CheckFileSize : null;
			return new TrendDataBaseDepthAndCapacityConstraints<TrendValue<T>>(container, id, m_attributeType, Capacity, DepthConstraint, dbSizeContraint, HistoricalServiceLog.Trace, new GetDataBasePossibleValuesCount(GetPossibleValuesCount));
		}
	}

	/// <summary>
	/// Marked serializable because the file cache stores these values with BinaryFormatter. The
	/// timestamp is built from ticks with UTC kind.
	/// </summary>
	[Serializable]
	public struct TrendValue<T> : ITimed
	{
		DateTime m_timeStamp;
		readonly int m_quality;
		readonly T m_value;

		/// <summary>
		/// Stamps the value with the current UTC time and a quality of 192.
		/// </summary>
		public TrendValue(T value)
			: this(DateTime.UtcNow.Ticks, 192, value)
		{
		}

		public TrendValue(long timeStamp, int quality, T value)
		{
			m_timeStamp = new DateTime(timeStamp, DateTimeKind.Utc);
			m_quality = quality;
			m_value = value;
		}

		public int Quality
		{
			get { return m_quality; }
		}

		public T Value
		{
			get { return m_value; }
		}

		/// <summary>
		/// The timestamp ticks become LastChangingTime.
		/// </summary>
		public AttributeValue ToAttributeValue()
		{
			return new AttributeValue(m_value)
			{
				LastChangingTime = m_timeStamp.Ticks,
				Quality = m_quality
			};
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.AppendFormat(string.Format("{0}:{1}; ", Strings.TimeStamp, ToStringTimeStamp()));
			sb.AppendFormat(string.Format("{0}:{1}; ", Strings.Quality, Clients.OPCHDAClient.OPCHDAQualityUtilities.GetHDAQualityVisibleName(m_quality)));
			sb.Append(string.Format("{0}:{1}; ", Strings.Value, m_value));
			return sb.ToString();
		}

		string ToStringTimeStamp()
		{
			// Shows the stored time as it is, followed by the same time converted to local time.
			return m_timeStamp.ToString("dd.MM.yyyy HH:mm:ss.fff") + " LocalTime:" + m_timeStamp.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss.fff");
		}

		#region ITimed Members

		/// <summary>
		/// The setter stores the value as given and does not force its Kind to UTC.
		/// </summary>
		public DateTime TimeStamp
		{
			get
			{
				return m_timeStamp;
			}
			set
			{
				m_timeStamp = value;
			}
		}

		#endregion
	}
}
