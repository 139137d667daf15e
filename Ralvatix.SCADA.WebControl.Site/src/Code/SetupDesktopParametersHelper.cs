/*
 * Opens a desktop through the session's desktop service and walks its region tree, creating a
 * presentation handler for each leaf region and passing value parameters to it. The constructor
 * captures the user, session, project and an optional replaced region. SetupParametersToDesktop or
 * SetupParametersToDesktopEx starts the walk; the Ex form also passes the parameter values to
 * OpenDesktop. On any exception the session's service handler for the project is reset and the
 * whole operation is retried once, and a second failure propagates to the caller.
 */
using System;
using System.Web;
using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
	public class SetupDesktopParametersHelper
	{
		private readonly Guid _desktopId;
		private readonly string _parameterValues;
		private readonly string _userName;
		private readonly string _userSession;
		private readonly string _projectName;
		private readonly ReplacedRegionInfo _replacedRegionInfo;

		public SetupDesktopParametersHelper(Guid desktopId, string parameterValues, string userName, string userSession, string projectName, ReplacedRegionInfo replacedRegionInfo)
		{
			// Проверка корректности входных параметров
			ConstraintUtilities.GuidNotEmpty(desktopId, "desktopId");
			// userName may be empty but not null; parameterValues and replacedRegionInfo are not
			// checked and may be null.
			ConstraintUtilities.NotNull(userName, "userName");
			ConstraintUtilities.NotNullOrEmpty(userSession, "userSession");
			ConstraintUtilities.NotNullOrEmpty(projectName, "projectName");

			_desktopId = desktopId;
			_parameterValues = parameterValues;
			_userName = userName;
			_userSession = userSession;
			_projectName = projectName;
			_replacedRegionInfo = replacedRegionInfo;
		}

		public void SetupParametersToDesktop()
		{
			try
			{
				DesktopRegionInfo desktopInfo = Handler.OpenDesktop(_userName,
						_userSession, _projectName, _desktopId);

				StepIntoFrames(desktopInfo);
			}
			catch (Exception)
			{
				// After the reset, the Handler property reads the session again, so the retry uses
				// a fresh service handler; exceptions thrown by the retry are not caught here.
				HttpContext.Current.Session.ResetServiceHandler(_projectName, ServiceTypeCode);

				DesktopRegionInfo desktopInfo = Handler.OpenDesktop(_userName,
									_userSession, _projectName, _desktopId);

				StepIntoFrames(desktopInfo);
			}
		}

		public void SetupParametersToDesktopEx()
		{
			try
			{
				DesktopRegionInfo desktopInfo = Handler.OpenDesktop(_userName,
						_userSession, _projectName, _desktopId, _parameterValues);

				StepIntoFrames(desktopInfo);
			}
			catch (Exception)
			{
				HttpContext.Current.Session.ResetServiceHandler(_projectName, ServiceTypeCode);

				DesktopRegionInfo desktopInfo = Handler.OpenDesktop(_userName,
									_userSession, _projectName, _desktopId, _parameterValues);

				StepIntoFrames(desktopInfo);
			}
		}

		private void StepIntoFrames(DesktopRegionInfo regionInfo)
		{
			// A region is treated as a split only when both children are set; a region with just
			// one child is handled as a leaf and must then have a Locator.
			if (regionInfo.FirstRegion != null && regionInfo.SecondRegion != null)
			{
				StepIntoFrames(regionInfo.FirstRegion);
				StepIntoFrames(regionInfo.SecondRegion);
			}
			else
			{
				SetupParametersToPresentation(regionInfo);
			}
		}
		
		private void SetupParametersToPresentation(DesktopRegionInfo regionInfo)
		{
			// A null region is skipped silently, while a leaf without a Locator throws
			// ArgumentException and triggers the retry in the calling method.
			if (regionInfo == null) return;

			// Попытка получить локатор презентации
			if (regionInfo.Locator == null) throw new ArgumentException("info.Locator == null");

			WebPresentationInfo locator = regionInfo.Locator;
			PresentationHandler presentationHandler;
			// Если рабочий стол является заменяемым регионом,
			// нужно открывать в нем презентацию с идентификатором,
			// указанным в навигации
			if (_replacedRegionInfo != null && _replacedRegionInfo.ReplacedRegionId == regionInfo.Id)
			{
				// When the region id matches, the presentation identity comes from the
				// navigation's replaced region instead of the locator; the user name and session
				// id come from the current HTTP context, not from the constructor arguments.
				presentationHandler = PresentationHandler.Create(
					HttpContext.Current.User.Identity.Name,
					HttpContext.Current.Session.SessionID,
					_replacedRegionInfo.TypeCode, _replacedRegionInfo.Name,
					_projectName, _replacedRegionInfo.ProjectItemId, _replacedRegionInfo.TreeId,
					_replacedRegionInfo.NodeId, _desktopId, regionInfo.WebViewParameters);
			}
			else
			{
				presentationHandler = PresentationHandler.Create(
					HttpContext.Current.User.Identity.Name,
					HttpContext.Current.Session.SessionID, 
					locator.TypeCode, locator.Name,_projectName, 
					locator.ProjectItemId, locator.TreeId, locator.NodeId,
					_desktopId, regionInfo.WebViewParameters);
			}

			//устанавливаем параметры значений
			presentationHandler.SetValueParameters(_userName, _userSession, !String.IsNullOrEmpty(regionInfo.WebViewParameters) ? regionInfo.WebViewParameters : _parameterValues);
			
			// Region WebViewParameters, when non-empty, take priority over the helper's parameter
			// values in the call above.
			System.Diagnostics.Trace.WriteLine(presentationHandler.PresentationName + " " + presentationHandler.PresentationPageName);
		}
		#region Properties
		/// <summary>
		/// Делегат к сервису.
		/// </summary>
		private IDesktopServiceHandler Handler
		{
			get
			{
					// Read from the session on every access rather than cached; the cast throws
					// InvalidCastException if the stored handler does not implement
					// IDesktopServiceHandler.
					return (IDesktopServiceHandler)HttpContext.Current.Session.GetServiceHandler(_projectName, ServiceTypeCode);
			}
		}
		
		/// <summary>Код типа рабочий стол.
		/// </summary>
		public Guid ServiceTypeCode
		{
			// The same type code is used both to fetch and to reset the session's service handler.
			get { return SPresentationTypeCodeId; }
		}

		public static readonly Guid SPresentationTypeCodeId = new Guid("{498C0FBF-1114-4350-98BB-3DF6897011BA}");
		#endregion
	}
}
