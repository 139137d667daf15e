/*
 * Base class for hotspot action builders. Each subclass supplies Create and BuildAction. Build
 * calls Create, then attaches a deny message when the algorithm's owner is a Reaction, a project
 * instance exists and Create returned an action. The deny message is the text for a stopped
 * reaction, unless a failed or throwing permission check replaces it.
 */
using System;

using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.Tools.Scripting.Algorithms;

using Ralvatix.ObjectModel.Proxy;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ProjectManaging;

using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;

namespace Ralvatix.SCADA.WebControl.HotSpots
{
    /// <summary>
    /// Базовый построитель "действия Ralvatix" в "объект web-продукта", для хотспотов.
    /// </summary>
    public abstract class ActionBuilderBase
    {
        #region Методы

        /// <summary>
        /// Строит *действие Ralvatix в *действие web-продукта.
        /// </summary>
        /// <param name="algorithm">Алгоритм, вызвавший событие, на его основе происходит выбор построителя.</param>
        /// <param name="primitive">Примитив карты, к которому был прикреплен алгоритм.</param>
        /// <param name="requestParams">Параметры запроса клиента.</param>
        /// <returns>Объект для web-клиента.</returns>
        /// <remarks>Делается это для того, чтобы обрабатывать действия на web-сервере.</remarks>
        public abstract Lib.HotSpots.Action BuildAction(Algorithm algorithm, DynamicPrimitive primitive, RequestParams requestParams);

        /// <summary>
        /// Build calls this first and then only adjusts the AccessDeniedMessage of the returned
        /// action.
        /// </summary>
        public abstract Lib.HotSpots.ActionBase Create(Algorithm algorithm, DynamicPrimitive primitive);

        public Lib.HotSpots.ActionBase Build(Algorithm algorithm, DynamicPrimitive primitive)
        {
            var action = Create(algorithm, primitive);
            var denyMessage = string.Empty;
            var project = Project.Instance;
            // A null algorithm, or an owner that is not a Reaction, skips every check, and the
            // action is returned unchanged.
            var reaction = algorithm?.Owner as Reaction;
            if (reaction != null && project != null && action != null)
            {
                if (reaction.IsTemporaryStopped)
                {
                    denyMessage = Resources.Strings.TemporaryStopped;
                }
                // If the project has no such service, no permission check runs, and the message
                // stays empty or TemporaryStopped.
                var securityPremission = (Tools.Security.ISecurityPremissions)project.GetService(typeof(Tools.Security.ISecurityPremissions));
                if (securityPremission != null)
                {

                    try
                    {
                        // A denied check overwrites a TemporaryStopped message, so a stopped
                        // reaction the user may not start reports AccessDenied.
                        if (!securityPremission.CheckPremission(reaction.SecurityObjects, "StartReaction", reaction.Client.OwnerObject))
                        {
                            denyMessage = Resources.Strings.AccessDenied;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A throwing check is logged, and its exception text becomes the deny
                        // message, so Build still returns the action.
                        Ralvatix.Tools.Logging.Log.TraceException(WebControlLog.Trace,
                                               System.Diagnostics.TraceEventType.Information,
                                               ex, null, false);

                        denyMessage = ex.Message;
                    }
                }


                // An empty string here means nothing blocks starting the reaction.
                action.AccessDeniedMessage = denyMessage;
            }
            
            return action;

        }


        #endregion
    }
}
