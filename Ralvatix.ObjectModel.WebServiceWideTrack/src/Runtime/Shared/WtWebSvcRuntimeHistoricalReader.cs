/*
 * Reads archived values of one tag attribute from the WideTrack runtime service, either
 * synchronously or asynchronously. The shared base class holds the service reference, endpoint id,
 * tag, attribute name and extension parameters. It obtains a historical endpoint from the service,
 * using any ProjectHoldingTime parameter, and reuses that endpoint across reads. One lock guards
 * the service and endpoint fields. When a read fails, the endpoint is dropped unless its channel
 * is still open, so the next read requests a new one. After Dispose clears the service reference,
 * IsAlive is false and reads and Cancel throw ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;

using Ralvatix.Clients.WebServiceClient;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.WebServiceBase.Runtime;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServiceWideTrack.Extensions;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

// ReSharper disable SuggestBaseTypeForParameter

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime.Shared
{
	/// <summary>
	/// Базовый класс для ридеров синхронного и асинхронного доступа к архивным данным
	/// </summary>
	internal abstract class WtWebSvcRuntimeHistoricalReaderBase : IDisposable
	{
		#region Поля

		/// <summary>
		/// Non-null means the reader is alive; Dispose sets it to null.
		/// </summary>
		private IWtWebSvcRuntimeService m_RtWtService;
		private readonly Guid m_EndpointId;
		private readonly WtTagItem m_Tag;
		private readonly string m_AttributeName;
		private readonly IDictionary<WtExtensionParam, object> m_ExtensionParams;
		/// <summary>
		/// Cached endpoint; it becomes null after Dispose or when ReleaseHistoricalEndpoint finds
		/// it not open.
		/// </summary>
		private WtWebSvcRuntimeEndpointHistorical m_HistoricalEndpoint;
		/// <summary>
		/// Guards m_RtWtService and m_HistoricalEndpoint; endpoint Dispose calls are made only
		/// after the lock is released.
		/// </summary>
		private readonly object m_SyncObject = new object();

		#endregion //Поля

		#region Инициализация и завершение

		internal WtWebSvcRuntimeHistoricalReaderBase(
			IWtWebSvcRuntimeService rtService, Guid id, WtTagItem tag, string attributeName, IDictionary<WtExtensionParam, object> extParams)
		{
			Constraints.CheckNotNull(rtService, "rtService");
			Constraints.CheckNotNull(tag, "tag");
			Constraints.CheckNotNullOrEmpty(attributeName, "attributeName");

			m_RtWtService = rtService;
			m_EndpointId = id;
			m_Tag = tag;
			m_AttributeName = attributeName;
			// A null parameter map becomes an empty one, so EnsureHistoricalEndpoint can look up
			// keys without a null check.
			m_ExtensionParams = extParams ?? new Dictionary<WtExtensionParam, object>();
			// The endpoint is requested during construction, so an exception from the service call
			// or the cast is thrown from the constructor.
			m_HistoricalEndpoint = EnsureHistoricalEndpoint();
		}

		#endregion //Инициализация и завершение

		#region Общедоступные свойства

		public bool IsAlive
		{
			get { lock (m_SyncObject) { return (m_RtWtService != null); } }
		}

		protected WtTagItem Tag
		{ get { return (m_Tag); } }

		protected string AttributeName
		{ get { return (m_AttributeName); } }

		/// <summary>
		/// Passed unchanged to every read call, synchronous and asynchronous.
		/// </summary>
		protected internal bool IsRefresh { get; set; }

		protected IWtWebSvcRuntimeEndpointHistorical
			HistoricalInterface
		{
			get { lock (m_SyncObject) { return (m_HistoricalEndpoint); } }
		}

		#endregion //Общедоступные свойства

		#region Служебные функции

		protected void ReleaseHistoricalEndpoint()
		{
			// Dispose должен вызываться вне блокировки
			WtWebSvcRuntimeEndpointHistorical disposableHistoricalEndpoint;
			lock (m_SyncObject)
			{
				disposableHistoricalEndpoint = m_HistoricalEndpoint;
				// An endpoint whose runtime channel is still Opened is kept for reuse. In any
				// other state the field is cleared, and the old endpoint is disposed after the
				// lock is left.
				if ((disposableHistoricalEndpoint != null) &&
					(disposableHistoricalEndpoint.RuntimeEndpoint.State == WebSvcChannelState.Opened))
					disposableHistoricalEndpoint = null;
				else
					m_HistoricalEndpoint = null;
			}
			if (disposableHistoricalEndpoint != null)
				disposableHistoricalEndpoint.Dispose();
		}

		protected WtWebSvcRuntimeEndpointHistorical EnsureHistoricalEndpoint()
		{
			WtWebSvcRuntimeEndpointHistorical result;
			lock (m_SyncObject)
			{
				result = m_HistoricalEndpoint;
				if (result == null)
				{
					object holdingTime;
					// A missing key or a null value gives TimeSpan.Zero. A present value must be a
					// boxed TimeSpan, or the unboxing cast throws InvalidCastException.
					m_ExtensionParams.TryGetValue(WtExtensionParam.ProjectHoldingTime, out holdingTime);
					var ticks = (TimeSpan)(holdingTime ?? TimeSpan.Zero);
					result = (WtWebSvcRuntimeEndpointHistorical)m_RtWtService.QueryAsyncEndpointById_HistoricalData(m_EndpointId, ticks);
					// Cached so that later calls reuse this endpoint until it is released or the
					// reader is disposed.
					m_HistoricalEndpoint = result;
				}
			}
			return (result);
		}

		#endregion //Служебные функции
		#region Члены IDisposable

		public void Dispose()
		{
			// Dispose должен вызываться вне блокировки

			WtWebSvcRuntimeEndpointHistorical disposableHistoricalEndpoint;
			// Unlike ReleaseHistoricalEndpoint, this disposes the endpoint whatever its channel
			// state. Clearing m_RtWtService is what turns IsAlive false.
			lock (m_SyncObject)
			{
				disposableHistoricalEndpoint = m_HistoricalEndpoint;
				m_HistoricalEndpoint = null;
				m_RtWtService = null;
			}
			if (disposableHistoricalEndpoint != null)
				disposableHistoricalEndpoint.Dispose();
		}

		#endregion //Члены IDisposable
	}

	/// <summary>
	/// Класс, реализующий синхронный сервис чтения данных из архива
	/// </summary>
	internal class WtWebSvcRuntimeHistoricalSyncReader : WtWebSvcRuntimeHistoricalReaderBase, IHistorySyncReader
	{
		#region Инициализация и завершение

		internal WtWebSvcRuntimeHistoricalSyncReader (IWtWebSvcRuntimeService rtService, Guid id, WtTagItem tag,
											string attributeName, IDictionary<WtExtensionParam, object> extParams)
			: base (rtService, id, tag, attributeName, extParams) { }

		#endregion //Инициализация и завершение
		#region Члены IHistorySyncReader

		/// <summary>
		/// Возвращает истинное(raw) значение точек
		/// </summary>
		/// <param name="startTime">Начальное время выборки</param>
		/// <param name="endTime">Конечное время выборки</param>
		/// <param name="isReturnBounds">Флаг необходимости возврата граничных значений</param>
		/// <param name="attributeValues">Массив возвращаемых значений</param>
		/// <remarks>
		/// Метод <see cref="ReadRaw(System.DateTime,System.DateTime,int,bool,out Ralvatix.Tools.AttributeValue[])"/> должен вызываться
		/// вместо этого метода для того, чтобы повысить производительность и обеспечить
		/// чтение больших объемов данных.
		/// </remarks>
		public void ReadRaw(DateTime startTime, DateTime endTime, bool isReturnBounds, out AttributeValue[] attributeValues)
		{
			// Delegates to the overload below with a count of 0.
			ReadRaw(startTime, endTime, 0, isReturnBounds, out attributeValues);
		}

		/// <summary>
		/// Возвращает истинное(raw) значение точек
		/// </summary>
		/// <param name="startTime">Начальное время выборки</param>
		/// <param name="endTime">Конечное время выборки</param>
		/// <param name="isReturnBounds">Флаг необходимости возврата граничных значений</param>
		/// <param name="count">Количество запрошенных точек</param>
		/// <param name="attributeValues">Массив возвращаемых значений</param>
		/// <exception cref="System.ObjectDisposedException">Объект уже освобожден</exception>
		/// <exception cref="System.AccessViolationException">Отсутствуют необходимые права доступа</exception>
		/// <exception cref="WebSvcException"><paramref name="startTime"/> больше чем <paramref name="endTime"/>.</exception>
		/// <exception cref="WebSvcException">Отсутствуют архивные данные</exception>
		/// <exception cref="WebSvcException">Указанный интервал не содержит данных архива</exception>
		/// <exception cref="WebSvcException">При обращении к данному методу возникли ошибки</exception>
		public void ReadRaw(DateTime startTime, DateTime endTime, int count, bool isReturnBounds,
			out AttributeValue[] attributeValues)
		{
			if (!IsAlive)
				throw new ObjectDisposedException (StringUtilities.FormatString (
					Resources.Strings.WtTagAndAtributeDescription, Tag.TagName,
					Tag.Id.ToString ("B"), AttributeName));
			// Obtains a new endpoint if an earlier failure released the cached one.
			var endpoint = EnsureHistoricalEndpoint();
			// The out array starts empty, so a null result or null Values yields an empty array
			// rather than null.
			attributeValues = new AttributeValue[0];
			try
			{
				var tagValue = endpoint.HistoricalContract.ReadSourceDataWithAttributeByInterval(
					Tag, AttributeName, startTime, endTime, isReturnBounds, count, IsRefresh);
				if ((tagValue != null) && (tagValue.AttributeValues.Values != null))
					attributeValues = tagValue.AttributeValues.Values.ToArray();
			}
			catch
			{
				// The endpoint is released, or kept if still open, before the exception reaches
				// the caller.
				ReleaseHistoricalEndpoint();
				throw;
			}
		}
		/// <summary>
		/// Идентификатор освобожденного объекта
		/// </summary>
		public bool IsDisposed
		{
			get { return (!IsAlive); }
		}

		#endregion //Члены IHistorySyncReader

	}

	/// <summary>
	/// Класс, реализующий асинхронный сервис чтения данных из архива
	/// </summary>
	internal class WtWebSvcRuntimeHistoricalAsyncReader : WtWebSvcRuntimeHistoricalReaderBase, IHistoryAsyncReader
	{
		#region Поля

		private IWtWebSvcAsyncResult m_AsyncResult;

		#endregion //Поля

		#region Инициализация и завершение

		internal WtWebSvcRuntimeHistoricalAsyncReader (
			IWtWebSvcRuntimeService rtService, Guid id, WtTagItem tag,
			string attributeName, IDictionary<WtExtensionParam, object> extParams)
			: base (rtService, id, tag, attributeName, extParams) { }

		#endregion //Инициализация и завершение

		#region Функции

		#region Асинхронный интерфейс

		private void OnAsyncCancelCompleted (
			IHistoryAsyncReaderCallback callback, object cookie)
		{
			if (callback == null)
				return;
			// The callback runs asynchronously through BeginInvoke with the host language applied
			// to that thread. Exceptions from the callback are logged and not passed on.
			var action = new SimpleAction (
				() =>
				{
					HostConfiguration.Instance.ApplyLanguageToThread ();
					try { callback.OnCancelComplete (cookie); }
					catch (Exception ex) // SilentException
					{ WebServiceClientLog.Trace.TraceData (TraceEventType.Error, 0, ex); }
				});
			action.BeginInvoke (null, null);
		}

		private void OnAsyncReadCompleted (IHistoryAsyncReaderCallback callback,
			object cookie, int errorCode, AttributeValue[] values)
		{
			if (callback == null)
				return;
			var action = new SimpleAction (
				() =>
					{
						HostConfiguration.Instance.ApplyLanguageToThread ();
						try
						{
							callback.OnReadComplete (cookie, errorCode, values);
							// Values are logged only after OnReadComplete returns normally; if the
							// callback throws, this logging is skipped.
							EndTraceHistoryValues (values);
						}
						catch (Exception ex) // SilentException
						{ WebServiceClientLog.Trace.TraceData (TraceEventType.Error, 0, ex); }
					});
			action.BeginInvoke (null, null);
		}

		/// <summary>
		/// Метод логгирует данные, запрошенные с архивного сервера.
		/// </summary>
		/// <param name="trendValues">Массив запрошенных значений точек</param>
		public static void EndTraceHistoryValues (AttributeValue[] trendValues)
		{
			// The text is built only when verbose tracing is on. With an empty array only the
			// count line is written.
			if (WebServiceClientLog.Trace.Switch.ShouldTrace (System.Diagnostics.TraceEventType.Verbose))
			{
				var builder = new StringBuilder (
					string.Format (
						"Количество полученных точек - {0} ",
						trendValues.Length));
				if (trendValues.Length > 0)
				{
					builder.AppendLine ("");
					builder.AppendLine ("время : качество : значение");

					foreach (var value in trendValues)
					{
						builder.AppendLine (String.Format ("{0} : {1} : {2}",
									value.LastChangingDateTime, value.Quality,
									value.AsStringCurrentLocale));
					}
				}
				WebServiceClientLog.Trace.TraceData (TraceEventType.Verbose,
													0, builder);
			}
		}

		#endregion //Асинхронный интерфейс

		/// <summary>
		/// Completion handler for BeginReadSourceDataWithAttributeByInterval. It reports the result
		/// to the caller's callback instead of throwing.
		/// </summary>
		private void EndReadRawAttributeByInterval (IAsyncResult ar)
		{
			var asyncResult = ar as IWtWebSvcAsyncResult;
			if (asyncResult == null)
			{
				m_AsyncResult = null;
				return;
			}
			// Clears m_AsyncResult only if it still refers to this operation, so a newer read
			// started in the meantime stays registered as pending.
			Interlocked.CompareExchange (ref m_AsyncResult, null, asyncResult);
			// The state is the two-element array built in ReadRaw, with the callback first and the
			// cookie second.
			var state = (Object[]) asyncResult.AsyncState;
			var callback = state[0] as IHistoryAsyncReaderCallback;
			var cookie = state[1];
			// A cancelled read reports only OnCancelComplete and never OnReadComplete.
			if (asyncResult.IsCanceled)
			{
				OnAsyncCancelCompleted (callback, cookie);
				return;
			}
			// These defaults reach the callback when the end call throws or returns null. Example:
			// if tagValue is non-null but its Values is null, errorCode already holds the
			// service's code, and the exception thrown next leaves values empty.
			int errorCode = -1;
			AttributeValue[] values = new AttributeValue[0];
			try
			{
				var tagValue = HistoricalInterface.EndReadSourceDataWithAttributeByInterval (asyncResult);
				if (tagValue != null)
				{
					var avalue = tagValue.AttributeValues;
					var readValues = avalue.Values;
					errorCode = avalue.ErrorCode;
					if (readValues != null)
						values = readValues.ToArray ();
					else
						throw new WebSvcException (
							StringUtilities.Format (
								"tag Id = {0}, AttributeValues.Values is null",
								tagValue.TagId));
				}
			}
			catch (Exception ex) // SilentException
			{
				// Errors are logged and swallowed because this runs as the completion callback,
				// and the endpoint is released unless still open. The caller learns of the failure
				// only through errorCode and values.
				WebServiceClientLog.Trace.TraceData (TraceEventType.Error, 0, ex);
				ReleaseHistoricalEndpoint ();
			}
			OnAsyncReadCompleted (callback, cookie, errorCode, values);
		}

		#endregion //Функции

		#region Члены IAsyncReader

		/// <summary>
		/// Возвращает истинное(raw) значение точек
		/// </summary>
		/// <param name="cookie">Пользовательские данные</param>
		/// <param name="startTime">Начальное время выборки</param>
		/// <param name="endTime">Конечное время выборки</param>
		/// <param name="count">Количество запрашиваемых точек</param>
		/// <param name="isReturnBounds">Флаг необходимости возврата граничных значений</param>
		/// <param name="callback">Интерфейс, ссылке которого передается по завершении выполнения метода</param>
		/// <param name="cancelId">Возвращаемый идентификатор метода</param>
		public bool ReadRaw (object cookie, DateTime startTime, DateTime endTime,
			int count, bool isReturnBounds, IHistoryAsyncReaderCallback callback, out int cancelId)
		{
			if (!IsAlive)
				throw new ObjectDisposedException (StringUtilities.FormatString (
					Resources.Strings.WtTagAndAtributeDescription, Tag.TagName,
					Tag.Id.ToString ("B"), AttributeName));
			// Makes sure an endpoint exists; HistoricalInterface then reads it under the lock.
			EnsureHistoricalEndpoint ();
			try
			{
				var asyncResult = (WtWebSvcAsyncResult) HistoricalInterface.BeginReadSourceDataWithAttributeByInterval ( Tag, AttributeName, startTime,
					endTime, isReturnBounds, count, IsRefresh, EndReadRawAttributeByInterval, new object[] { callback, cookie });
				// The transaction id of the underlying asynchronous operation is returned to the
				// caller as cancelId.
				cancelId = ((WebSvcRuntimeOperationAsync) asyncResult.Operation).TransactionId;
				m_AsyncResult = asyncResult;
				// The completion handler may already have run before m_AsyncResult was assigned.
				// This check clears the field again so that a finished operation does not stay
				// registered as pending.
				if (asyncResult.IsCompleted)
					Interlocked.CompareExchange (ref m_AsyncResult, null, asyncResult);
			}
			catch
			{
				// No operation is pending after a failed start; the endpoint is released, unless
				// still open, before the exception propagates.
				m_AsyncResult = null;
				ReleaseHistoricalEndpoint ();
				throw;
			}
			return (true);
		}

		/// <summary>
		/// Отменяет выполнение метода, идентификатор cancelId которого получен и возвращен
		/// методами <see cref="ReadRaw(Object,DateTime,DateTime,Int32,Boolean,IHistoryAsyncReaderCallback,Int32)"/>
		/// а интерфейс ссылка на который был передана производителю по завершении выполнения этих методов.
		/// </summary>
		/// <param name="cancelId">Идентификатор метода выполнение которого необходимо отменить</param>
		public void Cancel (int cancelId)
		{
			if (!IsAlive)
				throw new ObjectDisposedException (StringUtilities.FormatString (
					Resources.Strings.WtTagAndAtributeDescription, Tag.TagName,
					Tag.Id.ToString ("B"), AttributeName));
			// The operation cancelled is whichever read is stored in m_AsyncResult. With nothing
			// pending, the call returns without effect.
			var pendingResult = m_AsyncResult;
			if (pendingResult == null)
				return;
			// The endpoint may have been released after a failure; in that case nothing is
			// cancelled.
			var endpoint = HistoricalInterface;
			if (endpoint != null)
				endpoint.CancelAsync (pendingResult);
		}

		/// <summary>
		/// Идентификатор освобожденного объекта
		/// </summary>
		public bool IsDisposed
		{
			get { return (!IsAlive); }
		}

		#endregion //Члены IAsyncReader
	}
}
