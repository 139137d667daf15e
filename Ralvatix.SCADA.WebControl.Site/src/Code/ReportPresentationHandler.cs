using System;
using System.IO;
using System.Collections.Generic;

using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.Parameters;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
	/// <summary>
	/// Обработчик отчета.
	/// </summary>
	public class ReportPresentationHandler : PresentationHandler
	{
		#region Private fields

		/// <summary>
		/// Идентификатор компонентны отчета.
		/// </summary>
		public static readonly Guid SPresentationTypeCodeId = new Guid("CA22175B-C019-47C5-97A9-7C78F1F7BD9B");

		#endregion

		#region Private constants

		/// <summary>
		/// URL для иконки компоненты отчета в проекте.
		/// </summary>
		private const string m_imageUrl = "Images/Report.ico";

		/// <summary>
		/// Имя страницы компоненты отчета.
		/// </summary>
		private const string m_presentationPageName = @"Report.aspx";

		#endregion

		#region Public methods

		/// <summary>
		/// Создание экземпляра класса обработчика компоненты отчета по указанному контексту страницы.
		/// </summary> 
		/// <param name="context"> Страница, которой принадлежит компонента отчета. </param>
		/// <returns> экземпляр класса обработчика компоненты отчета. </returns>
		public static ReportPresentationHandler Create(System.Web.HttpContext context)
		{
			// Checks run in order: missing context, then missing request, then the required
			// request values. Each failure throws WebControlException before any handler is built.
			if(context == null)
            {
				throw new WebControlException(@"HttpContext is not provided!");
            }

			if (context.Request == null)
			{
				throw new WebControlException(@"HttpRequest is not provided!");
			}

			if(!IfRequestValid(context.Request))
			{
				throw new WebControlException(@"HttpContext not valid!");
			}

			var result = new ReportPresentationHandler();
			result.Initialize(context);

			return result;
		}

		/// <summary>
		/// True only when Type, ObjectId, Name, ProjectName, ProjectItemId and TreeId are all
		/// present and Type names the report component. The indexer looks in the query string,
		/// form, cookies and server variables. A Type that is not a GUID makes the Guid constructor
		/// throw FormatException instead of returning false.
		/// </summary>
		public static bool IfRequestValid(System.Web.HttpRequest request)
		{
			return null != request[@"Type"] &&
				null != request[@"ObjectId"] &&
				null != request[@"Name"] &&
				null != request[@"ProjectName"] &&
				null != request[@"ProjectItemId"] &&
				null != request[@"TreeId"] &&
				  // Проверка, является ли компонента отчетом.
				new Guid(Convert.ToString(request[@"Type"])).Equals(SPresentationTypeCodeId);
		}

		#endregion

		#region Protected properties

		public override string PresentationPageName
		{
			get { return m_presentationPageName; }
		}

		public override Guid ServiceTypeCode
		{
			get { return SPresentationTypeCodeId; }
		}

		public override string ImageUrl
		{
			get { return m_imageUrl; }
		}

		#endregion

		#region Private properties

        /// <summary>
        /// The cast throws InvalidCastException if the service handler is not a report handler.
        /// </summary>
        private IServerReportPresentationHandler ServerPresentationHandler
        {
            get { return (IServerReportPresentationHandler)this.GetServiceHandler(); }
        }

		#endregion

		#region Public methods

		/// <summary>
		/// Загрузка определения отчета.
		/// </summary>
		/// <param name="userName"> Пользователь. </param>
		/// <param name="sessionId"> Идентификатор сессии. </param>
		/// <returns> Определение отчета. </returns>
		public StringReader LoadReportDefinition(string userName, string sessionId)
		{
			// Any exception resets the service handler and repeats the call exactly once. An
			// exception from the repeat reaches the caller. Every server call in this class
			// follows the same rule.
			try
			{
				return new StringReader(this.ServerPresentationHandler.GetReport(userName, sessionId, this.ProjectName, this.ProjectItemId, this.TreeId, this.ObjectId, this.PresentationName));
			}
			catch (Exception)
			{
                this.ResetServiceHandler();
                return new StringReader(this.ServerPresentationHandler.GetReport(userName, sessionId, this.ProjectName, this.ProjectItemId, this.TreeId, this.ObjectId, this.PresentationName));
			}
		}

		/// <summary>
		/// Загрузка данных для отчета.
		/// </summary>
		/// <param name="userName"> Пользователь. </param>
		/// <param name="sessionId"> Идентификатор сессии. </param>
		/// <param name="time"> Время начала значений. </param>
		/// <param name="timeZone"> Временная зона. </param>
		/// <param name="parameters"> Параметры. </param>
		/// <returns> Данные для отчета. </returns>
		public WebReportSnapshot LoadReportData(string userName, string sessionId, DateTime time, TimeZone timeZone, WebParameter[] parameters)
		{
			// Same reset-and-retry-once rule. Parameters go to the server as typed objects.
			try
			{
                return this.ServerPresentationHandler.GetReportData(userName, sessionId,
					this.ProjectName, this.ProjectItemId, this.TreeId, this.ObjectId, this.PresentationName, time, timeZone, parameters);
			}
			catch(Exception)
			{
                this.ResetServiceHandler();
                return this.ServerPresentationHandler.GetReportData(userName, sessionId, 
					this.ProjectName, this.ProjectItemId, this.TreeId, this.ObjectId, this.PresentationName, time, timeZone, parameters);
			}
		}

		/// <summary>
		/// Загрузка данных для отчета.
		/// </summary>
		/// <param name="userName"> Пользователь. </param>
		/// <param name="sessionId"> Идентификатор сессии. </param>
		/// <param name="time"> Время начала значений. </param>
		/// <param name="timeZone"> Временная зона. </param>
		/// <param name="parameters"> Параметры. </param>
		/// <returns> Данные для отчета. </returns>
		public WebReportSnapshot LoadReportData(string userName, string sessionId, DateTime time, TimeZone timeZone, string parameters)
		{
			// This overload passes the parameters as a single string. The retry rule is the same.
			try
			{
                return this.ServerPresentationHandler.GetReportData(userName, sessionId,
					this.ProjectName, this.ProjectItemId, this.TreeId, this.ObjectId, this.PresentationName, time, timeZone, parameters);
			}
			catch(Exception)
			{
                this.ResetServiceHandler();
                return this.ServerPresentationHandler.GetReportData(userName, sessionId, 
					this.ProjectName, this.ProjectItemId, this.TreeId, this.ObjectId, this.PresentationName, time, timeZone, parameters);
			}
		}

		/// <summary>
		/// Возвращает список доступных снимков в истории.
		/// </summary>
		/// <param name="userName">Имя пользователя.</param>
		/// <param name="sessionId">Идентификатор сессии.</param>
		/// <returns>Коллекция снимков.</returns>
		public DateTime[] GetDataSnapshotHistory(string userName, string sessionId, DateTime from, DateTime to)
		{
			// The from and to bounds are passed on as given, with no ordering check here. The
			// retry rule is the same.
			try
			{
                return this.ServerPresentationHandler.GetDataSnapshotHistory(userName, sessionId,
					this.ProjectName, this.ProjectItemId, this.TreeId, this.ObjectId, this.PresentationName, from, to);
			}
			catch (Exception)
			{
                this.ResetServiceHandler();
                return this.ServerPresentationHandler.GetDataSnapshotHistory(userName, sessionId,
					this.ProjectName, this.ProjectItemId, this.TreeId, this.ObjectId, this.PresentationName, from, to);
			}
		}

		/// <summary>
		/// Метод для установки параметров.
		/// </summary>
		/// <param name="parameters"> Параметры. </param>
		public void SetParameters(string userName, string sessionId, IEnumerable<IWebParameter> parameters)
		{
		}

		/// <summary>
		/// Метод для установки параметров.
		/// </summary>
		/// <param name="valueParameters"> Параметры. </param>
		public override void SetValueParameters(string userName, string sessionId, string valueParameters)
		{
		}

        /// <summary>
        /// Метод получения полного имени компоненты отчета.
        /// </summary>
        /// <param name="userName"> Имя пользователя. </param>
        /// <param name="sessionId"> Идентификатор сессии. </param>
        /// <returns> Полное имя компоненты отчета. </returns>
        public string GetReportPresentationFullName(string userName, string sessionId)
        {
			// The retry rule is the same: one reset, one repeat, and a second failure propagates.
			try
			{
                return this.ServerPresentationHandler.GetReportPresentationFullName(userName, sessionId,
					this.ProjectName, this.ProjectItemId, this.TreeId, this.ObjectId, this.PresentationName);
			}
			catch (Exception)
			{
                this.ResetServiceHandler();
                return this.ServerPresentationHandler.GetReportPresentationFullName(userName, sessionId,
					this.ProjectName, this.ProjectItemId, this.TreeId, this.ObjectId, this.PresentationName);
			}
        }
		#endregion
	}
}
