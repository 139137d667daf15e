using System;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

namespace Ralvatix.ObjectModel.HistoricalService.SyncReaders
{
	/// <summary>
	/// Lets a consumer mark its own view as disposed without disposing the shared source reader.
	/// </summary>
	sealed class HistorySyncReaderWrapper : IHistorySyncReader
	{
		public HistorySyncReaderWrapper(IHistorySyncReader source)
		{
			m_source = source;
		}
		#region IHistorySyncReader Members
		/// <summary>
		/// Gets a value that indicates whether this instance is disposed.
		/// </summary>
		public bool IsDisposed
		{
			// Reports disposed if either this wrapper was disposed or the underlying source was.
			get { return m_disposed || m_source.IsDisposed; }
		}
		/// <summary>
		/// Reads raw data.
		/// </summary>
		/// <param name="startTime">The start time.</param>
		/// <param name="endTime">The end time.</param>
		/// <param name="isReturnBounds">if set to <c>true</c> [is return bounds].</param>
		/// <param name="attributes">The attributes.</param>
		public void ReadRaw(DateTime startTime, DateTime endTime, bool isReturnBounds, out Ralvatix.Tools.AttributeValue[] attributes)
		{
			// Passes a count of 0, the value this overload uses to request reading without a count
			// limit.
			ReadRaw(startTime, endTime, 0, isReturnBounds, out attributes);
		}
		/// <summary>
		/// Reads the raw.
		/// </summary>
		/// <param name="startTime">The start time.</param>
		/// <param name="endTime">The end time.</param>
		/// <param name="count">The count.</param>
		/// <param name="isReturnBounds">if set to <c>true</c> [is return bounds].</param>
		/// <param name="attributes">The attributes.</param>
		public void ReadRaw(DateTime startTime, DateTime endTime, int count, bool isReturnBounds, out Ralvatix.Tools.AttributeValue[] attributes)
		{
			m_source.ReadRaw(startTime, endTime, count, isReturnBounds, out attributes);
		}
		#endregion

		#region IDisposable Members
		public void Dispose()
		{
			// Only sets the flag; the source is not disposed and ReadRaw still forwards after
			// this.
			m_disposed = true;
		}
		#endregion
		#region Private implementation
		private bool m_disposed;
		private readonly IHistorySyncReader m_source;
		#endregion
	}
}
