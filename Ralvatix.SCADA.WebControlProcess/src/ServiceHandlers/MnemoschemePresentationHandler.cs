using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;
using Ralvatix.SCADA.WebControl.Lib.Parameters;
using Ralvatix.SCADA.WebControl.Process.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers
{
	/// <summary>
	/// Remoting-facing facade over the diagram entries of a session. Each call resolves the entry
	/// from the request context and delegates to it. Session expiry and, in most methods,
	/// SecurityException pass through untouched. Any other failure goes to LogException, which
	/// wraps it, logs it and rethrows it as WebControlException.
	/// </summary>
	public class MnemoschemePresentationHandler : ApplicationServerServiceHandler, IServerMnemoschemePresentationHandler
	{
		internal static readonly Guid SPresentationTypeCode = new Guid("631377FA-CC97-40e4-9FE9-281785311CF2");

		protected override Guid ServiceTypeCode
		{
			get { return SPresentationTypeCode; }
		}

		/// <summary>
		/// Выполнить реакцию для ручной привязки - нажатие кнопки мыши
		/// </summary>
		public void DoClick(RequestParams requestParams, string primitiveFullName)
		{
			ConstraintUtilities.NotNull(requestParams, "requestParams");
			ConstraintUtilities.NotNullOrEmpty(primitiveFullName, "primitiveFullName");
			try
			{
				var mpres = GetMnemoschemeEntry(requestParams);
				mpres.DoClick(primitiveFullName);
			}
			catch (WebControlSessionExpiredException)
			{
				throw;
			}
			catch (SecurityException)
			{
				throw;
			}
			catch (Exception ex)
			{
				// LogException always throws, so this call ends the method with
				// WebControlException rather than swallowing the error.
				LogException(ex, "Ошибка при выполнении реакции - нажатие кнопки мыши...");
			}
		}

		/// <summary>
		/// Выполнить реакцию для ручной привязки - нажатие кнопки мыши
		/// </summary>
		public void DoCoordinatedClick(RequestParams requestParams, int x, int y)
		{
			ConstraintUtilities.NotNull(requestParams, "requestParams");
			try
			{
				var mpres = GetMnemoschemeEntry(requestParams);
				mpres.DoCoordinatedClick(x, y);
			}
			catch (WebControlSessionExpiredException)
			{
				throw;
			}
			catch (SecurityException)
			{
				throw;
			}
			catch (Exception ex)
			{
				LogException(ex, "Ошибка при выполнении реакции - нажатие кнопки мыши...");
			}
		}

		/// <summary>
		/// Выполнить реакцию для ручной привязки - 
		///	1. ввод значения в 'поле ввода'
		///	2. выбор значения из 'комбо-бокс'
		/// </summary>
		public void DoEnterValue(RequestParams requestParams, string primitiveFullName, string reactionId, string enteredValue)
		{
			ConstraintUtilities.NotNull(requestParams, "requestParams");
			// Некоторые ручные привязки могут быть без указания объекта, например, КонтрольРАМ
			Constraints.ParameterNotNullOrEmpty(primitiveFullName, "primitiveFullName");
			ConstraintUtilities.NotNullOrEmpty(reactionId, "reactionId");
			ConstraintUtilities.NotNullOrEmpty(enteredValue, "enteredValue");
			try
			{
				var mpres = GetMnemoschemeEntry(requestParams);
				mpres.DoEnterValue(primitiveFullName, reactionId, enteredValue);
			}
			catch (WebControlSessionExpiredException)
			{
				throw;
			}
			catch (SecurityException)
			{
				throw;
			}
			catch (Exception ex)
			{
				// The wrapped exception is logged with an empty message, unlike the other
				// handlers.
				LogException(ex, string.Empty);
			}
		}

		/// <summary>
		/// Получить информацию для реакции - 'поле ввода'
		/// </summary>
		public IWebParameter GetInputValue(RequestParams requestParams, string primitiveFullName, string reactionId)
		{
			ConstraintUtilities.NotNull(requestParams, "requestParams");
			ConstraintUtilities.NotNullOrEmpty(primitiveFullName, "primitiveFullName");
			ConstraintUtilities.NotNullOrEmpty(reactionId, "reactionId");
			try
			{
				var mpres = GetMnemoschemeEntry(requestParams);
				return mpres.GetInputValue(primitiveFullName, reactionId);
			}
			catch (WebControlSessionExpiredException)
			{
				throw;
			}
			catch (SecurityException)
			{
				throw;
			}
			catch (Exception ex)
			{
				LogException(ex, "Ошибка при выполнении реакции - 'поле ввода'...");
				// This line is never reached, because LogException throws. The same holds for
				// every return after a LogException call.
				return null;
			}
		}

		/// <summary>
		/// Выполнить реакцию - 'квитировать состояния'
		/// </summary>
		public void DoAckCondition(RequestParams requestParams, string primitiveFullName, string reactionId, string comment)
		{
			ConstraintUtilities.NotNull(requestParams, "requestParams");
			ConstraintUtilities.NotNullOrEmpty(primitiveFullName, "primitiveFullName");
			ConstraintUtilities.NotNullOrEmpty(reactionId, "reactionId");
			try
			{
				var mpres = GetMnemoschemeEntry(requestParams);
				// There is no SecurityException clause here, so a permission failure during
				// acknowledgement reaches the caller wrapped in WebControlException rather than as
				// SecurityException.
				mpres.DoAckCondition(primitiveFullName, reactionId, requestParams.UserName, comment);
			}
			catch (WebControlSessionExpiredException)
			{
				throw;
			}
			catch (Exception ex)
			{
				LogException(ex, "Ошибка при выполнении реакции - 'квитировать состояния'...");
			}
		}

		/// <summary>
		/// Получить необходимость запрашивать комментарий при выполнении реакции - 'квитировать состояния'
		/// </summary>
		public bool GetNeedCommentState(RequestParams requestParams, string reactionId)
		{
			ConstraintUtilities.NotNull(requestParams, "requestParams");
			ConstraintUtilities.NotNullOrEmpty(reactionId, "reactionId");
			try
			{
				var mpres = GetMnemoschemeEntry(requestParams);
				return mpres.GetNeedCommentState(reactionId);
			}
			catch (WebControlSessionExpiredException)
			{
				throw;
			}
			catch (SecurityException)
			{
				throw;
			}
			catch (Exception ex)
			{
				LogException(ex, "Ошибка при получении данных для реакции - 'квитировать состояния'...");
				return false;
			}
		}

		/// <summary>
		/// This overload takes the session context as separate arguments instead of RequestParams.
		/// userName is not validated and is passed through to session lookup as given.
		/// </summary>
		public void SetValueParameters(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId , string presentationName, string valueParameters, object provider)
		{
			// valueParameters and provider are not checked. provider is not used in this method.
			Constraints.CheckNotNullOrEmpty(sessionId, "sessionId");
			Constraints.CheckNotNullOrEmpty(projectName, "projectName");
			Constraints.CheckNotNullOrEmpty(presentationName, "presentationName");
			try
			{
				var mpres = GetMnemoschemeEntry(sessionId, projectName, presentationName, userName, projectItemId, treeId, objectId);
				mpres.SetValueParameters(valueParameters);
			}
			catch (WebControlSessionExpiredException)
			{
				throw;
			}
			catch (Exception ex)
			{
				LogException(ex, "Ошибка при установке значений параметров...");
			}
		}

		public void SetValueParameters(RequestParams requestParams, string valueParameters)
		{
			ConstraintUtilities.NotNull(requestParams, "requestParams");
			try
			{
				var mpres = GetMnemoschemeEntry(requestParams);
				mpres.SetValueParameters(valueParameters);
			}
			catch (WebControlSessionExpiredException)
			{
				throw;
			}
			catch (Exception ex)
			{
				LogException(ex, "Ошибка при установке значений параметров...");
			}
		}

		public IEnumerable<Lib.HotSpots.Action> GetActions(RequestParams requestParams, string primitiveFullName)
		{
			Constraints.ParameterNotNull(requestParams, "requestParams");
			Constraints.ParameterNotNullOrEmpty(primitiveFullName, "primitiveFullName");
			try
			{
				var mpres = GetMnemoschemeEntry(requestParams);
				// requestParams is forwarded as well, because the entry needs the request context
				// for this call and not only the primitive name.
				return mpres.GetActions(requestParams, primitiveFullName);
			}
			catch (WebControlSessionExpiredException)
			{
				throw;
			}
			catch (SecurityException)
			{
				throw;
			}
			catch (Exception ex)
			{
				LogException(ex, string.Format(Strings.CouldNotGetParameters, requestParams.PresentationName));
				return null;
			}
		}

		public void ApplyNowTypeActions(RequestParams requestParams, string primitiveFullName)
		{
			Constraints.ParameterNotNull(requestParams, "requestParams");
			Constraints.ParameterNotNullOrEmpty(primitiveFullName, "primitiveFullName");
			try
			{
				var mpres = GetMnemoschemeEntry(requestParams);
				mpres.ApplyNowTypeActions(requestParams, primitiveFullName);
			}
			catch (WebControlSessionExpiredException)
			{
				throw;
			}
			catch (SecurityException)
			{
				throw;
			}
			catch (Exception ex)
			{
				LogException(ex, string.Format(Strings.CouldNotGetParameters, requestParams.PresentationName));
			}
		}

		public string GetParameterValues(RequestParams requestParams, string primitiveFullName, string reactionId)
		{
			ConstraintUtilities.NotNull(requestParams, "requestParams");
			ConstraintUtilities.NotNullOrEmpty(primitiveFullName, "primitiveFullName");
			ConstraintUtilities.NotNullOrEmpty(reactionId, "reactionId");

			try
			{
				var mpres = GetMnemoschemeEntry(requestParams);
				return mpres.GetParameterValues(primitiveFullName, reactionId);
			}
			catch (WebControlSessionExpiredException)
			{
				throw;
			}
			catch (SecurityException)
			{
				throw;
			}
			catch (Exception ex)
			{
				LogException(ex, string.Format(Strings.CouldNotGetParameters, requestParams.PresentationName));
				return null;
			}
		}

		/// <summary>
		/// Проверяет разрешение на действие для пользователя
		/// Данная проверка несла в себе исторически сложившееся назначение - проверка разрешения на действие - "нажатие кнопки" на мнемосхеме
		/// После перевода выполнения ручных привязок с кпп на сервер 
		/// и установки проверки для ручной привязки при вызове реакции через контекст - метод стал излишней проверкой
		/// А так же сам по себе метод является модифицирующим рассматриваемую проверку доступа к объекту и агрегированию типов вызова реакций.
		/// Из-за чего все проверки на доступ типов агрегированных в пресентейшене усложнились.
		/// 
		/// Изначально данная проверка несла смысл - проверка наличия права на 'Управление' или 'Выполнение по месту' при выполнении реакции по 'месту' в мнемосхеме.
		/// То есть для действий  - "нажатие кнопки", "ввод с поля ввода", "ввод из комбо-бокса"
		/// Права 'Чтение' и 'Дополнительное чтение'сюда не включены - т.к. под них в ручной привязке предусмотрена реакция 'всплытие' - сработающая с сообщением о нехватки прав
		/// У понятия 'место' и 'несколько место' сейчас есть не несколько смыслов
		/// Данная проверка в таком объеме уже бессмысленна
		/// 
		/// Последовательность выполнения проверки реакции
		///		1) Проверка прав доступа на выполнение всех типов действий в ручной привязке с учетом видимости объекта по владельцу
		///		2) Проверка действия по 'месту' 
		///			1) Проверка прав, только для всех действий "по месту" помимо 'Чтение','Дополнительное чтение',
		///			2) Если у пользователя на объект вообще нет прав - возвращаем false без конкретизации,
		///			3) Если нет прав на выполненение по месту, идем дальше
		///		3) Проверка действий "при вызове" с учетом "по месту"
		///			1) Если только "по месту" и для объекта нет прав выполнения по месту - запрещаем вызвать действие
		/// </summary>
		public bool CheckPermitionsByReaction(RequestParams requestParams, string primitiveFullName, string reactionId, out string message)
		{
			// The out value must be assigned before any exit. Validation failures throw before the
			// entry is consulted, so the message stays empty on those paths.
			message = string.Empty;
			// Некоторые ручные привязки могут быть без указания объекта, например, КонтрольРАМ
			// Реакции с вызовом 'карточки параметров' возможны в условиях когда уже есть контекст объекта из триггера вызова карточки
			// Это условие дополнительно проверит возможность выполнения реакции с объектом в условиях видимости по владельцу
			ConstraintUtilities.NotNull(requestParams, "requestParams");
			ConstraintUtilities.NotNullOrEmpty(primitiveFullName, "primitiveFullName");
			ConstraintUtilities.NotNullOrEmpty(reactionId, "reactionId");
			// Получаем разрешения
			try
			{
				var mpres = GetMnemoschemeEntry(requestParams);
				return mpres.CheckPermitionsByReaction(primitiveFullName, reactionId, out message);
			}
			catch (WebControlSessionExpiredException)
			{
				throw;
			}
			catch (SecurityException)
			{
				throw;
			}
			catch (Exception ex)
			{
				LogException(ex, string.Format(Strings.CouldNotGetParameters, requestParams.PresentationName));
				return false;
			}
		}

		public IEnumerable<IWebParameter> GetParameters(RequestParams requestParams, out bool needUpdate)
		{
			ConstraintUtilities.NotNull(requestParams, "requestParams");
			// The out value is set before the try so it has a defined value even if the lookup
			// throws.
			needUpdate = false;
			try
			{
				var mpres = GetMnemoschemeEntry(requestParams);
				return mpres.GetParameters(out needUpdate);
			}
			catch (WebControlSessionExpiredException)
			{
				throw;
			}
			catch (SecurityException)
			{
				throw;
			}
			catch (Exception ex)
			{
				LogException(ex, string.Format(Strings.CouldNotGetParameters, requestParams.PresentationName));
				return null;
			}
		}

		/// <summary>
		/// Метод позволяет на сервере, за одну итерацию, установить параметры действия - привязанные к реакции(реакциям) ручной привязки
		/// </summary>
		public void SetParameters(RequestParams requestParams, IEnumerable<IWebParameter> parameters)
		{
			Constraints.ParameterNotNull(requestParams, "requestParams");
			Constraints.ParameterNotNull(parameters, "parameters");
			try
			{
				var mpres = GetMnemoschemeEntry(requestParams);
				mpres.SetParameters(parameters);

			}
			catch (WebControlSessionExpiredException)
			{
				throw;
			}
			catch (SecurityException)
			{
				throw;
			}
			catch (Exception ex)
			{
				LogException(ex, string.Format(Strings.CouldNotGetParameters, requestParams.PresentationName));
			}
		}

		/// <summary>
		/// Выполнить предобработку динамических компонентов в мнемосхеме
		/// </summary>
		public HotSpotBase[] GetHotSpots(RequestParams requestParams)
		{
			Constraints.ParameterNotNull(requestParams, "requestParams");
			try
			{
				var mpres = GetMnemoschemeEntry(requestParams);
				return mpres.GetHotSpots(requestParams);
			}
			catch (WebControlSessionExpiredException)
			{
				throw;
			}
			catch (SecurityException)
			{
				throw;
			}
			catch (Exception ex)
			{
				LogException(ex, "Ошибка при разборе мнемосхемы на динамические элементы...");
				return null;
			}
		}

		/// <returns>Несжатое растровое изображение</returns>
		public byte[] GetMnemosheme(RequestParams requestParams)
		{
			Constraints.ParameterNotNull(requestParams, "requestParams");
			try
			{
				// The timing only runs when the Information trace level is enabled. Otherwise the
				// stopwatch stays stopped and is never read, because every read is behind the same
				// check.
				var stopwatch = new Stopwatch();
				if (WebControlProcessLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
				{
					stopwatch.Start();
				}

				MnemoschemeEntry mpres;
				try
				{
					mpres = GetMnemoschemeEntry(requestParams);
				}
				finally
				{
					if (WebControlProcessLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
					{
						stopwatch.Stop();
						WebControlProcessLog.Trace.TraceData(TraceEventType.Information, 0, StringUtilities.Format("'{0}' Время получения сервиса мнемосхем:'{1}' '{2}' - {3}", DateTime.Now,
							requestParams.ProjectName, requestParams.PresentationName, stopwatch.ElapsedMilliseconds));
					}
				}

				if (WebControlProcessLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
				{
					stopwatch.Reset();
					stopwatch.Start();
				}

				// Starting from an empty array keeps bitmap.Length valid in the finally block
				// below when rendering is skipped or throws.
				var bitmap = new byte[0];
				try
				{
					// With the lookups shown here mpres is never null, but if it were, an empty
					// array is returned instead of an exception.
					if (mpres != null)
					{
						// Unlike the timing traces, this message is sent without a level check and
						// relies on the trace source's own filtering.
						WebControlProcessLog.Trace.TraceData(TraceEventType.Information, 0, "Мнемосхема получена. Требуется отрисовка");
						bitmap = mpres.CreateBitmap();
					}
					else
					{
						WebControlProcessLog.Trace.TraceData(TraceEventType.Error, 0, "Нет описателя мнемосхемы");
					}
				}
				finally
				{
					if (WebControlProcessLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
					{
						stopwatch.Stop();
						WebControlProcessLog.Trace.TraceData(TraceEventType.Information, 0, StringUtilities.Format("'{0}' Время получения мнемосхемы:'{1}' '{2}' - {3}, размер {4}; пользователем:{5}-{6}", DateTime.Now,
							requestParams.ProjectName, requestParams.PresentationName, stopwatch.ElapsedMilliseconds, bitmap.Length, requestParams.UserName, requestParams.SessionId));
					}
				}
				return bitmap;
			}
			catch (WebControlSessionExpiredException)
			{
				throw;
			}
			catch (SecurityException)
			{
				throw;
			}
			catch (Exception ex)
			{
				LogException(ex, "Ошибка при получении мнемосхемы от сервера...");
				return null;
			}
		}

		private static void LogException(Exception ex, string message)
		{
			var tie = ex as TargetInvocationException;
			// A reflection call wraps the real failure in TargetInvocationException, so its inner
			// exception is logged and rethrown instead, keeping the message meaningful.
			var exception = tie != null && tie.InnerException != null ? tie.InnerException : ex;
			var wcex = new WebControlException(message, exception);
			Log.TraceError(WebControlProcessLog.Trace, wcex);
			// Every caller relies on this throw. Removing it would make handlers return their
			// fallback null or false values silently.
			throw wcex;
		}

		#region Выбор по контексту экземпляра представления из менеджера в сессии

		private static MnemoschemeEntry GetMnemoschemeEntry(RequestParams requestParams)
		{
			// GetInstance is given project, session and user together, and expiry surfaces from
			// here as WebControlSessionExpiredException, which every handler rethrows.
			var session = ApplicationService.GetInstance(requestParams.ProjectName, requestParams.SessionId, requestParams.UserName);
			// The cast relies on the session resolving MnemoschemeManager through GetService. A
			// null result would fail here with NullReferenceException, which is then wrapped by
			// the caller.
			var mpmanager = (MnemoschemeManager)session.GetService(typeof(MnemoschemeManager));
			// ObjectId from the request is used as the manager's node key, so one view name gets a
			// separate diagram instance for each object context.
			return mpmanager.GetMnemoschemeEntry(requestParams.ProjectItemId, requestParams.TreeId, requestParams.ObjectId, requestParams.PresentationName);
		}

		private static MnemoschemeEntry GetMnemoschemeEntry(string sessionId, string projectName, string presentationName,
			string userName, Guid projectItemId, Guid treeId, Guid objectId)
		{
			var session = ApplicationService.GetInstance(projectName, sessionId, userName);
			var mpmanager = (MnemoschemeManager)session.GetService(typeof(MnemoschemeManager));
			return mpmanager.GetMnemoschemeEntry(projectItemId, treeId, objectId, presentationName);
		}

		#endregion
	}
}
