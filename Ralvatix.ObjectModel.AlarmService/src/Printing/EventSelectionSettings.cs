/*
 * Holds how events are chosen for printing: a fetching mode, a start and end time, and a count of
 * the latest events, each exposed as a read-write property with no validation; Clone returns a
 * member-wise copy.
 */
using System;

namespace Ralvatix.ObjectModel.AlarmService.Printing
{
	internal class EventSelectionSettings : ICloneable
	{
		#region Fields

		private EventFetchingType m_fetchingType;
		private DateTime m_startTime;
		private DateTime m_endTime;
		private Int32 m_lastCount;

		#endregion

		#region Constructors

		/// <summary>
		/// Defaults: the window mode, the hour ending at construction time, and the last 100
		/// events.
		/// </summary>
		public EventSelectionSettings()
		{
			m_fetchingType = EventFetchingType.VisibleInWindow;
			m_endTime = DateTime.Now;
			m_startTime = m_endTime - new TimeSpan(1, 0, 0);
			m_lastCount = 100;
		}

		#endregion

		public EventFetchingType FetchingType
		{
			get { return m_fetchingType; }
			set { m_fetchingType = value; }
		}

		public DateTime StartTime
		{
			get { return m_startTime; }
			set { m_startTime = value; }
		}

		public DateTime EndTime
		{
			get { return m_endTime; }
			set { m_endTime = value; }
		}

		public Int32 LastCount
		{
			get { return m_lastCount; }
			set { m_lastCount = value; }
		}

		#region ICloneable Members

		/// <summary>
		/// MemberwiseClone copies the field values into a new object of the same type.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion
	}
}
