/*
 * Passes every reader call straight to a wrapped IEventAsyncReader, but its Dispose only drops the
 * reference and never disposes the wrapped reader. The wrapped reader's lifetime therefore stays
 * with whoever created it. After Dispose the field is null, so later calls have no reader to
 * forward to.
 */
using System;
using System.Collections.Generic;

using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;


namespace Ralvatix.ObjectModel.AlarmService.Wrappers
{
	#region AsyncReaderSuppressDisposeWrapper

	/// <summary> Wрapper, прокси класс. </summary>
	/// <remarks> ADD 20/2/2009. </remarks>
	internal sealed class AsyncReaderSuppressDisposeWrapper : IEventAsyncReader
	{
		#region IEventAsyncSyncReader Members

		/// <summary>
		/// Set once by the constructor and cleared by Dispose.
		/// </summary>
		private IEventAsyncReader m_asyncReader;

		public void Dispose()
		{
			// The wrapped reader is left open for its other holders.
			m_asyncReader = null;
		}
		
		public IAsyncResult BeginReadEvents(DateTime startTime, DateTime endTime, Int32 count, Boolean includeBounds, IEventNotificationFilter[] filters, AsyncCallback callback, Object state)
		{
			return m_asyncReader.BeginReadEvents(startTime, endTime, count, includeBounds, filters, callback, state);
		}

		/// <summary>
		/// Expects the IAsyncResult that the wrapped reader's own Begin call returned, since it is
		/// passed through unchanged.
		/// </summary>
		public IList<IEventNotification> EndReadEvents(IAsyncResult result)
		{
			return m_asyncReader.EndReadEvents(result);
		}

		public IAsyncResult BeginReadEventTimeStamps(DateTime startTime, DateTime endTime, Int32 count, Boolean includeBounds, IEventNotificationFilter[] filters, AsyncCallback callback, Object state)
		{
			return m_asyncReader.BeginReadEventTimeStamps(startTime, endTime, count, includeBounds, filters, callback, state);
		}

		public IList<DateTime> EndReadEventTimeStamps(IAsyncResult result)
		{
			return m_asyncReader.EndReadEventTimeStamps(result);
		}
		
		public DateTime GetLatestEventTimeStamp()
		{
			// This is the only forwarding member that checks for a cleared reader before calling
			// it.
			Constraints.CheckNotNull(m_asyncReader, "m_asyncReader");
			return m_asyncReader.GetLatestEventTimeStamp();
		}
		
		#endregion

		#region Constructors

		/// <summary> Initializes a new instance of the <see cref="Ralvatix.ObjectModel.AlarmService.Wrappers.AsyncReaderSuppressDisposeWrapper"/> class. </summary>
		/// <remarks> ADD 20/2/2009. </remarks>
		/// <param name="asyncReader"> The IEventAsyncReader to process. </param>
		public AsyncReaderSuppressDisposeWrapper(IEventAsyncReader asyncReader)
		{
			// A null reader is rejected here, so forwarding works from construction until Dispose.
			Constraints.CheckNotNull(asyncReader, "asyncReader");
			m_asyncReader = asyncReader;
		}

		#endregion

	}

	#endregion
}
