using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources;

[assembly: InternalsVisibleTo("Ralvatix.ObjectModel.AlarmService")]

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
	/// <summary>
	/// Класс предназначен для обращения к сервису сигнализации
	/// </summary>
	public static class AlarmServiceHelper
	{
		/// <summary>
		/// Set only through InitializeHelper. While it stays null every public method writes a
		/// warning trace and returns without throwing, and ReadEvents returns an empty array.
		/// </summary>
		private static IAlarmServiceHelper1 m_helper;

		/// <summary>
		/// Инициализация помошника
		/// </summary>
		/// <param name="helper"></param>
		internal static void InitializeHelper(IAlarmServiceHelper1 helper)
		{
			// A null argument is accepted and puts the facade back into the state where every call
			// only writes a warning. Nothing here locks around the field, so a call running on
			// another thread at the same moment can see either value.
			m_helper = helper;
		}

		/// <summary>
		/// Отправка словарного сообщения в протокол событий
		/// Этот метод используется только для поддержки старых скриптов
		/// Вместо него для обратной совместимости используется метод IAlarmServiceHelper::SendEvent() вызывается из IAlarmServiceHelper1 через AlarmServiceHelper.
		/// </summary>
		/// <param name="sender">Отправитель сообщения</param>
		/// <param name="tagName">Имя тэга</param>
		/// <param name="attributeName">Имя атрибута тэга</param>
		/// <param name="messageIdInDictionary">Номер события в словаре</param>
		/// <param name="data">Дополнительные данные</param>
		[Obsolete("Этот метод используется только для поддержки старых скриптов.")]
		public static void SendEvent(Object sender, string tagName, string attributeName, int messageIdInDictionary, params object[] data)
		{
			// Only this obsolete overload validates before the null-helper check, so bad arguments
			// throw even when the log module is missing. The other overloads pass their arguments
			// through as given.
			Constraints.CheckNotNull(sender, "sender");
			Constraints.CheckNotNullOrEmpty(tagName, "tagName");
			Constraints.CheckNotNullOrEmpty(attributeName, "attributeName");
			Constraints.CheckNotNull(data, "data");

			// A missing log module is not treated as an error. The event parameters are put into
			// the warning text so the event that was dropped can still be found in the trace.
			if (m_helper == null)
			{
				var exBuilder = new System.Text.StringBuilder();
				exBuilder.AppendLine("Не удалось отправить словарное событие в протокол событий, так как модуль Протокол событий отсутствует");
				exBuilder.Append("Параметры события: объект - ");
				exBuilder.Append(sender);
				exBuilder.Append(" , тег - ");
				exBuilder.Append(tagName);
				exBuilder.Append(" , атрибут - ");
				exBuilder.Append(attributeName);
				exBuilder.Append(" , номер события в словаре - ");
				exBuilder.Append(messageIdInDictionary);
				exBuilder.Append(" , дополнительные данные - ");
				// StringBuilder.Append(object) calls ToString on the array, so this writes the
				// array type name, not the individual values.
				exBuilder.Append(data);
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(exBuilder.ToString()));
				return;
			}
			// Failures from the log module are traced under the "AlarmService" source and then
			// rethrown unchanged. The missing-module warning above goes to "ObjectModel" instead.
			try
			{
				m_helper.SendEvent(sender, tagName, attributeName, messageIdInDictionary, data);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Отправка пользовательского события в протокол событий
		/// Этот метод используется только для поддержки старых скриптов
		/// Вместо него для обратной совместимости используется метод IAlarmServiceHelper::SendEvent() вызывается из IAlarmServiceHelper1 через AlarmServiceHelper.
		/// </summary>
		/// <param name="sender">Отправитель сообщения</param>
		/// <param name="tagName">Имя тэга</param>
		/// <param name="attributeName">Имя атрибута тэга</param>
		/// <param name="typeId">Тип сообщения</param>
		/// <param name="severity">Уровень серьезности</param>
		/// <param name="message">Текст сообщения</param>
		/// <param name="data">Дополнительные данные</param>
		[Obsolete("Этот метод используется только для поддержки старых скриптов.")]
		public static void SendUserEvent(Object sender, String tagName, String attributeName, int typeId, Int32 severity, String message, params object[] data)
		{
			// Unlike SendEvent, this overload checks no arguments, so null or empty values go
			// straight on to the helper.
			if (m_helper == null)
			{
				var exBuilder = new System.Text.StringBuilder();
				exBuilder.AppendLine("Не удалось отправить пользовательское событие в протокол событий, так как модуль Протокол событий отсутствует");
				exBuilder.Append("Параметры события: объект - ");
				exBuilder.Append(sender);
				exBuilder.Append(" , тег - ");
				exBuilder.Append(tagName);
				exBuilder.Append(" , атрибут - ");
				exBuilder.Append(attributeName);
				exBuilder.Append(" , тип сообщения - ");
				exBuilder.Append(typeId);
				exBuilder.Append(" , уровень серьезности - ");
				exBuilder.Append(severity);
				exBuilder.Append(" , текст сообщения - ");
				exBuilder.Append(message);
				exBuilder.Append(" , дополнительные данные - ");
				exBuilder.Append(data);
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(exBuilder.ToString()));
				return;
			}
			try
			{
				m_helper.SendUserEvent(sender, tagName, attributeName, typeId, severity, message, data);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Вставка событий в протокол событий
		/// </summary>
		/// <param name="client">Клиент вызывающий, выступающий в роли контекста для передачи событий сервису</param>
		/// <param name="eventNotifications">Информационное сообщение о событии</param>
		public static void InsertEvents(object client, IEventNotification[] eventNotifications)
		{
			// A null or empty eventNotifications array is passed on as it is. How it is handled is
			// left to the helper.
			if (null == m_helper)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception( Strings.CannotFindAlarmService ));
				return;
			}
			try
			{
				m_helper.InsertEvents(client, eventNotifications);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Отправить словарное событие в отдельную таблицу трассировки действий операторов
		/// </summary>
		/// <param name="sender">Отправитель сообщения</param>
		/// <param name="source">Имя источника события</param>
		/// <param name="messageIdInDictionary">Номер форматной строки в словаре</param>
		/// <param name="actorID">Идентификатор пользователя</param>
		/// <param name="data">Дополнительные параметры</param>
		public static void SendTrackingEvent(object sender, string source, int messageIdInDictionary, string actorID, params object[] data)
		{
			// source and actorID are not part of the warning text. Only the sender, the dictionary
			// number and the data array are written.
			if (m_helper == null)
			{
				var exBuilder = new System.Text.StringBuilder();
				exBuilder.AppendLine("Не удалось отправить пользовательское событие в протокол событий, так как модуль Протокол событий отсутствует");
				exBuilder.Append("Параметры события: объект - ");
				exBuilder.Append(sender);
				exBuilder.Append(" , номер форматной строки в словаре - ");
				// The invariant culture keeps the number in the trace free of culture-specific
				// formatting, whatever the current thread culture is.
				exBuilder.Append(messageIdInDictionary.ToString(System.Globalization.CultureInfo.InvariantCulture));
				exBuilder.Append(" , дополнительные данные - ");
				exBuilder.Append(data);
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(exBuilder.ToString()));
				return;
			}
			try
			{
				m_helper.SendTrackingEvent(sender, source, messageIdInDictionary, actorID, data);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}

		}

		/// <summary>
		/// Передать в модуль протоколирования информационное сообщение о событии
		/// </summary>
		/// <param name="client">Клиент вызывающий, выступающий в роли контекста для передачи событий сервису</param>
		/// <param name="source">Источник события</param>
		/// <param name="eventCategory">Категория события</param>
		/// <param name="severity">Уровень серьезности события</param>
		/// <param name="groupId">Идентификатор группы событий</param>
		/// <param name="message">Текст сообщения о событии</param>
		public static void SendSimpleEvent(object client, string source, int eventCategory, int severity, int groupId, string message)
		{
			if (null == m_helper)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(Strings.CannotFindAlarmService));
				return;
			}
			try
			{
				m_helper.SendSimpleEvent( client, source, eventCategory, severity, groupId, message );
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Передать в модуль протоколирования информационное сообщение о событии
		/// </summary>
		/// <param name="client">Клиент вызывающий, выступающий в роли контекста для передачи событий сервису</param>
		/// <param name="source">Источник события</param>
		/// <param name="eventCategory">Категория события</param>
		/// <param name="severity">Уровень серьезности события</param>
		/// <param name="message">Текст сообщения о событии</param>
		public static void SendSimpleEvent(object client, string source, int eventCategory, int severity, string message)
		{
			if (null == m_helper)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(Strings.CannotFindAlarmService));
				return;
			}
			try
			{
				m_helper.SendSimpleEvent( client, source, eventCategory, severity, message );
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}
		
		/// <summary>
		/// Передать в модуль протоколирования информационное сообщение о событии
		/// </summary>
		/// <param name="client">Клиент вызывающий, выступающий в роли контекста для передачи событий сервису</param>
		/// <param name="source">Источник события</param>
		/// <param name="eventCategory">Категория события</param>
		/// <param name="severity">Уровень серьезности события</param>
		/// <param name="groupId">Идентификатор группы событий</param>
		/// <param name="timestamp">Метка времени исходного сообщения</param>
		/// <param name="message">Текст сообщения о событии</param>
		public static void SendSimpleEventEx(object client, string source, int eventCategory, int severity, int groupId, DateTime timestamp, string message)
		{
			if (null == m_helper)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(Strings.CannotFindAlarmService));
				return;
			}
			try
			{
				m_helper.SendSimpleEventEx(client, source, eventCategory, severity, groupId, timestamp, message);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Передать в модуль протоколирования информационное сообщение о событии
		/// </summary>
		/// <param name="client">Клиент вызывающий, выступающий в роли контекста для передачи событий сервису</param>
		/// <param name="source">Источник события</param>
		/// <param name="eventCategory">Категория события</param>
		/// <param name="severity">Уровень серьезности события</param>
		/// <param name="timestamp">Метка времени исходного сообщения</param>
		/// <param name="message">Текст сообщения о событии</param>
		public static void SendSimpleEventEx(object client, string source, int eventCategory, int severity, DateTime timestamp, string message)
		{
			if (null == m_helper)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(Strings.CannotFindAlarmService));
				return;
			}
			try
			{
				m_helper.SendSimpleEventEx(client, source, eventCategory, severity, timestamp, message);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <param name="client">Клиент вызывающий, выступающий в роли контекста для передачи событий сервису</param>
		/// <param name="source">Источник события</param>
		/// <param name="messageIdInDictionary">Номер форматной строки в словаре</param>
		/// <param name="data">Дополнительные параметры</param>
		public static void SendSimpleEvent(object client, string source, int messageIdInDictionary, params object[] data)
		{
			if (null == m_helper)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(Strings.CannotFindAlarmService));
				return;
			}
			try
			{
				m_helper.SendSimpleEvent( client, source, messageIdInDictionary, data );
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Передать в модуль протоколирования информационное сообщение о событии
		/// </summary>
		/// <param name="client">Клиент вызывающий, выступающий в роли контекста для передачи событий сервису</param>
		/// <param name="source">Источник события</param>
		/// <param name="eventCategory">Категория события</param>
		/// <param name="severity">Уровень серьезности события</param>
		/// <param name="groupId">Идентификатор группы событий</param>
		/// <param name="message">Текст сообщения о событии</param>
		/// <param name="actorID">Идентификатор пользователя, инициировашего действие</param>
		public static void SendTrackingEvent(object client, string source, int eventCategory, int severity, int groupId, string message, string actorID)
		{
			if (null == m_helper)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(Strings.CannotFindAlarmService));
				return;
			}
			try
			{
				m_helper.SendTrackingEvent( client, source, eventCategory, severity, groupId, message, actorID );
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Передать в модуль протоколирования информационное сообщение о событии
		/// </summary>
		/// <param name="client">Клиент вызывающий, выступающий в роли контекста для передачи событий сервису</param>
		/// <param name="source">Источник события</param>
		/// <param name="eventCategory">Категория события</param>
		/// <param name="severity">Уровень серьезности события</param>
		/// <param name="message">Текст сообщения о событии</param>
		/// <param name="actorID">Идентификатор пользователя, инициировашего действие</param>
		public static void SendTrackingEvent(object client, string source, int eventCategory, int severity, string message, string actorID)
		{
			if (null == m_helper)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(Strings.CannotFindAlarmService));
				return;
			}
			try
			{
				m_helper.SendTrackingEvent( client, source, eventCategory, severity, message, actorID );
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}
		
		/// <summary>
		/// Отправка события
		/// </summary>
		/// <param name="client">Клиент</param>
		/// <param name="tagName">Имя тэга</param>
		/// <param name="attributeName">Имя атрибута тэга</param>
		/// <param name="messageId">Номер события в словаре</param>
		/// <param name="data">Данные, подерживаемые словарём</param>
		public static void SendTrackingEvent(Object client, String tagName, String attributeName, int messageId, params object[] data)
		{
			if (null == m_helper)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(Strings.CannotFindAlarmService));
				return;
			}
			
			try
			{
				m_helper.SendTrackingEvent(client, tagName, attributeName, messageId, data);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <param name="client">Клиент вызывающий, выступающий в роли контекста для передачи событий сервису</param>
		/// <param name="source">Источник события</param>
		/// <param name="eventCategory">Категория события</param>
		/// <param name="severity">Уровень серьезности события</param>
		/// <param name="message">Текст сообщения о событии</param>
		/// <param name="actorID">Идентификатор пользователя, инициировашего действие</param>
		/// <param name="oldvalue">Старое значение</param>
		/// <param name="newvalue">Новое значение</param>
		public static void SendTrackingAttributeValue(object client, string source, int eventCategory, int severity, string message, string actorID, object oldvalue, object newvalue)
		{
			// Values that are not both AttributeValue are dropped silently, with no trace. This
			// also applies when the log module is present.
			if ( null == oldvalue || null == newvalue || !(oldvalue is AttributeValue) || !(newvalue is AttributeValue) )
			{
				return;
			}
			
			var oldVal = (AttributeValue)oldvalue;
			var newVal = (AttributeValue)newvalue;
			
			// A change is only recorded when the values really differ. For example, writing 5 over
			// 5 produces no tracking event. oldvalue and newvalue themselves are never passed to
			// the helper.
			if( oldVal.Equals( newVal ) )
			{
				return;
			}
			
			// The helper check comes after the value checks, so an unchanged value returns before
			// any missing-module warning is written.
			if (null == m_helper)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(Strings.CannotFindAlarmService));
				return;
			}
			try
			{
				m_helper.SendTrackingEvent( client, source, eventCategory, severity, message, actorID );
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <param name="client">Клиент вызывающий, выступающий в роли контекста для передачи событий сервису</param>
		/// <param name="source">Источник события</param>
		/// <param name="eventCategory">Категория события</param>
		/// <param name="severity">Уровень серьезности события</param>
		/// <param name="groupId">Идентификатор группы событий</param>
		/// <param name="message">Текст сообщения о событии</param>
		/// <param name="actorID">Идентификатор пользователя, инициировашего действие</param>
		/// <param name="oldvalue">Старое значение</param>
		/// <param name="newvalue">Новое значение</param>
		public static void SendTrackingAttributeValue(object client, string source, int eventCategory, int severity, int groupId, string message, string actorID, object oldvalue, object newvalue)
		{
			// Same filtering as the overload without groupId. Non-AttributeValue or equal values
			// return with no event and no trace.
			if ( null == oldvalue || null == newvalue || !(oldvalue is AttributeValue) || !(newvalue is AttributeValue) )
			{
				return;
			}
			
			var oldVal = (AttributeValue)oldvalue;
			var newVal = (AttributeValue)newvalue;
			
			if( oldVal.Equals( newVal ) )
			{
				return;
			}
			
			if (null == m_helper)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(Strings.CannotFindAlarmService));
				return;
			}
			try
			{
				m_helper.SendTrackingEvent( client, source, eventCategory, severity, groupId, message, actorID );
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Читает список событий сигнализации из хранилища по указанным критериям
		/// </summary>
		/// <param name="client">Клиент вызывающий, выступающий в роли контекста для передачи событий сервису</param>
		/// <param name="startTime">Дата и время начала просмотра событий</param>
		/// <param name="endTime">Дата и время окончания просмотра событий</param>
		/// <param name="count">Максимально допустимое число элементов в ответе (0 - нет ограничений)</param>
		/// <param name="filters">Массив фильтров критериев событий, которые подходят под условия поиска</param>
		/// <returns>Список событий сигнализации в соответствии с указанными критериями</returns>
		public static IEventNotification[] ReadEvents(object client, DateTime startTime, DateTime endTime, int count, IEventNotificationFilter[] filters)
		{
			if (null == m_helper)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(Strings.CannotFindAlarmService));
				// A missing log module gives an empty array, never null, so callers can iterate
				// the result without checking for null.
				return new IEventNotification[0];
			}
			try
			{
				return m_helper.ReadEvents(client, startTime, endTime, count, filters);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Читает список событий сигнализации из хранилища по указанным критериям
		/// </summary>
		/// <param name="client">Клиент вызывающий, выступающий в роли контекста для передачи событий сервису</param>
		/// <param name="startTime">Дата и время начала просмотра событий</param>
		/// <param name="endTime">Дата и время окончания просмотра событий</param>
		/// <returns>Список событий сигнализации в соответствии с указанными критериями</returns>
		public static IEventNotification[] ReadEvents(object client, DateTime startTime, DateTime endTime)
		{
			if (null == m_helper)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(Strings.CannotFindAlarmService));
				return new IEventNotification[0];
			}
			try
			{
				// A count of 0 means no limit, and the filters are null, so this reads every event
				// between startTime and endTime.
				return m_helper.ReadEvents(client, startTime, endTime, 0, null);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Печать последних событий по указанным критериям с указанным именем настроек печати
		/// </summary>
		/// <param name="client">Клиент вызывающий, выступающий в роли контекста для передачи событий сервису</param>
		/// <param name="count">Максимально допустимое число элементов в ответе (0 - нет ограничений)</param>
		/// <param name="printSettingsName">Имя настроек печати</param>
		public static void PrintLastEvents(object client, int count, string printSettingsName)
		{
			if (null == m_helper)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception( Strings.CannotFindAlarmService ));
				return;
			}
			try
			{
				m_helper.PrintLastEvents(client, count, printSettingsName);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Печать последних событий по указанным критериям с указанным именем настроек печати
		/// </summary>
		/// <param name="client">Клиент вызывающий, выступающий в роли контекста для передачи событий сервису</param>
		/// <param name="count">Максимально допустимое число элементов в ответе (0 - нет ограничений)</param>
		/// <param name="filters">Массив фильтров критериев событий, которые подходят под условия поиска</param>
		/// <param name="printSettingsName">Имя настроек печати</param>
		public static void PrintLastEvents(object client, int count, IEventNotificationFilter[] filters, string printSettingsName)
		{
			if ( null == m_helper )
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception( Strings.CannotFindAlarmService ));
				return;
			}
			try
			{
				m_helper.PrintLastEvents(client, count, filters, printSettingsName);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Печать всех событий по указанным критериям с указанным именем настроек печати
		/// </summary>
		/// <param name="client">Клиент вызывающий, выступающий в роли контекста для передачи событий сервису</param>
		/// <param name="printSettingsName">Имя настроек печати</param>
		public static void PrintAllEvents(object client, string printSettingsName)
		{
            if( null == m_helper )
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception( Strings.CannotFindAlarmService ));
				return;
			}
			try
			{
				m_helper.PrintAllEvents(client, printSettingsName);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Печать всех событий по указанным критериям с указанным именем настроек печати
		/// </summary>
		/// <param name="client">Клиент вызывающий, выступающий в роли контекста для передачи событий сервису</param>
		/// <param name="filters">Массив фильтров критериев событий, которые подходят под условия поиска</param>
		/// <param name="printSettingsName">Имя настроек печати</param>
		public static void PrintAllEvents(object client, IEventNotificationFilter[] filters, string printSettingsName)
		{
			if( null == m_helper )
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception( Strings.CannotFindAlarmService ));
				return;
			}
			try
			{
				m_helper.PrintAllEvents(client, filters, printSettingsName);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Печать событий с учетом указанных критериев с учетом указанных настроек печати
		/// </summary>
		/// <param name="client">Клиент вызывающий, выступающий в роли контекста для передачи событий сервису</param>
		/// <param name="startTime">Дата и время начала просмотра событий</param>
		/// <param name="endTime">Дата и время окончания просмотра событий</param>
		/// <param name="maxCountLimit">Максимально допустимое число событий в ответе (0 - нет ограничений)</param>
		/// <param name="printSettingsName">Имя настроек печати</param>
		public static void PrintEvents(object client, DateTime startTime, DateTime endTime, int maxCountLimit, string printSettingsName)
		{
			if( null == m_helper )
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception( Strings.CannotFindAlarmService ));
				return;
			}
			try
			{
				((IAlarmServiceHelper)m_helper).PrintEvents(client, startTime, endTime, maxCountLimit, printSettingsName);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Печать событий с учетом указанных критериев с учетом указанных настроек печати
		/// </summary>
		/// <param name="client">Клиент вызывающий, выступающий в роли контекста для передачи событий сервису</param>
		/// <param name="startTime">Дата и время начала просмотра записей</param>
		/// <param name="endTime">Дата и время окончания просмотра записей</param>
		/// <param name="filters">Массив фильтров критериев событий, которые подходят под условия поиска</param>
		/// <param name="maxCountLimit">Максимально допустимое число событий в ответе (0 - нет ограничений)</param>
		/// <param name="printSettingsName">Имя настроек печати</param>
		public static void PrintEvents(object client, DateTime startTime, DateTime endTime, IEventNotificationFilter[] filters, int maxCountLimit, string printSettingsName)
		{
			if( null == m_helper )
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception( Strings.CannotFindAlarmService ));
				return;
			}
			try
			{
				((IAlarmServiceHelper)m_helper).PrintEvents(client, startTime, endTime, filters, maxCountLimit, printSettingsName);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}
		
		/// <summary>
		/// Печать списка событий по указанным настройкам печати
		/// </summary>
		/// <param name="client">Клиент для передачи событий сервису</param>
		/// <param name="events">Массив событий для печати</param>
		/// <param name="printSettingsName">Имя настроек печати</param>
		public static void PrintEvents(object client, IEventNotification[] events, string printSettingsName)
		{
			if( null == m_helper )
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception( Strings.CannotFindAlarmService ));
				return;
			}
			try
			{
				m_helper.PrintEvents(client, events, printSettingsName);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		#region Выгрузка
		/// <summary>
		/// Выгрузка событий из журнала событий за указанный период по настройкам выгрузки
		/// </summary>
		/// <param name="client">Клиент для передачи событий сервису</param>
		/// <param name="exportSettingsName">Имя настроек выгрузки</param>
		/// <param name="startTime">Дата и время начала просмотра документов</param>
		/// <param name="endTime">Дата и время окончания просмотра документов</param>
		/// <param name="filterOptions">Массив фильтров событий, которые подходят под условия поиска</param>
		public static void ExportEvents(object client, string exportSettingsName, DateTime startTime, DateTime endTime, IEventNotificationFilter[] filterOptions)
		{
			Constraints.CheckNotNull(client, "client");
			// The name "printSettingsName" is what an exception reports when exportSettingsName is
			// null or empty.
			Constraints.CheckNotNullOrEmpty(exportSettingsName, "printSettingsName");
			// startTime and endTime are DateTime values and are boxed when passed in, so these
			// checks cannot fail.
			Constraints.CheckNotNull(startTime, "startTime");
			Constraints.CheckNotNull(endTime, "endTime");

			if (m_helper == null)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(Strings.CannotFindAlarmService));
				return;
			}
			try
			{
				m_helper.ExportEvents(client, exportSettingsName, startTime, endTime, filterOptions);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Выгрузка последних N событий из журнала событий 
		/// </summary>
		/// <param name="client">Клиент для передачи событий сервису</param>
		/// <param name="exportSettingsName">Имя настроек выгрузки</param>
		/// <param name="endTime">Конечная дата журнала событий</param>
		/// <param name="eventsCount">Количество событий для выгрузки с конца по порядку</param>
		/// <param name="filterOptions">Массив фильтров событий, которые подходят под условия поиска</param>
		public static void ExportEvents(object client, string exportSettingsName, DateTime endTime, int eventsCount, IEventNotificationFilter[] filterOptions)
		{
			Constraints.CheckNotNull(client, "client");
			Constraints.CheckNotNullOrEmpty(exportSettingsName, "printSettingsName");
			Constraints.CheckNotNull(endTime, "endTime");

			if (m_helper == null)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(Strings.CannotFindAlarmService));
				return;
			}
			try
			{
				m_helper.ExportEvents(client, exportSettingsName, endTime, eventsCount, filterOptions);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Выгрузка отфильтрованных событий выбранного журнала событий 
		/// </summary>
		/// <param name="client">Клиент для передачи событий сервису</param>
		/// <param name="exportSettingsName">Имя настроек выгрузки</param>
		/// <param name="filterOptions">Массив фильтров событий, которые подходят под условия поиска</param>
		public static void ExportEvents(object client, string exportSettingsName, IEventNotificationFilter[] filterOptions)
		{
			Constraints.CheckNotNull(client, "client");
			Constraints.CheckNotNullOrEmpty(exportSettingsName, "printSettingsName");

			if (m_helper == null)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception( Strings.CannotFindAlarmService ));
				return;
			}
			try
			{
				m_helper.ExportEvents( client, exportSettingsName, filterOptions );
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Выгрузка событий, подходящих под указанные критерии выгрузки, указанных форматов, с указанным фильтром событий
		/// </summary>
		/// <param name="client">Клиент для передачи событий сервису</param>
		/// <param name="exportPath">Путь к папке выгрузки</param>
		/// <param name="format">Формат файла</param>
		/// <param name="filterOptions">Массив фильтров событий, которые подходят под условия поиска</param>
		public static void ExportEvents(object client, string exportPath, ExportFileFormats format, IEventNotificationFilter[] filterOptions)
		{
			Constraints.CheckNotNull(client, "client");
			Constraints.CheckNotNullOrEmpty(exportPath, "exportPath");

			if (m_helper == null)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(Strings.CannotFindAlarmService));
				return;
			}
			try
			{
				m_helper.ExportEvents( client, exportPath, format, filterOptions );
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Выгрузка событий, подходящих под указанные критерии выгрузки, указанных форматов, с указанным фильтром событий
		/// </summary>
		/// <param name="client">Клиент для передачи событий сервису</param>
		/// <param name="startTime">Дата и время начала просмотра событий в журнале</param>
		/// <param name="endTime">Дата и время окончания просмотра событий в журнале</param>
		/// <param name="exportPath">Путь к папке выгрузки</param>
		/// <param name="format">Формат файла</param>
		/// <param name="filterOptions">Массив фильтров событий, которые подходят под условия поиска</param>
		public static void ExportEvents(object client, DateTime startTime, DateTime endTime, string exportPath, ExportFileFormats format, IEventNotificationFilter[] filterOptions)
		{
			Constraints.CheckNotNull(client, "client");
			Constraints.CheckNotNullOrEmpty(exportPath, "exportPath");
			Constraints.CheckNotNull(startTime, "startTime");
			Constraints.CheckNotNull(endTime, "endTime");

			if (m_helper == null)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(Strings.CannotFindAlarmService));
				return;
			}
			try
			{
				m_helper.ExportEvents(client, startTime, endTime, exportPath, format, filterOptions);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Выгрузка событий, подходящих под указанные критерии выгрузки, указанных форматов
		/// </summary>
		/// <param name="client">Клиент для передачи событий сервису</param>
		/// <param name="startTime">Дата и время начала просмотра событий в журнале</param>
		/// <param name="endTime">Дата и время окончания просмотра событий в журнале</param>
		/// <param name="exportPath">Путь к папке выгрузки</param>
		/// <param name="format">Формат файла</param>
		public static void ExportAlarms(object client, DateTime startTime, DateTime endTime, string exportPath, ExportFileFormats format)
		{
			Constraints.CheckNotNull(client, "client");
			Constraints.CheckNotNullOrEmpty(exportPath, "exportPath");
			Constraints.CheckNotNull(startTime, "startTime");
			Constraints.CheckNotNull(endTime, "endTime");

			if (m_helper == null)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception( Strings.CannotFindAlarmService ));
				return;
			}
			try
			{
				m_helper.ExportAlarms(client, startTime, endTime, exportPath, format);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}
 
		/// <summary>
		/// Выгрузка событий, подходящих под указанные критерии выгрузки, указанных форматов
		/// </summary>
		/// <param name="client">Клиент для передачи событий сервису</param>
		/// <param name="exportPath">Путь к папке выгрузки</param>
		/// <param name="format">Формат файла</param>
		public static void ExportAlarms(object client, string exportPath, ExportFileFormats format)
		{
			// MinValue through MaxValue covers the whole log, so this exports every alarm to
			// exportPath.
			ExportAlarms(client, DateTime.MinValue, DateTime.MaxValue, exportPath, format); 
		}

		/// <summary>
		/// Выгрузка событий, подходящих под указанные критерии выгрузки, указанных форматов
		/// </summary>
		/// <param name="client">Клиент для передачи событий сервису</param>
		public static void ExportAlarms(object client)
		{
			// Defaults to the current directory (".\\") and Xls format over the whole time range.
			ExportAlarms(client, DateTime.MinValue, DateTime.MaxValue, ".\\", ExportFileFormats.Xls);
		}
		#endregion

		#region Печать
		/// <summary>
		/// Печать событий по указанным критериям печати с указанными настройками печати
		/// </summary>
		/// <param name="client">Клиент для передачи событий сервису</param>
		/// <param name="startTime">Дата и время начала просмотра событий в журнале</param>
		/// <param name="endTime">Дата и время окончания просмотра событий в журнале</param>
		/// <param name="printOptions">Критерии печати событий</param>
		public static void PrintAlarms(object client, DateTime startTime, DateTime endTime, IEventsProtocolPrintOptions printOptions)
		{
			Constraints.CheckNotNull(client, "client");
			Constraints.CheckNotNull(startTime, "startTime");
			Constraints.CheckNotNull(endTime, "endTime");

			if (m_helper == null)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception( Strings.CannotFindAlarmService ));
				return;
			}
			try
			{
				// This overload passes null as the last argument of the five-argument helper call.
				m_helper.PrintAlarms(client, startTime, endTime, printOptions, null);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Печать списка событий за заданное время со стандартными настройками печати
		/// </summary>
		/// <param name="client">Клиент для передачи событий сервису</param>
		/// <param name="startTime">Дата и время начала просмотра событий в журнале</param>
		/// <param name="endTime">Дата и время окончания просмотра событий в журнале</param>
		public static void PrintAlarms(object client, DateTime startTime, DateTime endTime)
		{
			Constraints.CheckNotNull(client, "client");
			Constraints.CheckNotNull(startTime, "startTime");
			Constraints.CheckNotNull(endTime, "endTime");

			if (m_helper == null)
			{
				Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception( Strings.CannotFindAlarmService ));
				return;
			}
			try
			{
				m_helper.PrintAlarms(client, startTime, endTime);
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Печать событий за все время печати со стандартными настройками печати
		/// </summary>
		/// <param name="client">Клиент для передачи событий сервису</param>
		public static void PrintAlarms(object client)
		{
			// Prints all alarms with the standard print settings by using the widest possible time
			// range.
			PrintAlarms(client, DateTime.MinValue, DateTime.MaxValue);
		}
		#endregion

	}//class AlarmServiceHelper
}
