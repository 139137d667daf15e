using System;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.TrendData.TrendPenReaders;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.TrendData
{
	/// <summary>
	/// Reads trend pen data from history manager in synchronous or asynchronous mode.
	/// </summary>
	sealed class TrendPenReader : IDisposable
	{
		#region Implementation
		/// <summary>
		/// Gets a value that indicates whether this instance is opened.
		/// </summary>
		public bool IsOpen
		{
			get { return m_reader.IsOpen; }
		}

		/// <summary>
		/// Opens specified trend pen on specified history manager.
		/// </summary>
		/// <param name="manager">The history manager to open pen data on.</param>
		/// <param name="owner">The owner object for the trend pen. Usually, <see cref="CommonTrend.CommonTrend"/> instance.</param>
		/// <param name="penSource">The trend pen source settings.</param>
		/// <returns><b>True</b> if the history manager provides trend pen data; otherwise, <b>false</b>.</returns>
		public bool Open(IHistoricalManager manager, object owner, PenSourceInfo penSource)
		{
			if (manager == null)
				throw new System.ArgumentNullException("manager");
			if (owner == null)
				throw new System.ArgumentNullException("owner");
			if (penSource == null)
				throw new System.ArgumentNullException("penSource");
			if (!penSource.Binding.IsBinding)
				throw new System.ArgumentException(Resources.Strings.TrendPenNotBound);

			// The owner decides the mode: only an owner implementing ITrendQueryState with IsAsync
			// set gets the asynchronous reader; every other owner reads synchronously.
			ITrendQueryState threadContext = owner as ITrendQueryState;
			if (threadContext != null && threadContext.IsAsync)
				m_reader = new AsyncPenReader();
			else
				m_reader = new SyncPenReader();
			// A second Open replaces the previous reader without disposing it.
			return m_reader.Open(manager, owner, penSource);
		}
		/// <summary>
		/// Reads raw trend pen data in order of timestamps.
		/// </summary>
		/// <param name="startTime">A start time to read.</param>
		/// <param name="endTime">An end time to read.</param>
		/// <param name="count">A maximum number of values to read.</param>
		/// <param name="includeBounds">A value indicating whether values bounds (i.e values exactly at 
		/// time bounds) should be returned too.</param>
		/// <returns>An array of read attribute values.</returns>
		public Ralvatix.Tools.AttributeValue[] ReadRaw(System.DateTime startTime, System.DateTime endTime, int count, bool includeBounds)
		{
			// Open must have been called first; before that the reader is null and this throws, as
			// do IsOpen and Dispose.
			return m_reader.ReadRaw(startTime, endTime, count, includeBounds);
		}
		/// <summary>
		/// Releases all unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			m_reader.Dispose();
		}
		#endregion

		#region Private implementation
		private IPenReader m_reader;
		#endregion
	}
}
