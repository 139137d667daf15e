using System;

using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;


namespace Ralvatix.ObjectModel.AlarmService.Wrappers
{
	#region class EventRegistratorSuppressDisposeWrapper

	/// <summary> Wрapper, прокси класс. </summary>
	/// <remarks> ADD 20/2/2009. </remarks>
	internal sealed class EventRegistratorSuppressDisposeWrapper : IEventRegistrator
	{
		#region Data

		/// <summary>
		/// The registrator is shared; this wrapper lets a user call Dispose without ending it for
		/// other users.
		/// </summary>
		private IEventRegistrator m_eventRegistrator;

		#endregion

		#region IEventRegistrator Members

		public void Dispose()
		{
			// Only the reference is dropped; later calls through this wrapper throw
			// NullReferenceException.
			m_eventRegistrator = null;
		}

		/// <summary> Registers the simple event. </summary>
		/// <remarks> ADD 20/2/2009. </remarks>
		/// <param name="time">        Время, подлежащее приему. </param>
		/// <param name="message">     The сообщение, подлежащее обработке. </param>
		/// <param name="severity">    Степень тяжести события. </param>
		/// <param name="source">      Источник, подлежащий приему. </param>
		/// <param name="eventCategory"> Категория события. </param>
		public void RegisterSimpleEvent(String source, DateTime time, int eventCategory, int severity, String message)
		{
			// Every member forwards unchanged with no checks of its own; validation is left to the
			// wrapped registrator.
			m_eventRegistrator.RegisterSimpleEvent(source, time, eventCategory, severity, message);
		}

		/// <summary> Registers the tracking event. </summary>
		/// <remarks> ADD 20/2/2009. </remarks>
		/// <param name="actorID">     Имя пользователя, вызвавшего событие. </param>
		/// <param name="time">        Время, подлежащее приему. </param>
		/// <param name="message">     The сообщение, подлежащее обработке. </param>
		/// <param name="severity">    Степень тяжести события. </param>
		/// <param name="source">      Источник, подлежащий приему. </param>
		/// <param name="eventCategory"> Категория события. </param>
		public void RegisterTrackingEvent(String source, DateTime time, int eventCategory, int severity, String message, String actorID)
		{
			m_eventRegistrator.RegisterTrackingEvent(source, time, eventCategory, severity, message, actorID);
		}

		/// <summary> Registers the condition event. </summary>
		/// <remarks> ADD 20/2/2009. </remarks>
		/// <param name="actorID">     Имя пользователя, вызвавшего событие. </param>
		/// <param name="time">        Время, подлежащее приему. </param>
		/// <param name="message">     The сообщение, подлежащее обработке. </param>
		/// <param name="severity">    Степень тяжести события. </param>
		/// <param name="source">      Источник, подлежащий приему. </param>
		/// <param name="eventCategory">  Категория события. </param>
		/// <param name="groupId">        Идентификатор группы для группировки событий. </param>
		/// <param name="subConditionName"> Дополнительные условия. </param>
		/// <param name="conditionName"> Название условия. </param>
		/// <param name="changeMask">    Зеркально маскируемая смена. </param>
		/// <param name="newState">      Новое состояние. </param>
		/// <param name="quality">       Качество тега. </param>
		/// <param name="ackRequired">        If true, требуется confirmation. </param>
		/// <param name="activeTime">     Текущее время. </param>
		/// <param name="cookie">         Идентификатор события. </param>
		public void RegisterConditionEvent(String source, DateTime time, int eventCategory, int severity, int groupId, 
			String message, String conditionName, String subConditionName, 
			ChangeMask changeMask, NewState newState, int quality, Boolean ackRequired, DateTime activeTime, 
			int cookie, String actorID)
		{
			// All fifteen arguments pass through in the same order, so the parameter order here
			// must match the interface.
			m_eventRegistrator.RegisterConditionEvent(source, time, eventCategory, severity, groupId, message, conditionName, subConditionName, changeMask, newState, quality, ackRequired, activeTime, cookie, actorID);
		}
		/// <summary> Registers the event. </summary>
		/// <remarks> 28.12.2015. </remarks>
		/// <param name="eventNotification"> The event notification to process. </param>
		public void RegisterEvent(IEventNotification eventNotification)
		{
			m_eventRegistrator.RegisterEvent(eventNotification);
		}

		/// <summary> Inserts the events. </summary>
		/// <remarks> ADD 20/2/2009. </remarks>
		/// <param name="eventNotifications"> The eventnotifications to process. </param>
		public void InsertEvents(IEventNotification[] eventNotifications)
		{
			// The array passes through as is, so null or empty handling is the wrapped
			// registrator's.
			m_eventRegistrator.InsertEvents(eventNotifications);
		}

		#endregion

		#region Constructors

		public EventRegistratorSuppressDisposeWrapper(IEventRegistrator eventRegistrator)
		{
			// Null is rejected up front so the forwarding members need no check before Dispose.
			Constraints.CheckNotNull(eventRegistrator, "eventRegistrator");
			m_eventRegistrator = eventRegistrator;
		}

		#endregion

	}

	#endregion
}
