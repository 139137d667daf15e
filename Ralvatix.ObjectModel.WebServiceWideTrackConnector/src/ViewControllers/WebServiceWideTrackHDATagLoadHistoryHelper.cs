using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;
using Ralvatix.ObjectModel.WebServiceWideTrack.Runtime;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.TagManaging;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.ViewControllers
{
	/// <summary>
	/// Помощник загрузки истории тега. Работает с одним источником данных.
	/// </summary>
	internal class WebServiceWideTrackHDATagLoadHistoryHelper : ILoadHistoryHelper
	{
		/// <summary>
		/// Идентификатор раздела справки, для помощи пользователю.
		/// </summary>
		private const string HELP_TOPIC_ID = "webservice_widetrack_history";

		/// <summary>
		/// Коннектор к веб-сервису WideTrack.
		/// </summary>
		private readonly WebServiceWideTrackHDAConnectorObject _connector;

		private readonly IWtWebSvcRuntimeService _runtime;

		private readonly WebServiceWideTrackHDATagDescriptor _tag;

		/// <summary>
		/// Тег хелпер.
		/// </summary>
		public WebServiceWideTrackHDATagLoadHistoryHelper(
			WebServiceWideTrackHDAConnectorObject connector, 
			IWtWebSvcRuntimeService runtime, 
			WebServiceWideTrackHDATagDescriptor tag )
		{

			Constraints.ParameterNotNull( connector, "connector" );
			Constraints.ParameterNotNull( runtime, "runtime" );
			Constraints.ParameterNotNull( tag, "tag" );

			_connector = connector;
			_runtime = runtime;
			_tag = tag;
		}

		/// <summary>
		/// Получить полный путь до источника данных в WideTrack.
		/// </summary>
		/// <returns>Возвращает полный путь до источника в WideTrack.</returns>
		public string GetSourceFullName()
		{
			return _tag.WideTrackTagFullName;
		}

		/// <summary>
		/// Загружает историю.
		/// </summary>
		/// <param name="startDateTime">Время начала загружаемой истории.</param>
		/// <param name="endDateTime">Время конца загружаемой истории.</param>
		/// <param name="pointsCount">Количество точек.</param>
		/// <param name="includeBounds">Получить значения на концах диапазона времени.</param>
		/// <param name="values">Полученное историческое значения.</param>
		/// <param name="isSyncQuery">Синхронный запрос.</param>
		/// <param name="loadAttributeName">Имя атрибута, для загрузки истории</param>
		/// <returns>Время прошедшее при загрузке истории.</returns>
		public TimeSpan LoadHistory( DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery,
			string loadAttributeName)
		{

			// startDateTime and endDateTime are value types, so these two checks can never fail;
			// only loadAttributeName is really validated.
			Constraints.ParameterNotNull( startDateTime, "startDateTime" );
			Constraints.ParameterNotNull( endDateTime, "endDateTime" );
			Constraints.ParameterNotNullOrEmpty( loadAttributeName, "loadAttributeName" );
			
			// Callers always get a non-null array; it stays empty when the reader cannot be
			// obtained or reading fails.
			values = new AttributeValue[0];
			var stopWatch = new System.Diagnostics.Stopwatch();

			try
			{
				//Получение синхронного считывателя истории
				using( var historicalSyncReader = _runtime.QueryEndpointHistoricalSyncReader( _connector.HistoricalEndPointId, 
						new WtTagItem( _tag.WideTrackTagId, _tag.FullPath), loadAttributeName, _connector.WriteDataRequired, _connector.WideTrackProjectHolderTime ) )
				{

					// Only ReadRaw is timed; opening the reader is left out of the measured span.
					stopWatch.Start();
					historicalSyncReader.ReadRaw( startDateTime, endDateTime, pointsCount, includeBounds, out values );
					stopWatch.Stop();
				}

			}
			catch ( Exception exception )
			{
				// Failures are logged, not rethrown, so callers only see an empty result and the
				// elapsed time of whatever ran.
				WebServiceWideTrackHDAConnectorLog.Trace.TraceData( TraceEventType.Error, 0, exception );
			}

			// When ReadRaw throws, the stopwatch is never stopped, and the elapsed value covers
			// only the time up to the exception.
			return stopWatch.Elapsed;
		}

		/// <summary>
		/// Получить список атрибутов тега, для которых можно выгрузить историю.
		/// </summary>
		public List<string> GetTagAttributesList()
		{
			// Service attributes are left out, so only user-visible attributes are offered for
			// history loading.
			return _tag.GetAttributeDescriptorsExceptService().Select( attr => attr.Name ).ToList();
		}

		public string LoadHistoryHelpTopicId
		{
			get { return HELP_TOPIC_ID; }
		}

		// The web service keeps no reserve history and no history groups of its own.
		public TimeSpan LoadReserveHistory(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName)
		{
			throw new NotSupportedException();
		}

		public TimeSpan LoadReserveHistoryFromProject(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName)
		{
			throw new NotSupportedException();
		}

		public TimeSpan LoadReserveHistoryFromAnotherStorage(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName, string reserveStoragePath, string masterStorageId)
		{
			throw new NotSupportedException();
		}

		public TimeSpan LoadReserveHistoryFromAnotherGroup(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName, string storageGroupName)
		{
			throw new NotSupportedException();
		}

		public TrendStorageTypes GetSourceTrendStorageType()
		{
			throw new NotSupportedException();
		}

		public bool GetIsTrendReservation()
		{
			throw new NotSupportedException();
		}

		public List<string> GetHistorySettingsGroupsName()
		{
			throw new NotSupportedException();
		}

		public string GetMasterStorageId()
		{
			throw new NotSupportedException();
		}
	}
}
