/*
 * Wraps an event so that printing gets a text and a background colour with it, and forwards every
 * event member to the wrapped instance. TimeStamp is the only member that can be written, and the
 * write goes through to the wrapped event, so the caller and the wrapper see the same value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel.AlarmService.Printing
{
	/// <summary>
	/// An event as it is printed: the event itself with the colours of its event type.
	/// </summary>
	internal sealed class UserEventForPrint : IEventNotification
	{
		/// <summary>
		/// Holds the reference as given, so reads always show the current state of the wrapped
		/// event.
		/// </summary>
		private readonly IEventNotification m_event;

		/// <summary>
		/// There is no null check here: a null event is accepted and fails with
		/// NullReferenceException on the first member read.
		/// </summary>
		public UserEventForPrint(IEventNotification eventNotification, Color textColor, Color backColor)
		{
			m_event = eventNotification;
			TextColor = textColor;
			BackColor = backColor;
		}

		public Color TextColor { get; private set; }

		public Color BackColor { get; private set; }

		public DateTime TimeStamp
		{
			get { return m_event.TimeStamp; }
			set { m_event.TimeStamp = value; }
		}

		public object ClientHandle { get { return m_event.ClientHandle; } }
		public string SourceID { get { return m_event.SourceID; } }
		public DateTime Time { get { return m_event.Time; } }
		public string Message { get { return m_event.Message; } }
		public EventType EventType { get { return m_event.EventType; } }
		public int EventCategory { get { return m_event.EventCategory; } }
		public string EventCategoryName { get { return m_event.EventCategoryName; } }
		public int Severity { get { return m_event.Severity; } }
		public string ConditionName { get { return m_event.ConditionName; } }
		public string SubConditionName { get { return m_event.SubConditionName; } }
		public List<EventAttribute> Attributes { get { return m_event.Attributes; } }
		public ChangeMask ChangeMask { get { return m_event.ChangeMask; } }
		public NewState NewState { get { return m_event.NewState; } }
		public int Quality { get { return m_event.Quality; } }
		public bool AckRequired { get { return m_event.AckRequired; } }
		public DateTime ActiveTime { get { return m_event.ActiveTime; } }
		public int Cookie { get { return m_event.Cookie; } }
		public string ActorID { get { return m_event.ActorID; } }
		public int EventGroup { get { return m_event.EventGroup; } }

		/// <summary>
		/// Wraps m_event.Clone() rather than m_event itself, and keeps the same two colours, so the
		/// new wrapper does not forward to the source event.
		/// </summary>
		public object Clone()
		{
			return new UserEventForPrint((IEventNotification)m_event.Clone(), TextColor, BackColor);
		}
	}
}
