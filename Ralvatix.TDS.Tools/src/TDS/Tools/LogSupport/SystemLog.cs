using System;
using System.Collections.Generic;
using System.Text;

namespace Ralvatix.TDS.Tools.LogSupport
{
	/// <summary>
	/// Класс-обертка над ILogStorage для простоты работы с журналом событий
	/// </summary>
	public class SystemLog
	{
		/// <summary>
		/// Использование сохранения сообщений
		/// </summary>
		public static bool CanSaveMessage
		{
			get
			{
				return _canSaveMessage;
			}
			set
			{
				_canSaveMessage = value;
			}
		}

		private static bool _canSaveMessage = true;

		/// <summary>
		/// Формирует сообщение в зависимости от уровня сообщения.
		/// </summary>
		/// <param name="pThis">Ссылка на объект использующий функциональность журнала</param>
		/// <param name="nTraceType">Тип трассировки компонента</param>
		/// <param name="nGravity">Уровень трассировки компонента</param>
		/// <param name="pMessageFunc">Метод просчета параметризированного сообщения</param>
		public static void Message(ILogSupport pThis, int nTraceType, LogGravity nGravity, MakeMessage pMessageFunc)
		{
			// The message is built only when the caller's level for this trace type is at or above
			// the requested gravity, so pMessageFunc is not run for filtered messages.
			if (pThis.GetTraceLevel(nTraceType) >= nGravity)
			{
				SysLogMessage message = pThis.MakeMessage();
				message.Gravity = nGravity;
				message.TraceType = nTraceType;
				List<KeyValuePair<int, object>> paramList = new List<KeyValuePair<int, object>>();
				// The delegate both fills parameters and returns the dictionary key; a duplicate
				// key in its list is dropped by AddParameter.
				message.Dict = pMessageFunc(paramList);
				foreach (var keyValue in paramList)
					message.AddParameter(keyValue.Key, keyValue.Value);
				_Instance.WriteMessage(message);
			}
		}

		/// <summary>
		/// Формирует сообщение в зависимости от уровня сообщения.
		/// </summary>
		/// <param name="pThis">Ссылка на объект использующий функциональность журнала</param>
		/// <param name="nTraceType">Тип трассировки компонента</param>
		/// <param name="nGravity">Уровень трассировки компонента</param>
		/// <param name="pMessageFunc">Метод просчета непараметризированного сообщения</param>
		public static void Message(ILogSupport pThis, int nTraceType, LogGravity nGravity, MakeMessageStr pMessageFunc)
		{
			if (pThis.GetTraceLevel(nTraceType) >= nGravity)
			{
				SysLogMessage message = pThis.MakeMessage();
				message.TraceType = nTraceType;
				message.Gravity = nGravity;
				// Unparameterised text always goes under key 18, leaving Dict at zero.
				message.AddParameter(18, pMessageFunc());
				_Instance.WriteMessage(message);
			}
		}

		/// <summary>
		/// Формирует сообщение в зависимости от уровня сообщения.
		/// </summary>
		/// <param name="support">Ссылка на объект использующий функциональность журнала</param>
		/// <param name="traceType">Тип трассировки компонента</param>
		/// <param name="gravity">Уровень трассировки компонента</param>
		/// <param name="message">Текст сообщения</param>
		/// <param name="args">Параметры сообщения</param>
		public static void Message(ILogSupport support, int traceType, LogGravity gravity, string message, params object[] args)
		{
			// With no args the text is stored under key 18; otherwise the text goes under key 0
			// and the args under 1, 2, ..., with Dict set to 0.
			if (args == null || args.Length == 0)
				SystemLog.Message(support, traceType, gravity, () =>
				{
					return message;
				});
			else
				SystemLog.Message(support, traceType, gravity, delegate(IList<KeyValuePair<int, object>> paramList)
				{
					paramList.Add(new KeyValuePair<int, object>(0, message));
					for (int i = 0; i < args.Length; i++)
						paramList.Add(new KeyValuePair<int, object>(i + 1, args[i]));
					return 0;
				});
		}

		/// <summary>
		/// Формирует сообщение в зависимости от уровня сообщения.
		/// </summary>
		/// <param name="pThis">Ссылка на объект использующий функциональность журнала</param>
		/// <param name="nGravity">Уровень трассировки компонента</param>
		/// <param name="pMessageFunc">Метод просчета параметризированного сообщения</param>
		public static void Message(ILogSupport pThis, LogGravity nGravity, MakeMessage pMessageFunc)
		{
			// These overloads filter only by the global SysLogGravity and leave TraceType at zero.
			if (SysLogGravity >= nGravity)
			{
				SysLogMessage message = pThis.MakeMessage();
				message.Gravity = nGravity;
				List<KeyValuePair<int, object>> paramList = new List<KeyValuePair<int, object>>();
				message.Dict = pMessageFunc(paramList);
				foreach (var keyValue in paramList)
					message.AddParameter(keyValue.Key, keyValue.Value);
				_Instance.WriteMessage(message);
			}
		}

		/// <summary>
		/// Формирует сообщение в зависимости от уровня сообщения.
		/// </summary>
		/// <param name="pThis">Ссылка на объект использующий функциональность журнала</param>
		/// <param name="nGravity">Уровень трассировки компонента</param>
		/// <param name="pMessageFunc">Метод просчета непараметризированного сообщения</param>
		public static void Message(ILogSupport pThis, LogGravity nGravity, MakeMessageStr pMessageFunc)
		{
			if (SysLogGravity >= nGravity)
			{
				SysLogMessage message = pThis.MakeMessage();
				message.Gravity = nGravity;
				message.AddParameter(18, pMessageFunc());
				_Instance.WriteMessage(message);
			}
		}

