/*
 * Turns an alarm acknowledgement reaction attached to a drawn primitive into the objects a web
 * page uses to show and fire it. BuildAction picks a with-comment or without-comment click action
 * and fills its parameter table. Create makes an AckConditionAction keyed by the primitive and
 * reaction. The base Build calls the subclass's Create first, then marks the result with a
 * blocking message when the reaction is temporarily stopped or the user lacks permission.
 */
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.ObjectModel.ConditionManaging.Algorithms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;
using Ralvatix.SCADA.WebControl.Process.Resources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Security;
using System;
using Action = Ralvatix.SCADA.WebControl.Lib.HotSpots.Action;

namespace Ralvatix.SCADA.WebControl.Process.HotSpots
{
    /// <summary>
    /// Построитель действия квитировать состояние
    /// </summary>
    sealed class AckConditionActionBuilder : ActionBuilderBase
    {
        public override Action BuildAction(Algorithm algorithm, DynamicPrimitive primitive, RequestParams requestParams)
        {
            // применение к реакции квитирования
            AlarmAcknowledgementAlgorithm aaAlgorithm = algorithm as AlarmAcknowledgementAlgorithm;
            // Any algorithm that is not an acknowledgement throws, so a builder registered for the
            // wrong reaction type fails here.
            if (aaAlgorithm == null)
                throw new WebControlException(Strings.NavigateActionBuildError);

            Action action;
            // NeedComment selects the action class. Only the comment variant also carries the
            // project names and primitive id. In the else branch the stored NeedComment is always
            // false.
            if (aaAlgorithm.NeedComment)
            {
                action = new ClickAckConditionAction();
                action.Parameters["ProjectName"] = Project.Instance.FullName;
                action.Parameters["Name"] = Project.Instance.Name;
                action.Parameters["ReactionId"] = aaAlgorithm.Id;
                action.Parameters["PrimitiveFullName"] = primitive.FullName;
                action.Parameters["PrimitiveId"] = primitive.Id;
                action.Parameters["NeedComment"] = aaAlgorithm.NeedComment;
            }
            else
            {
                action = new ClickAckConditionWithoutComment();
                action.Parameters["PrimitiveFullName"] = primitive.FullName;
                action.Parameters["ReactionId"] = aaAlgorithm.Id;
                action.Parameters["NeedComment"] = aaAlgorithm.NeedComment;
            }

            return action;
        }

        public override ActionBase Create(Algorithm algorithm, DynamicPrimitive primitive)
        {
            AlarmAcknowledgementAlgorithm aaAlgorithm = algorithm as AlarmAcknowledgementAlgorithm;
            ActionBase actionBase;
            if (aaAlgorithm != null)
            {
                // The second argument joins full name and reaction id with '^'. For example,
                // primitive "Plant.Pump1" with reaction id 7 gives "Plant.Pump1^7".
                actionBase = new AckConditionAction(primitive.Name,
                    String.Format("{0}^{1}", primitive.FullName, aaAlgorithm.Id), aaAlgorithm.NeedComment);
            }
            else
            {
                throw new WebControlException("Не верно определен построитель, не является 'квитированием состояния'...");
            }

            return actionBase;
        }
    }

    public abstract class ActionBuilderBase
    {
        /// <summary>
        /// Построить действие в виде класса, который будет отражен на WEB-странице
        /// </summary>
        /// <param name="algorithm">Построитель указывает, какой алгоритм конвертировать</param>
        /// <param name="primitive">К какому примитиву должен быть применен алгоритм</param>
        /// <param name="requestParams">параметры запроса</param>
        /// <returns>Готовый к применению алгоритм</returns>
        public abstract Action BuildAction(Algorithm algorithm, DynamicPrimitive primitive, RequestParams requestParams);

        public abstract ActionBase Create(Algorithm algorithm, DynamicPrimitive primitive);

        public ActionBase Build(Algorithm algorithm, DynamicPrimitive primitive)
        {
            // Create runs before any access check, so for this subclass a wrong algorithm type
            // throws without touching AccessDeniedMessage.
            ActionBase ab = Create(algorithm, primitive);

            string message = string.Empty;
            Project proj = Project.Instance;
            // Проверка на доступ
            Reaction reaction = algorithm != null ? algorithm.Owner as Reaction : null;
            // If the algorithm has no Reaction owner, there is no project, or Create returned
            // null, the message is left as the action had it.
            if (reaction != null && proj != null && ab != null)
            {
                if (reaction.IsTemporaryStopped)
                {
                    message = Strings.TemporaryStopped;
                }
                // Проверка доступа
                ISecurityPremissions securityPremissions =
                    (ISecurityPremissions) proj.GetService(typeof (ISecurityPremissions));
                // Without a registered permission service, only the temporary-stop check applies.
                if (securityPremissions != null)
                {
                    try
                    {
                        // This is checked after the stop flag and overwrites its message only on
                        // denial or an exception. A stopped but permitted reaction keeps the stop
                        // message.
                        if (!securityPremissions.CheckPremission(reaction.SecurityObjects, "StartReaction", reaction.Client.OwnerObject))
                        {
                            message = Strings.AccessDenied;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.TraceException(WebControlProcessLog.Trace, System.Diagnostics.TraceEventType.Information, ex);
                        // A throwing permission check is logged at Information level and its text
                        // becomes the message, so the action is shown as blocked instead of the
                        // build failing.
                        message = ex.Message;
                    }
                }
                // An empty string means neither the stop flag nor the permission check blocked the
                // action.
                ab.AccessDeniedMessage = message;
            }
            return ab;
        }
    }
}
