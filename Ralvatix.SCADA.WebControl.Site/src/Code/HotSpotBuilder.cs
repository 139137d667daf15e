/*
 * Turns a hot spot's configured click actions into client-side JavaScript that runs when an
 * image-map hot spot is clicked. ConfigureClickHotSpot reorders the actions with
 * GetApplyaebleActions, then appends script fragments in a fixed order: apply-now callback, alarms
 * window, events window, acknowledge-comment panel, input-value callback, and one callback per
 * navigation action. Server-bound fragments carry an ActionInfo XML element whose Type child tells
 * the kind of request, sent through the ASP.NET page callback mechanism. All members are static
 * and share no state, so each call builds its script only from its arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;
using Ralvatix.SCADA.WebControl.Site.Controls;
using System.Xml.Linq;
using System.IO;
using Action = Ralvatix.SCADA.WebControl.Lib.HotSpots.Action;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
	internal class HotSpotBuilder
	{
		public static void ConfigureClickHotSpot(HotSpotClicked hotSpot, Page ownerPage, HotSpotBase customHotSpot)
		{
			#region Input parameters control.

			ConstraintUtilities.NotNull(hotSpot, "hotSpot");
			ConstraintUtilities.NotNull(ownerPage, "ownerPage");
			ConstraintUtilities.NotNull(customHotSpot, "customHotSpot");

			#endregion

			// Navigate mode makes the hot spot render with a link target, which
			// BuildEmptyNavigateUrlOfHotSpot later sets to an empty script so only the onclick
			// code acts.
			hotSpot.HotSpotMode = System.Web.UI.WebControls.HotSpotMode.Navigate;

			StringBuilder onClickScript = new StringBuilder();
			// The reordered list feeds the apply-now, acknowledge, input-value and navigation
			// builders, while the alarm and event checks below look at the hot spot's full action
			// list.
			IList<Action> applyaebleActions = GetApplyaebleActions(customHotSpot);
			onClickScript.Append(BuildApplyNowPartOfHotSpot(applyaebleActions, ownerPage));

			if (customHotSpot.Actions.Any(action => action is Lib.HotSpots.ClickActionShowAlarms))
			{
				onClickScript.Append(BuildShowActiveAlarmsHotSpot());
			}
			if (customHotSpot.Actions.Any(action => action is Lib.HotSpots.ClickActionShowEvents))
			{
				onClickScript.Append(BuildShowEventsProtocolHotSpot());
			}
			onClickScript.Append(BuildInputAckCommentPartOfHotSpot(applyaebleActions));
			onClickScript.Append(BuildInputValuePartOfHotSpot(applyaebleActions, ownerPage));
			onClickScript.Append(BuildNavigatePartOfHotSpot(applyaebleActions, ownerPage));

			// When no fragment produced any script, no onclick attribute is added at all.
			if (onClickScript.Length > 0)
			{
				hotSpot.AddAttribute("onclick", onClickScript.ToString());
			}

			hotSpot.AddAttribute("contextmenu", "alert('contextmenu alert')");

			// Runs last and replaces any navigate URL, so clicking the link does not leave the
			// page and all work happens in the onclick script.
			BuildEmptyNavigateUrlOfHotSpot(hotSpot);
		}
	  
		private static string BuildNavigatePartOfHotSpot(IEnumerable<Action> actions, Page ownerPage)
		{
			string navigateScript = string.Empty;
		
			// Only actions whose ValidateAction returns no messages are rendered; alarm and event
			// actions are left out here because ConfigureClickHotSpot already emitted NavigateTo
			// calls for them.
			IEnumerable<ClickNavigationAction> clickNavigationActions =
				actions.OfType<ClickNavigationAction>().Where(a => !a.ValidateAction().Any() &&
				                                                   !(a is ClickActionShowAlarms) && !(a is ClickActionShowEvents));

			// Each valid navigation action adds its own callback call, so several actions give
			// several callbacks that the browser starts one after another in list order.
			foreach (ClickNavigationAction navigateClickAction in clickNavigationActions)
			{
				navigateScript += GetNavigateActionCallbackScript(navigateClickAction, ownerPage);
			}

			return navigateScript;
		}

		/// <summary>
		/// Builds the order: first show-alarms action, first show-events action, then every action
		/// before the first navigation action, then all navigation actions in their original order.
		/// For example [Ack, Nav1, InputValue, Nav2] gives [Ack, Nav1, Nav2], so non-navigation
		/// actions placed after the first navigation action are left out.
		/// </summary>
		private static IList<Action> GetApplyaebleActions(HotSpotBase customHotSpot)
		{
			Action showAlarmsAction = customHotSpot.Actions.FirstOrDefault(act => act is ClickActionShowAlarms);
			Action showEventsAction = customHotSpot.Actions.FirstOrDefault(act => act is ClickActionShowEvents);
			IEnumerable<Action> precedingActions = customHotSpot.Actions.TakeWhile(act => !(act is ClickNavigationAction));
			IEnumerable<Action> navigationActions = customHotSpot.Actions.Where(act => (act is ClickNavigationAction));
			List<Action> actions = new List<Action>();
			if(showAlarmsAction!=null) actions.Add(showAlarmsAction);
			if (showEventsAction != null) actions.Add(showEventsAction);
			actions.AddRange(precedingActions);
			actions.AddRange(navigationActions);
			return actions;
		}

		/// <summary>Строит java-скрипт под перехода на презентацию.
		/// </summary>
		/// <param name="navigateAction">Действие навигации при клике.</param>
		/// <param name="ownerPage">Страница на клиенте.</param>
		private static string GetNavigateActionCallbackScript(ClickNavigationAction navigateAction, Page ownerPage)
		{
			XElement navigateParameters;
			
			// The as casts are tested in this order and the first match picks the parameter
			// builder; any other navigation action falls back to a plain Navigation element.
			ClickNavigationToDesktopAction navigateToDesktopAction = navigateAction as ClickNavigationToDesktopAction;
			ClickNavigationOpenPresentationInOtherRegionInOtherDesktopAction desktopNavigationWithReplaceRegion = navigateAction as ClickNavigationOpenPresentationInOtherRegionInOtherDesktopAction;
			ClickNavigationOpenPresentationInOtherRegionInCurrentDesktopAction desktopNavigationWithoutReplaceRegion = navigateAction as ClickNavigationOpenPresentationInOtherRegionInCurrentDesktopAction;
		
			if (navigateToDesktopAction != null)
			{
				navigateParameters = GetToDesktopNavigateParameters(navigateToDesktopAction);
			}
			else if (desktopNavigationWithReplaceRegion != null)
			{
				navigateParameters = GetToDesktopNavigateWithReplaceRegionParameters(desktopNavigationWithReplaceRegion);
			}
			else if (desktopNavigationWithoutReplaceRegion != null)
			{
				navigateParameters = GetToDesktopNavigateWithoutReplaceRegionParameters(desktopNavigationWithoutReplaceRegion);
			}
			else
			{
				// The same action supplies both the target URL and the PrimitiveFullName and
				// ReactionId parameters.
				navigateParameters = GetPresentationNavigateParameters(navigateAction, navigateAction);
			}
			return GetActionCallbackScript(navigateParameters, ownerPage);
		}

		private static string BuildApplyNowPartOfHotSpot(IEnumerable<Action> actions, Page ownerPage)
		{
			string clickScript = string.Empty;
			// Only the first apply-now action in the list is turned into a callback.
			Action clickAction = actions.FirstOrDefault(act => act is ClickApplyActionNow);
			if (clickAction != null)
			{
				clickScript += GetActionCallbackScript(GetClickParameters(clickAction), ownerPage);
			}

			return clickScript;
		}

		/// <summary>Строит java-скрипт по выполнению события запроса на перход к параметрам в соответствии с параметрами навигации.
		/// </summary>
		/// <param name="navigateParameters">Параметры навигации при клике.</param>
		/// <param name="ownerPage">Страница на клиенте.</param>
		private static string GetActionCallbackScript(XElement navigateParameters, Page ownerPage)
		{
			StringWriter writer = new StringWriter();
			// DisableFormatting keeps the XML on one line with no indentation whitespace.
			navigateParameters.Save(writer, SaveOptions.DisableFormatting);
			writer.Flush();
			// Percent-encoding makes the XML fit inside a single-quoted JavaScript literal; for
			// example "<ActionInfo>" becomes "%3CActionInfo%3E", so quotes and angle brackets
			// cannot end the literal.
			string parametrs = Uri.EscapeDataString(writer.ToString());
			// The callback result goes to the client function HotSpotClicked with context
			// 'hotspot', errors go to ProcessCallBackError, and the last argument makes the call
			// asynchronous. The trailing semicolon lets fragments be concatenated.
			string callbackScript = ownerPage.ClientScript.GetCallbackEventReference(ownerPage, "'" + parametrs + "'", "HotSpotClicked", "'hotspot'", "ProcessCallBackError", true) + ";";
			return callbackScript;
		}

		#region scriptFormating

		private static XElement GetClickParameters(Action actionClick)
		{
			// Type Click marks an immediate apply request; only the primitive name and reaction id
			// are sent.
			var actionElement =
			new XElement("ActionInfo",
			  new XElement("Type", "Click"),		// точка навигации при клике
			  new XElement("PrimitiveFullName", actionClick.Parameters["PrimitiveFullName"]),
			  new XElement("ReactionId", actionClick.Parameters["ReactionId"])
			  );
			return actionElement;
		}
	

		private static XElement GetToDesktopNavigateWithReplaceRegionParameters(
			ClickNavigationOpenPresentationInOtherRegionInOtherDesktopAction desktopNavigationWithReplaceRegion)
		{
			// This variant takes DesktopId from the action's ToDesktopId, the desktop being
			// navigated to. Several parameter keys are renamed on output: Type becomes TypeCode,
			// Name becomes PresentationName and ObjectId becomes NodeId.
			XElement actionElement = new XElement("ActionInfo",
													 new XElement("Type", "NavigationToDesktop"),		// переход к xaml-окну на рабочий стол 
													 new XElement("PrimitiveFullName", desktopNavigationWithReplaceRegion.Parameters["PrimitiveFullName"]),
													 new XElement("ReactionId", desktopNavigationWithReplaceRegion.Parameters["ReactionId"]),
													 new XElement("DesktopId", desktopNavigationWithReplaceRegion.Parameters["ToDesktopId"]),
													 new XElement("ValueParameters", desktopNavigationWithReplaceRegion.Parameters["ValueParameters"]),
													 new XElement("ReplaceRegionId", desktopNavigationWithReplaceRegion.Parameters["ReplaceRegionId"]),
													 new XElement("TypeCode", desktopNavigationWithReplaceRegion.Parameters["Type"]),
													 new XElement("PresentationName", desktopNavigationWithReplaceRegion.Parameters["Name"]),
													 new XElement("ProjectItemId", desktopNavigationWithReplaceRegion.Parameters["ProjectItemId"]),
													 new XElement("TreeId", desktopNavigationWithReplaceRegion.Parameters["TreeId"]),
													 new XElement("NodeId", desktopNavigationWithReplaceRegion.Parameters["ObjectId"]),
													 new XElement("TargetUrl", desktopNavigationWithReplaceRegion.GetNavigationUrl()),
													 new XElement("Target", desktopNavigationWithReplaceRegion.Target));
		
			return actionElement;
		}
		private static XElement GetToDesktopNavigateWithoutReplaceRegionParameters(
			ClickNavigationOpenPresentationInOtherRegionInCurrentDesktopAction desktopNavigationWithReplaceRegion)
		{
			// Same element layout as the other-desktop variant, but DesktopId is read from
			// FromDesktopId, the desktop the hot spot belongs to, so the region is replaced in the
			// current desktop.
			XElement actionElement = new XElement("ActionInfo",
													 new XElement("Type", "NavigationToDesktop"),		// переход к xaml-окну на рабочий стол 
													 new XElement("PrimitiveFullName", desktopNavigationWithReplaceRegion.Parameters["PrimitiveFullName"]),
													 new XElement("ReactionId", desktopNavigationWithReplaceRegion.Parameters["ReactionId"]),
													 new XElement("DesktopId", desktopNavigationWithReplaceRegion.Parameters["FromDesktopId"]),
													 new XElement("ReplaceRegionId", desktopNavigationWithReplaceRegion.Parameters["ReplaceRegionId"]),
													 new XElement("ValueParameters", desktopNavigationWithReplaceRegion.Parameters["ValueParameters"]),
													 new XElement("TypeCode", desktopNavigationWithReplaceRegion.Parameters["Type"]),
													 new XElement("PresentationName", desktopNavigationWithReplaceRegion.Parameters["Name"]),
													 new XElement("ProjectItemId", desktopNavigationWithReplaceRegion.Parameters["ProjectItemId"]),
													 new XElement("TreeId", desktopNavigationWithReplaceRegion.Parameters["TreeId"]),
													 new XElement("NodeId", desktopNavigationWithReplaceRegion.Parameters["ObjectId"]),
													 new XElement("TargetUrl", desktopNavigationWithReplaceRegion.GetNavigationUrl()),
													 new XElement("Target", desktopNavigationWithReplaceRegion.Target));

			return actionElement;
		}
		private static XElement GetPresentationNavigateParameters(ClickNavigationAction navigateAction,
			Action actionForParameters)
		{
			// When navigateAction is null, TargetUrl and Target are still emitted, but empty;
			// actionForParameters must be non-null because its Parameters are read
			// unconditionally.
			string targetUrl = string.Empty;
			string target = string.Empty;

			if (navigateAction != null)
			{
				targetUrl = navigateAction.GetNavigationUrl();
				target = navigateAction.Target;
			}

			var actionElement = new XElement("ActionInfo",
				new XElement("Type", "Navigation"),		
				new XElement("PrimitiveFullName", actionForParameters.Parameters["PrimitiveFullName"]),
				new XElement("ReactionId", actionForParameters.Parameters["ReactionId"]),
				new XElement("TargetUrl", targetUrl),
				new XElement("Target", target));
			return actionElement;
		}
		
		private static XElement GetToDesktopNavigateParameters(ClickNavigationToDesktopAction navigateToDesktopAction)
		{
			// Desktop navigation without region replacement sends only the target desktop and its
			// value parameters besides the common fields.
			XElement actionElement = new XElement("ActionInfo",
													new XElement("Type", "NavigationToDesktop"),		// переход к xaml-окну на рабочий стол 
													new XElement("PrimitiveFullName", navigateToDesktopAction.Parameters["PrimitiveFullName"]),
													new XElement("ReactionId", navigateToDesktopAction.Parameters["ReactionId"]),
													new XElement("DesktopId", navigateToDesktopAction.Parameters["ToDesktopId"]),
													new XElement("ValueParameters", navigateToDesktopAction.Parameters["ValueParameters"]),
													new XElement("TargetUrl", navigateToDesktopAction.GetNavigationUrl()),
													new XElement("Target", navigateToDesktopAction.Target));

			return actionElement;
		}
		
		private static string BuildInputAckCommentPartOfHotSpot(IEnumerable<Action> actions)
		{
			// Only the first acknowledge action is used, and Convert.ToString turns a null
			// parameter into an empty string before encoding.
			ClickAckConditionAction clickAckConditionAction = actions.OfType<ClickAckConditionAction>().FirstOrDefault();
			
			if (clickAckConditionAction != null)
			{
				// Parameter values are placed between single quotes with quotes and backslashes
				// escaped for JavaScript.
				return "ShowConditionCommentPanel('m_conditionComment', true , '" + HttpUtility.JavaScriptStringEncode(Convert.ToString(clickAckConditionAction.Parameters["ReactionId"])) + "', '" + HttpUtility.JavaScriptStringEncode(Convert.ToString(clickAckConditionAction.Parameters["PrimitiveFullName"])) + "');";
			}
			return string.Empty;
		}
		private static string BuildInputValuePartOfHotSpot(IEnumerable<Action> actions, Page ownerPage)
		{
			// Only the first input-value action is used.
			ClickInputValueAction clickInputValueAction = actions.OfType<ClickInputValueAction>().FirstOrDefault();

			if (clickInputValueAction != null)
			{
				var inputValueElement =
				new XElement("ActionInfo",
				  new XElement("Type", "InputValue"),		
				  new XElement("PrimitiveFullName", clickInputValueAction.Parameters["PrimitiveFullName"]),
				  new XElement("ReactionId", clickInputValueAction.Parameters["ReactionId"])
				  );

				StringWriter writer = new StringWriter();
				inputValueElement.Save(writer, SaveOptions.DisableFormatting);
				writer.Flush();
				// Unlike GetActionCallbackScript, the XML is JavaScript-string encoded rather than
				// percent-encoded. This overload makes a synchronous callback with no error
				// handler, and its result goes to ShowInputValuePanelEx with context
				// 'm_inputValueEdit'.
				return ownerPage.ClientScript.GetCallbackEventReference(ownerPage, "'" + HttpUtility.JavaScriptStringEncode(writer.ToString()) + "'", "ShowInputValuePanelEx", "'m_inputValueEdit'") + ";";
			}

			return string.Empty;
		}

		private static void BuildEmptyNavigateUrlOfHotSpot(HotSpotClicked hotSpot)
		{
			hotSpot.NavigateUrl = @"javascript:{}";
		}

		// Показать активные аварии
		private static string BuildShowActiveAlarmsHotSpot()
		{
			// Opens the active-alarms page in a new window; string.Format writes the enum value by
			// its name, _blank.
			return string.Format("NavigateTo('{0}', '{1}');",
				ActiveAlarmsPresentationHandler.Create(System.Web.HttpContext.Current).NavigateUrl,
				Lib.HotSpots.NavigateTarget._blank);
		}

		private static string BuildShowEventsProtocolHotSpot()
		{
			// Same pattern as the alarms window, using the events-protocol page URL for the
			// current request.
			return string.Format("NavigateTo('{0}', '{1}');",
								 EventProtocolPresentationHandler.GetNavigateUrl(System.Web.HttpContext.Current),
								 Lib.HotSpots.NavigateTarget._blank);
		}
		#endregion

		#region constants
		public static readonly string s_navigationCode = @"{72438B25-C33E-4767-8797-21CAD514D777}";
		#endregion
	}
}
