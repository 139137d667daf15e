/*
 * Declares the remoting contracts the site calls on the application server. One covers data
 * sources, sign-in and project browsing, one covers desktops, and one each covers an open
 * mnemoscheme and an open report. Mnemoscheme calls identify the user's view with a single
 * RequestParams. Report and browsing calls pass the user name, session id, project name and view
 * ids one by one. Browsing narrows step by step, with each list taking the ids chosen at the level
 * above.
 */
namespace Ralvatix.SCADA.WebControl.Lib
{
	using System;
	using System.Collections.Generic;

	using Ralvatix.SCADA.WebControl.Lib.HotSpots;
	using Ralvatix.SCADA.WebControl.Lib.Parameters;

	/// <summary>
	/// Сервер веб-приложения, к которому сайт подключается по remoting: источники данных,
	/// вход и выход пользователя, структура проекта.
	/// </summary>
	public interface IApplicationServerManager
	{
		IEnumerable<string> GetDataSources();

		/// <summary>
		/// Reports the outcome as a bool; the overload below also takes a client id.
		/// </summary>
		bool Authenticate(string dataSource, string sessionId, string userName, string ipAddress, string userPassword);

		bool Authenticate(Guid clientId, string dataSource, string sessionId, string userName, string ipAddress, string userPassword);

		void EndUserSession(string dataSource, string userName, string sessionId);

		WebProjectItemInfo[] ListProjectItems(string userName, string sessionId, string projectName);

		/// <summary>
		/// Takes a project item id from the ListProjectItems results; ListPresentations then also
		/// takes an object id chosen from the nodes returned here.
		/// </summary>
		WebObjectTreeNodeInfo[] ListProjectItemTreeNodes(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId);

		WebPresentationInfo[] ListPresentations(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId);
	}

	/// <summary>
	/// Рабочие столы пользователя.
	/// </summary>
	public interface IDesktopServiceHandler
	{
		DesktopRegionInfo OpenDesktop(string userName, string sessionId, string projectName, Guid desktopId);

		/// <summary>
		/// Same as the overload above, plus the view parameter values as one string.
		/// </summary>
		DesktopRegionInfo OpenDesktop(string userName, string sessionId, string projectName, Guid desktopId, string viewParametersValues);
	}

	/// <summary>
	/// Мнемосхема, открытая пользователем: изображение, горячие точки и реакции на клики.
	/// </summary>
	public interface IServerMnemoschemePresentationHandler
	{
		void DoClick(RequestParams requestParams, string primitiveFullName);

		/// <summary>
		/// The click is located by image coordinates instead of by primitive name.
		/// </summary>
		void DoCoordinatedClick(RequestParams requestParams, int x, int y);

		void DoEnterValue(RequestParams requestParams, string primitiveFullName, string reactionId, string enteredValue);

		IWebParameter GetInputValue(RequestParams requestParams, string primitiveFullName, string reactionId);

		void DoAckCondition(RequestParams requestParams, string primitiveFullName, string reactionId, string comment);

		bool GetNeedCommentState(RequestParams requestParams, string reactionId);

		void SetValueParameters(RequestParams requestParams, string valueParameters);

		/// <summary>
		/// Qualified as HotSpots.Action because the plain name would clash with System.Action,
		/// since both namespaces are imported.
		/// </summary>
		IEnumerable<HotSpots.Action> GetActions(RequestParams requestParams, string primitiveFullName);

		void ApplyNowTypeActions(RequestParams requestParams, string primitiveFullName);

		string GetParameterValues(RequestParams requestParams, string primitiveFullName, string reactionId);

		/// <summary>
		/// needUpdate is an extra out value returned by the server together with the parameter
		/// list.
		/// </summary>
		IEnumerable<IWebParameter> GetParameters(RequestParams requestParams, out bool needUpdate);

		void SetParameters(RequestParams requestParams, IEnumerable<IWebParameter> parameters);

		HotSpotBase[] GetHotSpots(RequestParams requestParams);

		byte[] GetMnemosheme(RequestParams requestParams);

		bool CheckPermitionsByReaction(RequestParams requestParams, string primitiveFullName, string reactionId, out string message);
	}

	/// <summary>
	/// Отчет, открытый пользователем: определение, снимки данных и их история.
	/// </summary>
	public interface IServerReportPresentationHandler
	{
		string GetReport(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName);

		WebReportSnapshot GetReportData(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName,
										DateTime snapshotDate, TimeZone timeZone, WebParameter[] webParameters);

		/// <summary>
		/// Same snapshot request as above, but the parameter values are passed as one string
		/// instead of WebParameter objects.
		/// </summary>
		WebReportSnapshot GetReportData(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName,
										DateTime snapshotDate, TimeZone timeZone, string valueParameters);

		/// <summary>
		/// Snapshot times between from and to; WebTreeNode.CreateTree turns such an array into a
		/// tree with one leaf per time.
		/// </summary>
		DateTime[] GetDataSnapshotHistory(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName,
										  DateTime from, DateTime to);

		string GetReportPresentationFullName(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName);
	}
}
