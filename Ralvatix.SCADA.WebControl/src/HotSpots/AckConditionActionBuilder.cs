using Ralvatix.SCADA.WebControl.Resources;
using System;

using Ralvatix.GraphicEngine;
using Ralvatix.Tools.Scripting.Algorithms;

using Ralvatix.ObjectModel.Proxy;
using Ralvatix.ObjectModel.Trees;

using Ralvatix.ObjectModel.ConditionManaging.Algorithms;

using Ralvatix.ObjectModel.ProjectManaging;

using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;

namespace Ralvatix.SCADA.WebControl.HotSpots
{
    /// <summary>
    /// Построитель действий реакций Ralvatix, привязанных к алгоритму квитирования.
    /// </summary>
    sealed class AckConditionActionBuilder : ActionBuilderBase
    {
        /// <summary>
        /// Инициирует построение действия Ralvatix в <see cref="Lib.HotSpots.Action"/>, привязанный к алгоритму квитирования.
        /// </summary>
        /// <param name="algorithm">Алгоритм, иницирующий возникновение действия.</param>
        /// <param name="primitive">Примитив карты, приводивший к инициации алгоритма.</param>
        /// <param name="requestParams">Параметры запроса клиента.</param>
        /// <returns>Действие web-клиента.</returns>
        public override Lib.HotSpots.Action BuildAction(
            Algorithm algorithm, DynamicPrimitive primitive, RequestParams requestParams)
        {
            //приводим алгоритм к алгоритму квитирования состояния.
            var ackCondition = algorithm as AlarmAcknowledgementAlgorithm;

            //защита на случай получения пустой ссылки, вперемешку с чужими алгоритмами.
            if (ackCondition == null)
            {
                // A null algorithm also lands here, since the "as" cast gives null both for null
                // and for an algorithm of another type.
                throw new WebControlException(Properties.Resources.NavigateActionBuildError);
            }


            Lib.HotSpots.Action action;
            //обрабатываем ситуацию, когда требуется комментарий.
            if (ackCondition.NeedComment)
            {
                // With a comment required, the client gets the project full name and name plus the
                // primitive id, which the no-comment branch below leaves out.
                action = new Lib.HotSpots.ClickAckConditionAction();
                action.Parameters["ProjectName"] = Project.Instance.FullName;
                action.Parameters["Name"] = Project.Instance.Name;
                action.Parameters["ReactionId"] = ackCondition.Id;
                action.Parameters["PrimitiveFullName"] = primitive.FullName;
                action.Parameters["PrimitiveId"] = primitive.Id;
                action.Parameters["NeedComment"] = ackCondition.NeedComment;

            }
            else
            //обрабатываем ситуацию, когда не требуется комментарий.
            {
                // Without a comment only the primitive full name, reaction id and the false
                // NeedComment flag are sent.
                action = new ClickAckConditionWithoutComment();
                action.Parameters["PrimitiveFullName"] = primitive.FullName;
                action.Parameters["ReactionId"] = ackCondition.Id;
                action.Parameters["NeedComment"] = ackCondition.NeedComment;
               
            }
            return action;
        }

        public override ActionBase Create(Algorithm algorithm, DynamicPrimitive primitive)
        {
            //приводим алгоритм к алгоритму квитирования состояния.
            var ackCondition = algorithm as AlarmAcknowledgementAlgorithm;
            ActionBase result;
            //защита на случай получения пустой ссылки, вперемешку с чужими алгоритмами.
            if (ackCondition != null)
            {
                // The second argument joins primitive and reaction, e.g. full name "Scheme.Valve1"
                // and id 7 give "Scheme.Valve1^7".
                result = new AckConditionAction(
                    primitive.Name,
                    string.Format("{0}^{1}", primitive.FullName, ackCondition.Id),
                    ackCondition.NeedComment);
            }
            else
            {
                // Reached for null too, because the cast above yields null for a null algorithm.
                throw new WebControlException("Не верно определен построитель, не является 'квитированием состояния'...");
            }

            return result;
        }
    }
}
