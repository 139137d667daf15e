using System;

using Ralvatix.Tools.Utilities;

using Ralvatix.GraphicEngine;
using Ralvatix.Tools.Scripting.Algorithms;

using Ralvatix.ObjectModel.Proxy;
using Ralvatix.ObjectModel.Trees;

using Ralvatix.ObjectModel.ConditionManaging.Algorithms;
using Ralvatix.ObjectModel.AlarmService;


using Ralvatix.SCADA.WebControl.WebPages;
using Ralvatix.SCADA.WebControl.ServiceHandlers;

using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;

using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.SCADA.WebControl.HotSpots
{
    /// <summary>
    /// Сборка действия <seealso cref="ShowActiveAlarmsAction"/> для записи изменнений в web-продукт.
    /// </summary>
    sealed class ShowActiveAlarmsActionBulder : ActionBuilderBase
    {
        #region Методы

        /// <summary>
        /// Инициирует построение действия Ralvatix в <see cref="Lib.HotSpots.Action"/>, привязанный к алгоритму отображения аварий.
        /// </summary>
        /// <param name="algorithm">Алгоритм, иницирующий возникновение действия.</param>
        /// <param name="primitive">Примитив карты, приводивший к инициации алгоритма.</param>
        /// <param name="requestParams">Параметры запроса клиента.</param>
        /// <returns>Действие web-клиента.</returns>
        public override Lib.HotSpots.Action BuildAction(Algorithm algorithm, DynamicPrimitive primitive, RequestParams requestParams)
        {
            // Null arguments are rejected before the type check, so a null algorithm is reported
            // as a parameter error, not a build error.
            Constraints.ParameterNotNull(algorithm, "algorithm");
            Constraints.ParameterNotNull(primitive, "primitive");

            //защита на случай получения пустой ссылки, вперемешку с чужими алгоритмами.
            if (!(algorithm is ShowActiveAlarmsWindowAlgorithm))
            {
                throw new WebControlException(Properties.Resources.NavigateActionBuildError);
            }
            
            var action = new Lib.HotSpots.ClickActionShowAlarms();
            // The project name comes from the client request here, whereas Create below uses the
            // server project's full name.
            action.Parameters["ProjectName"] = requestParams.ProjectName;
            action.Parameters["Name"] = Project.Instance.Name;
            // The presentation type code selects the active alarms view on the client.
            action.Parameters["PresentationTypeCode"] = ActiveAlarmsPresentationHandler.SPresentationTypeCode;
            return action;
        }

        public override ActionBase Create(Algorithm algorithm, DynamicPrimitive primitive)
        {
            Constraints.ParameterNotNull(algorithm, "algorithm");
            Constraints.ParameterNotNull(primitive, "primitive");
            //защита на случай получения пустой ссылки, вперемешку с чужими алгоритмами.
            if (!(algorithm is ShowActiveAlarmsWindowAlgorithm))
            {
                throw new WebControlException(Properties.Resources.NavigateActionBuildError);
            }

            // Uses the running project instance; Project.Instance must be set before this is
            // called.
            var action = new ShowActiveAlarmsAction(Project.Instance.FullName,
                Project.Instance.Name,
                ActiveAlarmsPresentationHandler.SPresentationTypeCode
                );
            return action;
        }

        #endregion
    }
}