		/// <summary>
		/// Формирует сообщение в зависимости от уровня сообщения.
		/// </summary>
		/// <param name="support">Ссылка на объект использующий функциональность журнала</param>
		/// <param name="gravity">Уровень трассировки компонента</param>
		/// <param name="message">Текст сообщения</param>
		/// <param name="args">Параметры сообщения</param>
		public static void Message(ILogSupport support, LogGravity gravity, string message, params object[] args)
		{
			if (args == null || args.Length == 0)
				SystemLog.Message(support, gravity, () =>
				{
					return message;
				});
			else
				SystemLog.Message(support, gravity, delegate(IList<KeyValuePair<int, object>> paramList)
				{
					paramList.Add(new KeyValuePair<int, object>(0, message));
					for (int i = 0; i < args.Length; i++)
						paramList.Add(new KeyValuePair<int, object>(i + 1, args[i]));
					return 0;
				});
		}

		/// <summary>
		/// Формирует сообщение в зависимости от уровня сообщения.
		/// </summary>
		/// <param name="pThis">Ссылка на объект использующий функциональность журнала</param>
		/// <param name="nTraceType">Тип трассировки компонента</param>
		/// <param name="nGravity">Уровень трассировки компонента</param>
		/// <param name="pExeption">Исключение</param>
		public static void Message(ILogSupport pThis, int nTraceType, LogGravity nGravity, Exception pExeption)
		{
			if (pThis.GetTraceLevel(nTraceType) >= nGravity)
			{
				SysLogMessage message = pThis.MakeMessage();
				message.TraceType = nTraceType;
				message.Gravity = nGravity;
				StringBuilder stringBuilder = new StringBuilder();
				SystemLog.PublishExeption(stringBuilder, pExeption);
				// Exception text always goes under key 99.
				message.AddParameter(99, stringBuilder.ToString());
				_Instance.WriteMessage(message);
			}
		}

		/// <summary>
		/// Формирует сообщение в зависимости от уровня сообщения.
		/// </summary>
		/// <param name="pThis">Ссылка на объект использующий функциональность журнала</param>
		/// <param name="nGravity">Уровень трассировки компонента</param>
		/// <param name="pExeption">Исключение</param>
		public static void Message(ILogSupport pThis, LogGravity nGravity, Exception pExeption)
		{
			if (SysLogGravity >= nGravity)
			{
				SysLogMessage message = pThis.MakeMessage();
				message.Gravity = nGravity;
				StringBuilder stringBuilder = new StringBuilder();
				SystemLog.PublishExeption(stringBuilder, pExeption);
				message.AddParameter(99, stringBuilder.ToString());
				_Instance.WriteMessage(message);
			}
		}

		/// <summary>
		/// Возвращает строковое сообщение об исключении
		/// </summary>
		/// <param name="ex">Объект обрабатываемого исключения</param>
		/// <returns>Текст сообщения об исключении</returns>
		public static string PublishExeption(Exception ex)
		{
			StringBuilder stringBuilder = new StringBuilder();
			SystemLog.PublishExeption(stringBuilder, ex);
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Формирует сообщение об исключении
		/// </summary>
		/// <param name="stringBuilder">Строка в которую записывается сообщение</param>
		/// <param name="ex">Объект обрабатываемого исключения</param>
		private static void PublishExeption(StringBuilder stringBuilder, Exception ex)
		{
			// Every exception in the chain is printed with the same block layout, inner ones after
			// an "InnerExeption:" line, recursing until InnerException is null.
			stringBuilder.AppendLine(string.Format("Exception: {0}", (ex.Message ?? string.Empty)));
			stringBuilder.AppendLine(string.Format("Source: {0}", (ex.Source ?? string.Empty)));
			stringBuilder.AppendLine("Method:");
			if (ex.TargetSite != null)
			{
				stringBuilder.AppendLine(ex.TargetSite.ToString());
				if (ex.TargetSite.ReflectedType != null && ex.TargetSite.ReflectedType.Assembly != null)
					stringBuilder.AppendLine(ex.TargetSite.ReflectedType.Assembly.ToString());
			}
			stringBuilder.AppendLine("Stack:");
			stringBuilder.AppendLine(ex.StackTrace ?? string.Empty);
			if (ex.InnerException != null)
			{
				stringBuilder.AppendLine("InnerExeption:");
				SystemLog.PublishExeption(stringBuilder, ex.InnerException);
			}
		}

		/// <summary>
		/// Хранить и возвращает уровень трассировки системных сообщений
		/// </summary>
		public static LogGravity SysLogGravity
		{
			get
			{
				return SystemLog._SysLogGravity;
			}
			set
			{
				SystemLog._SysLogGravity = value;
			}
		}

		private static LogGravity _SysLogGravity = LogGravity.Anything;

		/// <summary>
		/// Записывает сообщение в хранилище
		/// </summary>
		/// <param name="message">Объект записи</param>
		protected void WriteMessage(SysLogMessage message)
		{
			// Messages are dropped silently when saving is off or no storage has been set.
			if (CanSaveMessage)
				if (_pLogStorage != null)
					_pLogStorage.WriteMessages(message);
		}

		/// <summary>
		/// Устанавливает хранилище журнала. Предыдущее хранилище уничтожается
		/// </summary>
		/// <param name="pStorage">Новое хранилище</param>
		public static void InitLog(ILogStorage pStorage)
		{
			// The old storage is disposed before it is replaced; passing null leaves logging
			// without storage.
			if (_Instance._pLogStorage != null)
				_Instance._pLogStorage.Dispose();
			_Instance._pLogStorage = pStorage;
		}

		/// <summary>
		/// Single shared instance used by all static Message overloads.
		/// </summary>
		protected static SystemLog _Instance = new SystemLog();
		private ILogStorage _pLogStorage;
	}
}
