/*
 * Turns a crossing algorithm on a dynamic primitive into a click action for SCADA-Web. BuildAction
 * selects a builder from the algorithm's Behavior. Each builder first fills the shared
 * presentation keys in BuildBaseCrossingActionParameters, then adds the project name and desktop
 * ids taken from the request, and CheckAction is run on the result. The obsolete Create path does
 * the same work with NavigateAction. It stores every value as a string, sets Target1 instead of
 * choosing an action class, and takes no request parameters. Both paths look up the target desktop
 * through GetDesktop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Utilities;
using Ralvatix.SCADA.WebControl.Properties;
using Action = Ralvatix.SCADA.WebControl.Lib.HotSpots.Action;
using NavigateAction = Ralvatix.SCADA.WebControl.Lib.HotSpots.NavigateAction;
using NavigateTarget = Ralvatix.SCADA.WebControl.Lib.HotSpots.NavigateTarget;

namespace Ralvatix.SCADA.WebControl.HotSpots
{
	/// <summary>
	/// Строит действия навигации в SCADA-Web
	/// </summary>
	public sealed class NavigateActionBulder : ActionBuilderBase
	{
		/// <summary>
		/// Конструирует действие для атрибута.
		/// </summary>
		/// <param name="algorithm">Алгоритм.</param>
		/// <param name="primitive">Примитив.</param>
		/// <param name="requestParams">Параметры запроса</param>
		/// <returns>Действие для атрибута.</returns>
		public override Action BuildAction(Algorithm algorithm, DynamicPrimitive primitive, RequestParams requestParams)
		{
			Constraints.ParameterNotNull(algorithm, "algorithm");
			Constraints.ParameterNotNull(primitive, "primitive");

			// Only an AlgorithmCrossing can be turned into navigation. Any other algorithm type
			// raises WebControlException.
			var algorithmCrossing = algorithm as AlgorithmCrossing;
			if (algorithmCrossing == null)
				throw new WebControlException(Resources.NavigateActionBuildError);

			ClickNavigationAction clickNavigationAction;
			// requestParams is not checked, but every branch reads its ProjectName, so a null
			// value fails inside the chosen builder. Four behaviors share the new-window action
			// and differ only in Behavior.
			switch (algorithmCrossing.Behavior)
			{
				case AlgorithmCrossingBehavior.OpenDesktop:
					clickNavigationAction = CreateDesktopNavigateActionParameters(algorithmCrossing, primitive, requestParams);
					break;
				case AlgorithmCrossingBehavior.OpenInCurrentRegion:
					clickNavigationAction = CreateOpenInCurrentRegionNavigateActionParameters(algorithmCrossing, primitive, requestParams);
					break;
				case AlgorithmCrossingBehavior.OpenNewWindow:
				case AlgorithmCrossingBehavior.OpenPresentationInProject:
				case AlgorithmCrossingBehavior.OpenPresentationInProjectNewWindow:
				case AlgorithmCrossingBehavior.OpenPresentationInProjectWithoutTitle:
					clickNavigationAction = CreateOpenInNewWindowNavigateActionParameters(algorithmCrossing, primitive, requestParams);
					break;
				case AlgorithmCrossingBehavior.OpenInOtherRegion:
					clickNavigationAction = CreateOpenPresentationInOtherRegionParameters(algorithmCrossing, primitive, requestParams);
					break;
				default:
					throw new NotSupportedException(algorithmCrossing.Behavior + " - not supported!");
			}
			
			// The action is checked once its parameters are complete, so a builder can fill them
			// in any order.
			clickNavigationAction.CheckAction();
			return clickNavigationAction;
		}

		private static ClickNavigationAction CreateOpenPresentationInOtherRegionParameters(AlgorithmCrossing algorithmCrossing, DynamicPrimitive primitive, RequestParams requestParams)
		{
			ClickNavigationAction clickNavigationAction;
			// The action class is chosen by comparing the crossing's DesktopId with the desktop of
			// the request. A different desktop records ToDesktopId; the same desktop records
			// FromDesktopId. Both cases also set ReplaceRegionId, the region whose content is
			// replaced.
			if (CrossingToOtherDesktop(algorithmCrossing, requestParams.DesktopId))
			{
				clickNavigationAction = new ClickNavigationOpenPresentationInOtherRegionInOtherDesktopAction();
				BuildBaseCrossingActionParameters(algorithmCrossing, primitive, clickNavigationAction);
				clickNavigationAction.Parameters["ProjectName"] = requestParams.ProjectName;
				clickNavigationAction.Parameters["ReplaceRegionId"] = algorithmCrossing.RegionId;
				clickNavigationAction.Parameters["ToDesktopId"] = algorithmCrossing.DesktopId;
			}
			else
			{
				clickNavigationAction = new ClickNavigationOpenPresentationInOtherRegionInCurrentDesktopAction();
				BuildBaseCrossingActionParameters(algorithmCrossing, primitive, clickNavigationAction);
				clickNavigationAction.Parameters["ProjectName"] = requestParams.ProjectName;
				clickNavigationAction.Parameters["ReplaceRegionId"] = algorithmCrossing.RegionId;
				clickNavigationAction.Parameters["FromDesktopId"] = requestParams.DesktopId;
			}
			return clickNavigationAction;
		}

		private static bool CrossingToOtherDesktop(AlgorithmCrossing algorithmCrossing, Guid currentDesktopId)
		{
			return algorithmCrossing.DesktopId != currentDesktopId;
		}

		/// <summary>
		/// Serves OpenNewWindow and the three OpenPresentationInProject behaviors. The source
		/// desktop is recorded as FromDesktopId.
		/// </summary>
		private static ClickNavigationAction CreateOpenInNewWindowNavigateActionParameters(AlgorithmCrossing algorithm, DynamicPrimitive primitive, RequestParams requestParams)
		{
			var clickNavigationAction = new ClickNavigationOpenInNewWindowAction();
			BuildBaseCrossingActionParameters(algorithm, primitive, clickNavigationAction);
			clickNavigationAction.Parameters["ProjectName"] = requestParams.ProjectName;
			clickNavigationAction.Parameters["FromDesktopId"] = requestParams.DesktopId;
			return clickNavigationAction;
		}

		private static ClickNavigationAction CreateOpenInCurrentRegionNavigateActionParameters(AlgorithmCrossing algorithm, DynamicPrimitive primitive, RequestParams requestParams)
		{
			var clickNavigationAction = new ClickNavigationOpenPresentationInCurrentRegionAction();
			BuildBaseCrossingActionParameters(algorithm, primitive, clickNavigationAction);
			clickNavigationAction.Parameters["ProjectName"] = requestParams.ProjectName;
			clickNavigationAction.Parameters["FromDesktopId"] = requestParams.DesktopId;
			return clickNavigationAction;
		}

		private static void BuildBaseCrossingActionParameters(AlgorithmCrossing algorithm, DynamicPrimitive primitive, ClickNavigationAction navigateAction)
		{
			PresentationLocator locator = algorithm.PresentationLocator;
		    // A crossing without a locator, or a presentation or project that cannot be found,
		    // returns before any key is written. The action then has none of the presentation
		    // keys, ValueParameters included.
		    if (locator == null)
		        return;
            
            Project project = Project.Instance;

            // The locator resolves the presentation relative to the clicked primitive. The result
            // is cast to PresentationProxy, so any other type returned would throw.
            var presentation = (PresentationProxy)locator.Find(primitive);
		    if (presentation == null || project == null)
		        return;

		    Guid presentationTypeCode = ApplicationServerServiceHandler.GetPresentationTypeCode(presentation.Info.PresentationType);
			// The presentation type code must not be Guid.Empty; the build fails otherwise.
			Constraints.NotEmptyGuid(presentationTypeCode, "presentationTypeCode");

			string presentationName = locator.PresentationName;

			Guid id = presentation.ProjectItem.Id;
		    // TreeId is the TypeId of the tree found in the project item by the id of the tree
		    // that holds the presentation's owner's owner. ObjectId is that owner's owner node
		    // itself.
		    Guid scsClassName = project.ProjectItems[id].GetTreeById(presentation.Owner.Owner.Tree.Id).TypeId;
		    Guid nodeId = presentation.Owner.Owner.Id;

			navigateAction.Parameters["Name"] = presentationName;
			navigateAction.Parameters["Type"] = presentationTypeCode;
			navigateAction.Parameters["ProjectItemId"] = id;
			navigateAction.Parameters["TreeId"] = scsClassName;
			navigateAction.Parameters["ObjectId"] = nodeId;
			navigateAction.Parameters["PrimitiveFullName"] = primitive.FullName;
			navigateAction.Parameters["ReactionId"] = algorithm.Id;

			// Unlike the obsolete path, which writes strings, the Guids here are stored as they
			// are, and PrimitiveFullName takes FullName rather than Name.
			string valueString = GetParamValuesForCrossing(algorithm);
		    navigateAction.Parameters["ValueParameters"] = valueString;
		}

		/// <summary>
		/// Builds a single string from the algorithm's resolve parameters, one entry per parameter,
		/// in the format that CrossingViewParam.ParseParameters reads back.
		/// </summary>
		private static string GetParamValuesForCrossing(AlgorithmCrossing algorithm)
		{
			var resultStr = new StringBuilder();
			var resultViewParameters = new List<CrossingViewParam>();
			foreach (var p in algorithm.GetResolveParameters())
			{
				var crParam = new CrossingViewParam(p.Binding, p.Id);
				// A parameter with a null or empty binding is left out.
				if (!resultViewParameters.Contains(crParam) && !string.IsNullOrEmpty(crParam.Value))
					resultViewParameters.Add(crParam);
			}
			// FormatToString puts a newline before each entry, so the result starts with "\n".
			// Example: bindings "A" and "B" with ids g1 and g2 give "\nA\tg1\nB\tg2". When parsed,
			// the leading empty segment is skipped, and each remaining line is split at the tab
			// into value and Guid.
			foreach (CrossingViewParam p in resultViewParameters)
			{
				resultStr.Append(p.FormatToString());
			}
			return resultStr.ToString();
		}

		private static ClickNavigationAction CreateDesktopNavigateActionParameters(AlgorithmCrossing algorithm, DynamicPrimitive primitive, RequestParams requestParams)
		{
			Desktop desktop = GetDesktop(algorithm);
			// Only project, primitive and reaction keys are set here. A desktop jump skips
			// BuildBaseCrossingActionParameters and has no presentation keys.
			ClickNavigationAction clickNavigationAction = new ClickNavigationToDesktopAction
			           {
			           		Parameters =
			           			{
			           				["ProjectName"] = requestParams.ProjectName,
			           				["PrimitiveFullName"] = primitive.FullName,
			           				["ReactionId"] = ((Algorithm) algorithm).Id
			           			}
			           };
		    // A desktop that GetDesktop cannot find still produces an action, with Guid.Empty as
		    // its ToDesktopId.
		    if (desktop != null)
			{
				clickNavigationAction.Parameters["ToDesktopId"] = desktop.Id;
			}
			else
			{
				clickNavigationAction.Parameters["ToDesktopId"] = Guid.Empty;
			}

			return clickNavigationAction;
		}

		/// <summary>
		/// Создает действие для атрибута.
		/// </summary>
		/// <param name="algorithm">Алгоритм.</param>
		/// <param name="primitive">Примитив.</param>
		/// <returns>Действие для атрибута.</returns>
		[Obsolete]
		public override ActionBase Create(Algorithm algorithm, DynamicPrimitive primitive)
		{
			// There is no null check: a null algorithm also fails the as-cast and raises
			// WebControlException.
			var algorithmCrossing = algorithm as AlgorithmCrossing;
			if (algorithmCrossing == null)
				throw new WebControlException(Resources.NavigateActionBuildError);

			switch (algorithmCrossing.Behavior)
			{
				case AlgorithmCrossingBehavior.OpenDesktop:
					return CreateDesktopNavigateAction(algorithmCrossing);
				case AlgorithmCrossingBehavior.OpenInCurrentRegion:
					return CreateOpenInCurrentRegionNavigateAction(algorithmCrossing, primitive);
				case AlgorithmCrossingBehavior.OpenNewWindow:
				case AlgorithmCrossingBehavior.OpenPresentationInProject:
				case AlgorithmCrossingBehavior.OpenPresentationInProjectNewWindow:
				case AlgorithmCrossingBehavior.OpenPresentationInProjectWithoutTitle:
					return CreateOpenInNewWindowNavigateAction(algorithmCrossing, primitive);
				case AlgorithmCrossingBehavior.OpenInOtherRegion:
					return CreateOpenPresentationInOtherRegion(algorithmCrossing, primitive);
				default:
					throw new NotSupportedException(algorithmCrossing.Behavior + " - not supported!");
			}
		}

		[Obsolete]
		private static ActionBase CreateOpenPresentationInOtherRegion(AlgorithmCrossing algorithmCrossing, IPrimitiveProperty primitive)
		{
			Constraints.ParameterNotNull(primitive, "primitive");
			Constraints.ParameterNotNull(algorithmCrossing, "algorithmCrossing");

			// When no presentation can be resolved, an action with only the primitive name and no
			// parameters is used instead.
			NavigateAction navigateAction = CreateBaseCrossingAction(algorithmCrossing, primitive) ?? new NavigateAction(primitive.Name);
			navigateAction.Parameters["ReplaceRegionId"] = algorithmCrossing.RegionId.ToString();

			NavigateAction desktopAction = CreateDesktopNavigateAction(algorithmCrossing);
			// The returned action is the desktop action, so it keeps the DesktopId key and the
			// desktop name, and its target is changed to OtherRegion.
			desktopAction.Target1 = NavigateTarget.OtherRegion;
			// The region action is a desktop action with the presentation parameters merged in.
			// CreateBaseCrossingAction can return null, and in that case an action without
			// presentation parameters is used.
			desktopAction.Parameters.Add(navigateAction.Parameters);
			return desktopAction;
		}

		[Obsolete]
		private static ActionBase CreateOpenInNewWindowNavigateAction(AlgorithmCrossing algorithmCrossing, IPrimitiveProperty primitive)
		{
			Constraints.ParameterNotNull(primitive, "primitive");
			Constraints.ParameterNotNull(algorithmCrossing, "algorithmCrossing");

			NavigateAction navigateAction = CreateBaseCrossingAction(algorithmCrossing, primitive) ?? new NavigateAction(primitive.Name);
			// Same parameters as the current-region case; only Target1 differs.
			navigateAction.Target1 = NavigateTarget.NewWindow;
			return navigateAction;
		}

		[Obsolete]
		private static ActionBase CreateOpenInCurrentRegionNavigateAction(AlgorithmCrossing algorithmCrossing, IPrimitiveProperty primitive)
		{
			Constraints.ParameterNotNull(primitive, "primitive");
			Constraints.ParameterNotNull(algorithmCrossing, "algorithmCrossing");

			NavigateAction navigateAction = CreateBaseCrossingAction(algorithmCrossing, primitive) ?? new NavigateAction(primitive.Name);
			navigateAction.Target1 = NavigateTarget.CurrentRegion;
			return navigateAction;
		}

		[Obsolete]
		private static NavigateAction CreateDesktopNavigateAction(AlgorithmCrossing algorithmCrossing)
		{
			Constraints.ParameterNotNull(algorithmCrossing, "algorithmCrossing");

			// Like the newer path, a desktop that cannot be found gives an empty name and
			// Guid.Empty as its id.
			Desktop desktop = GetDesktop(algorithmCrossing);
			var navigateAction = new NavigateAction(desktop?.Name ?? string.Empty, NavigateTarget.Desktop);
			navigateAction.Parameters["DesktopId"] = (desktop?.Id ?? Guid.Empty).ToString();
			return navigateAction;
		}

		/// <summary>
		/// Looks the desktop up by the crossing's project item id and desktop id; it may return
		/// null.
		/// </summary>
		private static Desktop GetDesktop(AlgorithmCrossing algorithmCrossing)
		{
			return Ralvatix.SCADA.Core.Desktops.Utilities.FindDesktop(algorithmCrossing.ProjectItemId, algorithmCrossing.DesktopId);
		}

		[Obsolete]
		private static NavigateAction CreateBaseCrossingAction(AlgorithmCrossing algorithmCrossing, IPrimitiveProperty primitive)
		{
			NavigateAction navigateAction = null;
			PresentationLocator locator = algorithmCrossing.PresentationLocator;
			if (locator == null)
				return navigateAction;

			Project project = Project.Instance;

			var presentation = (PresentationProxy)locator.Find(primitive);
			if (presentation == null || project == null)
				return navigateAction;

			Guid presentationTypeCode = ApplicationServerServiceHandler.GetPresentationTypeCode(presentation.Info.PresentationType);
			Constraints.NotEmptyGuid(presentationTypeCode, "presentationTypeCode");

			string presentationName = locator.PresentationName;

			Guid id = presentation.ProjectItem.Id;
			Guid scsClassName = project.ProjectItems[id].GetTreeById(presentation.Owner.Owner.Tree.Id).TypeId;
			Guid nodeId = presentation.Owner.Owner.Id;

			// The action is created only after every lookup above has succeeded, so null stays the
			// result for any early return.
			navigateAction = new NavigateAction(primitive.Name);
			navigateAction.Parameters["Name"] = presentationName;
			navigateAction.Parameters["Type"] = presentationTypeCode.ToString();
			navigateAction.Parameters["ProjectItemId"] = id.ToString();
			navigateAction.Parameters["TreeId"] = scsClassName.ToString();
			navigateAction.Parameters["ObjectId"] = nodeId.ToString();
			// This path stores the primitive's Name under PrimitiveFullName, where BuildAction
			// stores FullName.
			navigateAction.Parameters["PrimitiveFullName"] = primitive.Name;
			navigateAction.Parameters["ReactionId"] = ((Algorithm) algorithmCrossing).Id.ToString();
			return navigateAction;
		}
	}
}
