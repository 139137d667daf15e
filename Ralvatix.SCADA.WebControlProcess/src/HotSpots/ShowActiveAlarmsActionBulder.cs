/*
 * Builds the client action that opens the active alarms window when a primitive's reaction is a
 * show-active-alarms algorithm. BuildAction fills the parameters of a ClickActionShowAlarms, while
 * the older Create returns a ShowActiveAlarmsAction. Both take project data from Project.Instance
 * and the presentation type code from the active alarms presentation handler.
 */
using System;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.ConditionManaging.Algorithms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;
using Ralvatix.SCADA.WebControl.Process.Resources;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Utilities;
using Ralvatix.SCADA.WebControl.Process.ServiceHandlers;
using Action = Ralvatix.SCADA.WebControl.Lib.HotSpots.Action;

namespace Ralvatix.SCADA.WebControl.Process.HotSpots
{
    /// <summary>
    /// Both methods check algorithm and primitive for null first. They then reject any algorithm
    /// that is not a ShowActiveAlarmsWindowAlgorithm with a WebControlException.
    /// </summary>
    internal sealed class ShowActiveAlarmsActionBulder : ActionBuilderBase
    {
        /// <summary>
        /// Создает экземпл¤р Action.
        /// </summary>
        /// <param name="algorithm">јлгоритм.</param>
        /// <param name="primitive">ѕримитив.</param>
        /// /// <param name="requestParams"> араметры запроса.</param>
        /// <returns>Instance of <see cref="Action"/>.</returns>
        public override Action BuildAction(Algorithm algorithm, DynamicPrimitive primitive, RequestParams requestParams)
        {
            Constraints.ParameterNotNull(algorithm, "algorithm");
            Constraints.ParameterNotNull(primitive, "primitive");

            if (!(algorithm is ShowActiveAlarmsWindowAlgorithm))
            {
                throw new WebControlException(Strings.NavigateActionBuildError);
            }

            // ProjectName comes from the request while Name comes from the loaded project
            // instance, so the two values need not match. The primitive is checked above but not
            // used in the action.
            var action = new ClickActionShowAlarms();
            action.Parameters["ProjectName"] = requestParams.ProjectName;
            action.Parameters["Name"] = Project.Instance.Name;
            action.Parameters["PresentationTypeCode"] = ActiveAlarmsPresentationHandler.SPresentationTypeCode;
            return action;

        }

        /// <summary>
        /// Создает экземпл¤р NavigateAction.
        /// </summary>
        /// <param name="primitive">ѕримитив.</param>
        /// <returns>Instance of <see cref="ActionBase"/>.</returns>
        public override ActionBase Create(Algorithm algorithm, DynamicPrimitive primitive)
        {
            Constraints.ParameterNotNull(algorithm, "algorithm");
            Constraints.ParameterNotNull(primitive, "primitive");

             if (!(algorithm is ShowActiveAlarmsWindowAlgorithm))
            {
                throw new WebControlException(Strings.NavigateActionBuildError);
            }
            
            // This path passes the project's FullName where BuildAction passes the request's
            // project name. The alarms presentation type code is the same on both paths.
            return new ShowActiveAlarmsAction(
                Project.Instance.FullName,
                Project.Instance.Name,
                ActiveAlarmsPresentationHandler.SPresentationTypeCode);
        }
    }
}
