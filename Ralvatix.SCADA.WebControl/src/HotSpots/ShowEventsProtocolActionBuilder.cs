using System;

using Ralvatix.Tools.Utilities;

using Ralvatix.GraphicEngine;
using Ralvatix.Tools.Scripting.Algorithms;

using Ralvatix.ObjectModel.Proxy;
using Ralvatix.ObjectModel.Trees;

using Ralvatix.ObjectModel.ConditionManaging.Algorithms;
using Ralvatix.ObjectModel.AlarmService;
using Ralvatix.ObjectModel.AlarmService.Algorithms.AlgorithmEventsProtocol;

using Ralvatix.SCADA.WebControl.WebPages;
using Ralvatix.SCADA.WebControl.WebPages.EventsProtocol;
using Ralvatix.SCADA.WebControl.ServiceHandlers;

using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;
using Ralvatix.SCADA.WebControl.Lib.ExtensionPointServices;
using Ralvatix.SCADA.WebControl.Lib.ExtensionPointUtilities;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Binding;

namespace Ralvatix.SCADA.WebControl.HotSpots
{
    /// <summary>
    /// Построитель действий <see cref="ShowEventsProtocolAction"/> для записи изменнений в web-продукт.
    /// </summary>
    public sealed class ShowEventsProtocolActionBuilder : ActionBuilderBase
    {
        #region Методы

        /// <summary>
        /// Инициирует построение действия Ralvatix в <see cref="Lib.HotSpots.Action"/>, привязанный к алгоритму отображения протокола событий.
        /// </summary>
        /// <param name="algorithm">Алгоритм, иницирующий возникновение действия.</param>
        /// <param name="primitive">Примитив карты, приводивший к инициации алгоритма.</param>
        /// <param name="requestParams">Параметры запроса клиента.</param>
        /// <returns>Действие web-клиента.</returns>
        public override Lib.HotSpots.Action BuildAction(Algorithm algorithm, DynamicPrimitive primitive, RequestParams requestParams)
        {
            Constraints.ParameterNotNull(algorithm, "algorithm");
            Constraints.ParameterNotNull(primitive, "primitive");

            //защита на случай получения пустой ссылки, вперемешку с чужими алгоритмами.
            if (!(algorithm is AlgorithmEventsProtocol))
            {
                throw new WebControlException(Properties.Resources.NavigateActionBuildError);
            }

            //получаем идентификатор дерева, необходим для построения контекста протокола.
            var treeNode = Locator.AdjustContext(typeof(ObjectTreeNode), primitive.Mnemoscheme) as ObjectTreeNode;
            // The project item id ties the event log to the object the diagram belongs to.
            var id = treeNode.ProjectItem.Id;

            //построение действия
            var action = new Lib.HotSpots.ClickActionShowEvents();

            action.Parameters["ProjectName"] = requestParams.ProjectName;
            action.Parameters["Name"] = Project.Instance.Name;

            // This passes the events protocol presentation code, as Create does.
            action.Parameters["PresentationTypeCode"] = EventsProtocolPresentationHandler.SPresentationTypeCode;
            action.Parameters["ProjectItemId"] = id;
            return action;
        }

        public override ActionBase Create(Algorithm algorithm, DynamicPrimitive primitive)
        {
            Constraints.ParameterNotNull(algorithm, "algorithm");
            Constraints.ParameterNotNull(primitive, "primitive");
            //защита на случай получения пустой ссылки, вперемешку с чужими алгоритмами.
            if (!(algorithm is AlgorithmEventsProtocol))
            {
                throw new WebControlException(Properties.Resources.NavigateActionBuildError);
            }
            
            //получаем идентификатор дерева, необходим для построения контекста протокола.
            var treeNode = Locator.AdjustContext(typeof(ObjectTreeNode), primitive.Mnemoscheme) as ObjectTreeNode;
            var id = treeNode.ProjectItem.Id;

            // Like BuildAction, this uses the events protocol presentation code together with
            // the project item id.
            ShowEventsProtocolAction action = new ShowEventsProtocolAction(Project.Instance.FullName, 
                Project.Instance.Name, 
                id, 
                EventsProtocolPresentationHandler.SPresentationTypeCode
                );
            return action;

        }

        #endregion
    }
}
