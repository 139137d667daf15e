using System;

using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;


namespace Ralvatix.ObjectModel.AlarmService.Wrappers
{
	#region class SyncReaderSuppressDisposeWrapper
	
	/// <summary> Wрapper, прокси класс. </summary>
	/// <remarks> ADD 20/2/2009. </remarks>
	internal sealed class SyncReaderSuppressDisposeWrapper : IEventSyncReader
	{
		/// <summary>
		/// Shared reader; this wrapper only borrows it and never disposes it.
		/// </summary>
		private IEventSyncReader m_syncReader;
	
		#region IEventSyncReader Members

		public void Dispose()
		{
			// Clearing the field keeps the shared reader alive for its other users; calls after
			// this throw NullReferenceException.
			m_syncReader = null;
		}

		/// <summary> Reads the events. </summary>
		/// <remarks> ADD 20/2/2009. </remarks>
		/// <param name="filters"> Фильтров, подлежащих проверке. </param>
		/// <param name="count">   Сколько количество объектов каждого типа (Events, Sounds) надо возвратить. </param>
		/// <param name="endTime">     Конечное время. </param>
		/// <param name="includeBounds">   A Boolean to process. </param>
		/// <param name="startTime">   Начальное время. </param>
		/// <returns> An array of IEventNotification. </returns>
		public IEventNotification[] ReadEvents(DateTime startTime, DateTime endTime, Int32 count, Boolean includeBounds, IEventNotificationFilter[] filters)
		{
			// Results and exceptions come straight from the wrapped reader, with no catch here.
			return m_syncReader.ReadEvents(startTime, endTime, count, includeBounds, filters);
		}
		public DateTime[] ReadEventTimeStamps(DateTime startTime, DateTime endTime, Int32 count, Boolean includeBounds, IEventNotificationFilter[] filters)
		{
			return m_syncReader.ReadEventTimeStamps(startTime, endTime, count, includeBounds, filters);
		}
		
		public DateTime GetLatestEventTimeStamp()
		{
			// No null check here, unlike AsyncReaderWrapper, which returns a default time after
			// Dispose.
			return m_syncReader.GetLatestEventTimeStamp();
		}

		#endregion

		#region Constructors

		/// <summary> Initializes a new instance of the <see cref="Ralvatix.ObjectModel.AlarmService.Wrappers.SyncReaderSuppressDisposeWrapper"/> class. </summary>
		/// <remarks> ADD 20/2/2009. </remarks>
		/// <param name="syncReader"> The IEventSyncReader to process. </param>
		public SyncReaderSuppressDisposeWrapper(IEventSyncReader syncReader)
		{
			// Null is rejected at construction, so only Dispose can leave the field empty.
			Constraints.CheckNotNull(syncReader, "syncReader");
			m_syncReader = syncReader;
		}

		#endregion
	}

	#endregion
}
