/*
 * Turns a crossing reaction on a clicked primitive into a navigation action for the web client.
 * BuildAction picks one of several click navigation action types from the crossing behavior. It
 * fills that action's Parameters with request data and, for presentation targets, with a
 * description of the target presentation found through the algorithm's locator, then runs
 * CheckAction on it. The obsolete Create path builds NavigateAction objects instead, stores its
 * parameter values as text, and uses a target mode rather than a separate action type. Both paths
 * read the project through Project.Instance and look up desktops through the desktops utility.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;
using Ralvatix.SCADA.WebControl.Process.Resources;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Utilities;
using Action = Ralvatix.SCADA.WebControl.Lib.HotSpots.Action;

namespace Ralvatix.SCADA.WebControl.Process.HotSpots
{
	/// <summary>
	/// Handles crossing algorithms only. Both entry points reject any other algorithm type with a
	/// WebControlException.
	/// </summary>
	public sealed class NavigateActionBulder : ActionBuilderBase
    {
        /// <summary>
        /// Создает экземпл¤р Action.
        /// </summary>
        /// <param name="algorithm">јлгоритм.</param>
        /// <param name="primitive">ѕримитив.</param>
        /// <param name="requestParams"> араметры запроса.</param>
        /// <returns>Instance of <see cref="Action"/>.</returns>
        public override Action BuildAction(Algorithm algorithm, DynamicPrimitive primitive, RequestParams requestParams)
        {
            // Only algorithm and primitive are checked here. Every branch below reads ProjectName
            // from requestParams, and all branches except the desktop one also read DesktopId from
            // it.
            Constraints.ParameterNotNull(algorithm, "algorithm");
            Constraints.ParameterNotNull(primitive, "primitive");

            AlgorithmCrossing crossingAlgorithm = algorithm as AlgorithmCrossing;
            if (crossingAlgorithm == null)
            {
                throw new WebControlException(Strings.NavigateActionBuildError);
            }

            ClickNavigationAction action;
            // Each behavior maps to its own action type. The four floating-window variants all get
            // the same new-window action, so their sizing and placement differences are not
            // carried in the parameters built here.
            switch (crossingAlgorithm.Behavior)
            {
                case AlgorithmCrossingBehavior.OpenDesktop:
                    action = CreateDesktopNavigateActionParameters(crossingAlgorithm, primitive, requestParams);
                    break;

                case AlgorithmCrossingBehavior.OpenPresentationInCurrentRegion:
                    action = CreateOpenInCurrentRegionNavigateActionParameters(crossingAlgorithm, primitive, requestParams);
                    break;

                case AlgorithmCrossingBehavior.OpenPresentationInFloatingWindow:
                case AlgorithmCrossingBehavior.OpenPresentationInFloatingWindowUseParentControlLocation:
                case AlgorithmCrossingBehavior.OpenPresentationInFloatingWindowWithAutoSize:
                case AlgorithmCrossingBehavior.OpenPresentationInFloatingWindowWithAutoSizeUseParentControlLocation:
                    action = CreateOpenInNewWindowNavigateActionParameters(crossingAlgorithm, primitive, requestParams);
                    break;

                case AlgorithmCrossingBehavior.OpenPresentationInOtherRegion:
                    action = CreateOpenPresentationInOtherRegionParameters(crossingAlgorithm, primitive, requestParams);
                    break;
                // Any other behavior value fails with a NotSupportedException that names it.
                default:
                    throw new NotSupportedException(crossingAlgorithm.Behavior + " - not supported!");
            }
            // Every action built above passes through CheckAction before it is returned.
            action.CheckAction();
            return action;
        }

        private static ClickNavigationAction CreateOpenPresentationInOtherRegionParameters(
            AlgorithmCrossing algorithmCrossing,
            DynamicPrimitive primitive,
            RequestParams requestParams)
        {
            ClickNavigationAction clickAction;
            // The target counts as another desktop whenever the algorithm's DesktopId differs from
            // the request's. The two branches then differ in action type and in carrying either
            // ToDesktopId (the algorithm's id) or FromDesktopId (the request's id).
            if (CrossingToOtherDesktop(algorithmCrossing, requestParams.DesktopId))
            {
                clickAction = new ClickNavigationOpenPresentationInOtherRegionInOtherDesktopAction();
                // Base parameters go in first. None of the keys set after this call are among the
                // base keys, so nothing is overwritten.
                BuildBaseCrossingActionParameters(algorithmCrossing, primitive, clickAction);
                clickAction.Parameters["ProjectName"] = requestParams.ProjectName;
                clickAction.Parameters["ReplaceRegionId"] = algorithmCrossing.RegionId;
                clickAction.Parameters["ToDesktopId"] = algorithmCrossing.DesktopId;
            }
            else
            {
                clickAction = new ClickNavigationOpenPresentationInOtherRegionInCurrentDesktopAction();
                BuildBaseCrossingActionParameters(algorithmCrossing, primitive, clickAction);
                clickAction.Parameters["ProjectName"] = requestParams.ProjectName;
                clickAction.Parameters["ReplaceRegionId"] = algorithmCrossing.RegionId;
                clickAction.Parameters["FromDesktopId"] = requestParams.DesktopId;
            }

            return clickAction;
        }

        /// <summary>
        /// This is a plain Guid comparison, so an algorithm DesktopId of Guid.Empty counts as
        /// another desktop unless the request's id is also empty.
        /// </summary>
        private static bool CrossingToOtherDesktop(AlgorithmCrossing algorithmCrossing, Guid currentDesktopId)
        {
            return algorithmCrossing.DesktopId != currentDesktopId;
        }

        private static ClickNavigationAction CreateOpenInNewWindowNavigateActionParameters(
            AlgorithmCrossing algorithm,
            DynamicPrimitive primitive,
            RequestParams requestParams)
        {
            // These are the same parameters as the current-region action; only the action type
            // tells the client to open a floating window.
            var clickAction = new ClickNavigationOpenInNewWindowAction();
            BuildBaseCrossingActionParameters(algorithm, primitive, clickAction);
            clickAction.Parameters["ProjectName"] = requestParams.ProjectName;
            clickAction.Parameters["FromDesktopId"] = requestParams.DesktopId;
            return clickAction;
        }

        private static ClickNavigationAction CreateOpenInCurrentRegionNavigateActionParameters(
            AlgorithmCrossing algorithm,
            DynamicPrimitive primitive,
            RequestParams requestParams)
        {
            var clickAction = new ClickNavigationOpenPresentationInCurrentRegionAction();
            BuildBaseCrossingActionParameters(algorithm, primitive, clickAction);
            clickAction.Parameters["ProjectName"] = requestParams.ProjectName;
            clickAction.Parameters["FromDesktopId"] = requestParams.DesktopId;
            return clickAction;
        }

        private static void BuildBaseCrossingActionParameters(
            AlgorithmCrossing algorithm,
            DynamicPrimitive primitive,
            ClickNavigationAction navigateAction)
        {
            // If there is no locator, no found presentation or no project instance, the method
            // returns early. The action then keeps only the keys its caller adds, without Name,
            // Type, ValueParameters and the rest.
            PresentationLocator locator = algorithm.PresentationLocator;
            if (locator == null) return;

            Project project = Project.Instance;
            // The direct cast throws InvalidCastException if Find returns an object of another
            // type. A null result passes through to the check below.
            var presentationProxy = (PresentationProxy)locator.Find(primitive);
            if (presentationProxy == null || project == null) return;

            // The presentation type is turned into a Guid code through the application server
            // handler, and Constraints.NotEmptyGuid is then applied to that code.
            Guid presentationTypeCode =
                ApplicationServerServiceHandler.GetPresentationTypeCode(presentationProxy.Info.PresentationType);
            Constraints.NotEmptyGuid(presentationTypeCode, "presentationTypeCode");

            string name = locator.PresentationName;
            Guid projectItemId = presentationProxy.ProjectItem.Id;

            // The presentation's owner's owner is taken as an ObjectTreeNode. Its tree id is
            // looked up in the project item to get the tree's TypeId, and the node's own id
            // becomes ObjectId.
            Guid treeId =
                project.ProjectItems[projectItemId].GetTreeById(((ObjectTreeNode)presentationProxy.Owner.Owner).Tree.Id).TypeId;

            Guid objectId = ((ObjectTreeNode)presentationProxy.Owner.Owner).Id;

            // Values are stored as Guid and string objects, not as text the way the obsolete path
            // stores them. PrimitiveFullName uses FullName here rather than Name.
            navigateAction.Parameters["Name"] = name;
            navigateAction.Parameters["Type"] = presentationTypeCode;
            navigateAction.Parameters["ProjectItemId"] = projectItemId;
            navigateAction.Parameters["TreeId"] = treeId;
            navigateAction.Parameters["ObjectId"] = objectId;
            navigateAction.Parameters["PrimitiveFullName"] = primitive.FullName;
            navigateAction.Parameters["ReactionId"] = algorithm.Id;
            // ValueParameters is newline-separated text that CrossingViewParam.ParseParameters can
            // read back into a list.
            var parameters = GetParamValuesForCrossing(algorithm);
            navigateAction.Parameters["ValueParameters"] = parameters;
        }

        /// <summary>
        /// Each resolve parameter becomes one CrossingViewParam built from its Binding and Id, and
        /// entries whose binding is null or empty are dropped. Example: bindings "A" and "" with
        /// ids g1 and g2 give a newline, "A", a tab and g1, and nothing for g2. With no parameters
        /// the result is an empty string.
        /// </summary>
        private static string GetParamValuesForCrossing(AlgorithmCrossing algorithm)
        {
            var parametersString = new StringBuilder();
            var parameters = new List<CrossingViewParam>();

            foreach (PresentationValueParameters resolveParameter in algorithm.GetResolveParameters())
            {
                var param = new CrossingViewParam(resolveParameter.Binding, resolveParameter.Id);
                if (!parameters.Contains(param) && !string.IsNullOrEmpty(param.Value))
                {
                    parameters.Add(param);
                }
            }

            foreach (var parameter in parameters)
            {
                parametersString.Append(parameter.FormatToString());
            }

            return parametersString.ToString();
        }

        private static ClickNavigationAction CreateDesktopNavigateActionParameters(
            AlgorithmCrossing algorithm,
            DynamicPrimitive primitive,
            RequestParams requestParams)
        {
            // The desktop action skips the presentation parameters and the region keys. It carries
            // only the project name, the primitive, the reaction id and the target desktop.
            Desktop desktop = GetDesktop(algorithm);
            var action = new ClickNavigationToDesktopAction();
            action.Parameters["ProjectName"] = requestParams.ProjectName;
            action.Parameters["PrimitiveFullName"] = primitive.FullName;
            action.Parameters["ReactionId"] = algorithm.Id;
            // If FindDesktop returns no desktop, the target id is Guid.Empty; the key is never
            // left out.
            if (desktop != null)
            {
                action.Parameters["ToDesktopId"] = desktop.Id;
            }
            else
            {
                action.Parameters["ToDesktopId"] = Guid.Empty;
            }
            
            return action;
        }

        #region [Obsolete]

        /// <summary>
        /// Создает экземпл¤р NavigateAction.
        /// </summary>
        /// <param name="primitive">ѕримитив.</param>
        /// <returns>Instance of <see cref="ActionBase"/>.</returns>
        [Obsolete]
        public override ActionBase Create(Algorithm algorithm, DynamicPrimitive primitive)
        {
            // A null algorithm also ends in this WebControlException, because the as-cast yields
            // null.
            var crossingAlgorithm = algorithm as AlgorithmCrossing; 
            if (crossingAlgorithm == null)
            {
                throw new WebControlException(Strings.NavigateActionBuildError);
            }

            // The behavior mapping is the same as in BuildAction, but each branch returns a
            // NavigateAction set up by its target value rather than a distinct action type. No
            // CheckAction runs on this path.
            switch (crossingAlgorithm.Behavior)
            {
                case AlgorithmCrossingBehavior.OpenDesktop:
                    return CreateDesktopNavigateAction(crossingAlgorithm);
                case AlgorithmCrossingBehavior.OpenPresentationInCurrentRegion:
                    return CreateOpenInCurrentRegionNavigateAction(crossingAlgorithm, primitive);
                case AlgorithmCrossingBehavior.OpenPresentationInFloatingWindow:
                case AlgorithmCrossingBehavior.OpenPresentationInFloatingWindowUseParentControlLocation:
                case AlgorithmCrossingBehavior.OpenPresentationInFloatingWindowWithAutoSize:
                case AlgorithmCrossingBehavior.OpenPresentationInFloatingWindowWithAutoSizeUseParentControlLocation:
                    return CreateOpenInNewWindowNavigateAction(crossingAlgorithm, primitive);
                case AlgorithmCrossingBehavior.OpenPresentationInOtherRegion:
                    return CreateOpenPresentationInOtherRegion(crossingAlgorithm, primitive);
                default:
                    throw new NotSupportedException(crossingAlgorithm.Behavior + " - not supported!");
            }
        }

        [Obsolete]
        private static ActionBase CreateOpenPresentationInOtherRegion(AlgorithmCrossing algorithmCrossing, IPrimitiveProperty primitive)
        {
            Constraints.ParameterNotNull(primitive, "primitive");
            Constraints.ParameterNotNull(algorithmCrossing, "algorithmCrossing");

            // CreateBaseCrossingAction leaves out the presentation parameters when the presentation
            // cannot be resolved.
            NavigateAction openPresentationAction = CreateBaseCrossingAction(algorithmCrossing, primitive);
            // The region id is stored as text, like every value on this path.
            openPresentationAction.Parameters["ReplaceRegionId"] = algorithmCrossing.RegionId.ToString();

            // The outer action navigates to the algorithm's desktop and is switched to run as a
            // script. The presentation action's parameters, including ReplaceRegionId, are handed
            // to its Parameters.Add, so the desktop id and the presentation description travel in
            // one action.
            NavigateAction navigateToOtherRegionAction = CreateDesktopNavigateAction(algorithmCrossing);
            navigateToOtherRegionAction.Target1 = NavigateTarget.RunAsScript;
            navigateToOtherRegionAction.Parameters.Add(openPresentationAction.Parameters);
            return navigateToOtherRegionAction;
        }

        [Obsolete]
        private static ActionBase CreateOpenInNewWindowNavigateAction(AlgorithmCrossing algorithmCrossing, IPrimitiveProperty primitive)
        {
            Constraints.ParameterNotNull(primitive, "primitive");
            Constraints.ParameterNotNull(algorithmCrossing, "algorithmCrossing");

            NavigateAction navigateAction = CreateBaseCrossingAction(algorithmCrossing, primitive);
            // New-window and current-region actions on this path differ only in this target value.
            navigateAction.Target1 = NavigateTarget._blank;
            return navigateAction;
        }

        [Obsolete]
        private static ActionBase CreateOpenInCurrentRegionNavigateAction(AlgorithmCrossing algorithmCrossing, IPrimitiveProperty primitive)
        {
            Constraints.ParameterNotNull(primitive, "primitive");
            Constraints.ParameterNotNull(algorithmCrossing, "algorithmCrossing");

            NavigateAction navigateAction = CreateBaseCrossingAction(algorithmCrossing, primitive);
            navigateAction.Target1 = NavigateTarget._self;
            return navigateAction;
        }

        [Obsolete]
        private static NavigateAction CreateDesktopNavigateAction(AlgorithmCrossing algorithmCrossing)
        {
            Constraints.ParameterNotNull(algorithmCrossing, "algorithmCrossing");

            Desktop desktop = GetDesktop(algorithmCrossing);

            // Like the current path, a desktop that is not found gives Guid.Empty as its id.
            var navigateAction = new NavigateAction(desktop != null ? desktop.Name : string.Empty, NavigateTarget.Return);
            navigateAction.Parameters["DesktopId"] = (desktop != null ? desktop.Id : Guid.Empty).ToString();
            return navigateAction;
        }

        private static Desktop GetDesktop(AlgorithmCrossing algorithmCrossing)
        {
            // The lookup uses both the algorithm's project item id and its desktop id. The result
            // may be null, and both callers handle that case.
            return Ralvatix.SCADA.Core.Desktops.Utilities.FindDesktop(algorithmCrossing.ProjectItemId, algorithmCrossing.DesktopId);
        }

        /// <summary>
        /// Fills the presentation parameters only when the locator, the presentation and the project are all present. All
        /// values are written as strings, and PrimitiveFullName takes primitive.Name here.
        /// </summary>
        [Obsolete]
        private static NavigateAction CreateBaseCrossingAction(AlgorithmCrossing algorithmCrossing, IPrimitiveProperty primitive)
        {
            // The action is named after the primitive's Name. When the presentation is not
            // resolved, that name is all the action carries.
            NavigateAction navigateAction = new NavigateAction(primitive.Name);

            PresentationLocator locator = algorithmCrossing.PresentationLocator;
            if (locator != null)
            {
                Project project = Project.Instance;

                var presentationProxy = (PresentationProxy)locator.Find(primitive);

                if (presentationProxy != null && project != null)
                {
                    Guid presentationTypeCode =
                        ApplicationServerServiceHandler.GetPresentationTypeCode(presentationProxy.Info.PresentationType);
                    Constraints.NotEmptyGuid(presentationTypeCode, "presentationTypeCode");

                    string name = locator.PresentationName;
                    Guid projectItemId = presentationProxy.ProjectItem.Id;

                    Guid treeId =
                        project.ProjectItems[projectItemId].GetTreeById(((ObjectTreeNode)presentationProxy.Owner.Owner).Tree.Id).TypeId;

                    Guid objectId = ((ObjectTreeNode)presentationProxy.Owner.Owner).Id;

                    navigateAction.Parameters["Name"] = name;
                    navigateAction.Parameters["Type"] = presentationTypeCode.ToString();
                    navigateAction.Parameters["ProjectItemId"] = projectItemId.ToString();
                    navigateAction.Parameters["TreeId"] = treeId.ToString();
                    navigateAction.Parameters["ObjectId"] = objectId.ToString();
                    navigateAction.Parameters["PrimitiveFullName"] = primitive.Name;
                    navigateAction.Parameters["ReactionId"] = algorithmCrossing.Id.ToString();
                }
            }

            return navigateAction;
        }
        #endregion
    }
}
