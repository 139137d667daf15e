/*
 * Gives remote callers access to the mnemoscheme of a user session: clicks, entered values,
 * condition acknowledgement, parameter reads and writes, actions, hot spots and the rendered
 * picture. Each public method checks its arguments before its try block. It then resolves the
 * session's MnemoschemeEntry through one of the two private GetMnemoschemeEntry overloads and
 * forwards the call to that entry. Session expiry and, in most methods, SecurityException are
 * rethrown unchanged. Any other exception goes to LogException, which traces it and throws a
 * WebControlException wrapping it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;
using Ralvatix.SCADA.WebControl.Lib.Parameters;
using Ralvatix.SCADA.WebControl.Lib.Utils;
using Ralvatix.SCADA.WebControl.Resources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Action = Ralvatix.SCADA.WebControl.Lib.HotSpots.Action;

namespace Ralvatix.SCADA.WebControl.ServiceHandlers
{
    /// <summary>
    /// Предоставляет удаленный доступ к мнемосхеме экзекьютиву.
    /// </summary>
    public class MnemoschemePresentationHandler : ApplicationServerServiceHandler, IServerMnemoschemePresentationHandler
    {
        /// <summary>
        /// Уникальный код для мнемосхемы.
        /// </summary>
        internal static readonly Guid SPresentationTypeCode = new Guid("631377FA-CC97-40e4-9FE9-281785311CF2");

        /// <summary>
        /// Returns the fixed type code declared above for this handler's service.
        /// </summary>
        protected override Guid ServiceTypeCode
        {
            get { return SPresentationTypeCode; }
        }

        public void DoClick(RequestParams requestParams, string primitiveFullName)
        {
            // The argument checks sit outside the try, so whatever they throw reaches the caller
            // as thrown and is not wrapped by LogException.
            ConstraintUtilities.NotNull(requestParams, "requestParams");
            ConstraintUtilities.NotNullOrEmpty(primitiveFullName, "primitiveFullName");

            try
            {
                // Resolving the entry may create and register a new one in the session's
                // MnemoschemeManager when none exists yet for these ids and this presentation
                // name.
                MnemoschemeEntry gph = GetMnemoschemeEntry(requestParams);

                gph.DoClick(primitiveFullName);
            }
            catch(WebControlSessionExpiredException)
            {
                // Session expiry is rethrown as is, so callers can tell it apart from ordinary
                // failures, which LogException wraps.
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // LogException ends by throwing, so a failure here reaches the caller as a
                // WebControlException instead of being swallowed.
                LogException(ex, "Ошибка при выполнении реакции - нажатие кнопки мыши...");
            }
        }

        /// <summary>
        /// Unlike DoClick, the target is given by x and y coordinates rather than a primitive name,
        /// and no range is checked for them here.
        /// </summary>
        public void DoCoordinatedClick(RequestParams requestParams, int x, int y)
        {
            ConstraintUtilities.NotNull(requestParams, "requestParams");

            try
            {
                MnemoschemeEntry gph = GetMnemoschemeEntry(requestParams);

                gph.DoCoordinatedClick(x, y);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogException(ex, "Ошибка при выполнении реакции - нажатие кнопки мыши...");
            }
        }

        public void DoEnterValue(RequestParams requestParams, string primitiveFullName, string reactionId, string enteredValue)
        {
            ConstraintUtilities.NotNull(requestParams, "requestParams");
            Constraints.ParameterNotNullOrEmpty(primitiveFullName, "primitiveFullName");
            ConstraintUtilities.NotNullOrEmpty(reactionId, "reactionId");
            // An empty enteredValue is rejected before any lookup, so a blank input never reaches
            // the entry.
            ConstraintUtilities.NotNullOrEmpty(enteredValue, "enteredValue");

            try
            {
                MnemoschemeEntry gph = GetMnemoschemeEntry(requestParams);
                gph.DoEnterValue(primitiveFullName, reactionId, enteredValue);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Here the wrapping exception carries an empty message; the underlying error is
                // kept as its inner exception.
                LogException(ex, String.Empty);
            }
        }
        
        public IWebParameter GetInputValue(RequestParams requestParams, string primitiveFullName, string reactionId)
        {
            ConstraintUtilities.NotNull(requestParams, "requestParams");
            ConstraintUtilities.NotNullOrEmpty(primitiveFullName, "primitiveFullName");
            ConstraintUtilities.NotNullOrEmpty(reactionId, "reactionId");

            try
            {
                MnemoschemeEntry gph = GetMnemoschemeEntry(requestParams);
                return gph.GetInputValue(primitiveFullName, reactionId);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogException(ex, "Ошибка при выполнении реакции - 'поле ввода'...");
                return null;
            }
        }

        public void DoAckCondition(RequestParams requestParams, string primitiveFullName, string reactionId, string comment)
        {
            ConstraintUtilities.NotNull(requestParams, "requestParams");
            ConstraintUtilities.NotNullOrEmpty(primitiveFullName, "primitiveFullName");
            ConstraintUtilities.NotNullOrEmpty(reactionId, "reactionId");

            try
            {
                MnemoschemeEntry gph = GetMnemoschemeEntry(requestParams);
                // The acknowledging user name is taken from the request itself and passed with the
                // comment, which is not checked for null or empty.
                gph.DoAckCondition(primitiveFullName, reactionId, requestParams.UserName, comment);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // This method has no separate SecurityException clause, so such an exception is
                // wrapped by LogException like any other.
                LogException(ex, "Ошибка при выполнении реакции - 'квитировать состояния'...");
            }
        }

        public bool GetNeedCommentState(RequestParams requestParams, string reactionId)
        {
            ConstraintUtilities.NotNull(requestParams, "requestParams");
            ConstraintUtilities.NotNullOrEmpty(reactionId, "reactionId");

            try
            {
                MnemoschemeEntry gph = GetMnemoschemeEntry(requestParams);
                // The answer depends only on the reaction id; the request's presentation selects
                // the entry, but no primitive name is involved.
                return gph.GetNeedCommentState(reactionId);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogException(ex, "Ошибка при получении данных для реакции - 'квитировать состояния'...");
                return false;
            }
        }

        /// <summary>Устанавливает параметры.</summary>
        public void SetValueParameters(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName, string valueParameters, Object provider)
        {
            // This overload takes the session identity as separate values instead of a
            // RequestParams; userName and the three GUIDs are not checked before the lookup.
            Constraints.CheckNotNullOrEmpty(sessionId, "sessionId");
            Constraints.CheckNotNullOrEmpty(projectName, "projectName");
            Constraints.CheckNotNullOrEmpty(presentationName, "presentationName");

            try
            {
                // Uses the second lookup overload, which walks the same chain of application
                // manager, session and MnemoschemeManager.
                MnemoschemeEntry gph = GetMnemoschemeEntry(sessionId, projectName, presentationName, userName, projectItemId, treeId, objectId);
                gph.SetValueParameters(valueParameters);
            }
            catch (WebControlSessionExpiredException)
            {
                // As in the other SetValueParameters overload and in DoAckCondition,
                // SecurityException has no clause of its own and ends up wrapped.
                throw;
            }
            catch (Exception ex)
            {
                LogException(ex, "Ошибка при установке значений параметров...");
            }
        }

        /// <summary>Устанавливает параметры.</summary>
        public void SetValueParameters(RequestParams requestParams, string valueParameters)
        {
            ConstraintUtilities.NotNull(requestParams, "requestParams");

            try
            {
                MnemoschemeEntry gph = GetMnemoschemeEntry(requestParams);
                // valueParameters is handed to the entry without a null check here.
                gph.SetValueParameters(valueParameters);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogException(ex, "Ошибка при установке значений параметров...");
            }
        }

        public IEnumerable<Action> GetActions(RequestParams requestParams, String primitiveFullName)
        {
            Constraints.ParameterNotNull(requestParams, "requestParams");
            Constraints.ParameterNotNullOrEmpty(primitiveFullName, "primitiveFullName");

            try
            {
                MnemoschemeEntry gph = GetMnemoschemeEntry(requestParams);
                return gph.GetActions(requestParams, primitiveFullName);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // The message is the CouldNotGetParameters resource text formatted with the
                // presentation name. ApplyNowTypeActions, GetParameterValues, GetParameters,
                // SetParameters and CheckPermitionsByReaction use the same text.
                LogException(ex, String.Format(Strings.CouldNotGetParameters, requestParams.PresentationName));
                return null;
            }
        }

        public void ApplyNowTypeActions(RequestParams requestParams, String primitiveFullName)
        {
            Constraints.ParameterNotNull(requestParams, "requestParams");
            Constraints.ParameterNotNullOrEmpty(primitiveFullName, "primitiveFullName");

            try
            {
                MnemoschemeEntry gph = GetMnemoschemeEntry(requestParams);
                // Nothing is returned; any result of applying the actions stays inside the entry.
                gph.ApplyNowTypeActions(requestParams, primitiveFullName);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogException(ex, String.Format(Strings.CouldNotGetParameters, requestParams.PresentationName));
            }
        }

        public String GetParameterValues(RequestParams requestParams, string primitiveFullName, string reactionId)
        {
            ConstraintUtilities.NotNull(requestParams, "requestParams");
            ConstraintUtilities.NotNullOrEmpty(primitiveFullName, "primitiveFullName");
            ConstraintUtilities.NotNullOrEmpty(reactionId, "reactionId");

            try
            {
                MnemoschemeEntry gph = GetMnemoschemeEntry(requestParams);
                return gph.GetParameterValues(primitiveFullName, reactionId);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogException(ex, String.Format(Strings.CouldNotGetParameters, requestParams.PresentationName));
                return null;
            }
        }

        //метод возвращает коллекию параметров для обновления на стороне клиента
        public IEnumerable<IWebParameter> GetParameters(RequestParams requestParams, out bool needUpdate)
        {
            ConstraintUtilities.NotNull(requestParams, "requestParams");

            // needUpdate is assigned before the try, so the out parameter has a value on every
            // return path, including the null-entry path.
            needUpdate = false;
            try
            {

                MnemoschemeEntry gph = GetMnemoschemeEntry(requestParams);

                // A null entry is not treated as an error: the method then returns null with
                // needUpdate still false.
                if (gph!=null)
                    return gph.GetParameters(out needUpdate);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogException(ex, String.Format(Strings.CouldNotGetParameters, requestParams.PresentationName));
                return null;
            }
            return null;
        }

        public void SetParameters(RequestParams requestParams, IEnumerable<IWebParameter> parameters)
        {
            Constraints.ParameterNotNull(requestParams, "requestParams");
            // A null parameter collection is rejected before the entry is resolved, so no partial
            // write reaches it.
            Constraints.ParameterNotNull(parameters, "parameters");

            try
            {
                MnemoschemeEntry gph = GetMnemoschemeEntry(requestParams);
                gph.SetParameters(parameters);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogException(ex, String.Format(Strings.CouldNotGetParameters, requestParams.PresentationName));
            }
        }

        public HotSpotBase[] GetHotSpots(RequestParams requestParams)
        {
            Constraints.ParameterNotNull(requestParams, "requestParams");

            try
            {
                MnemoschemeEntry gph = GetMnemoschemeEntry(requestParams);
                return gph.GetHotSpots(requestParams);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogException(ex, "Ошибка при разборе мнемосхемы на динамические элементы...");
                return null;
            }
        }

        /// <summary>Возвращает картинку мнемосхемы.</summary>
        public byte[] GetMnemosheme(RequestParams requestParams)
        {
            Constraints.ParameterNotNull(requestParams, "requestParams");

            try
            {
                // The stopwatch only runs when Information tracing is enabled; otherwise the
                // timing calls are skipped and nothing is traced.
                Stopwatch stopwatch = new Stopwatch();

                if (WebControlLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                {
                    stopwatch.Start();
                }

                MnemoschemeEntry gph;

                try
                {
                    gph = GetMnemoschemeEntry(requestParams);
                }
                finally
                {
                    // The lookup time is traced in a finally block, so it is logged even when
                    // resolving the entry throws.
                    if (WebControlLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                    {
                        stopwatch.Stop();
                        WebControlLog.Trace.TraceData(TraceEventType.Information, 0, StringUtilities.Format("'{0}' Время получения сервиса мнемосхем:'{1}' '{2}' - {3}", DateTime.Now, requestParams.ProjectName, requestParams.PresentationName, stopwatch.ElapsedMilliseconds));
                    }
                }
                
                if (WebControlLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                {
                    // The stopwatch is reset before it is restarted, so the second measurement
                    // covers only CreateBitmap and not the lookup.
                    stopwatch.Reset();
                    stopwatch.Start();
                }

                // Starting with an empty array lets the finally block log a size of 0 when
                // CreateBitmap throws.
                byte[] bitmap = new byte[0];

                try
                {
                    bitmap = gph.CreateBitmap();
                }
                finally
                {
                    if (WebControlLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                    {
                        stopwatch.Stop();
                        // The trace line includes the time, project, presentation, elapsed
                        // milliseconds, the byte count of the picture and the requesting user.
                        WebControlLog.Trace.TraceData(TraceEventType.Information, 0, StringUtilities.Format("'{0}' Время получения мнемосхемы:'{1}' '{2}' - {3}, размер {4}; пользователем:{5}", DateTime.Now, requestParams.ProjectName, requestParams.PresentationName, stopwatch.ElapsedMilliseconds, bitmap.Length, requestParams.UserName));
                    }
                }


                return bitmap;
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogException(ex, "Ошибка при получении мнемосхемы от сервера...");
                return null;
            }
        }

        /// <summary>
        /// Логгирует исключение и формирует исключение верхнего уровня.
        /// </summary>
        /// <param name="ex">Исключение.</param>
        /// <param name="message">Сообщение.</param>
        private static void LogException(Exception ex, String message)
        {
            // One level of TargetInvocationException is unwrapped. For example, one wrapping an
            // InvalidOperationException leaves the InvalidOperationException as the inner
            // exception, while one with no inner exception, or any other type, is kept itself.
            TargetInvocationException tie = ex as TargetInvocationException;
            Exception innerEx = (tie != null && tie.InnerException != null) ? tie.InnerException : ex;

            // The error is traced before it is thrown, so each failure handled here is logged at
            // this point before the caller sees it.
            Exception exc = new WebControlException(message, innerEx);
            Log.TraceError(WebControlLog.Trace, exc);
            throw exc;
        }

        /// <summary>Возвращает мнемосхему.</summary>
        private static MnemoschemeEntry GetMnemoschemeEntry(RequestParams requestParams)
        {
            // Resolution goes from the application-wide manager for this project, user and
            // session, to the session, to its MnemoschemeManager. The cast relies on the session
            // returning that type for this request.
            WebControlManager instance = WebControlApplication.Instance.GetManager(requestParams.ProjectName, requestParams.UserName, requestParams.SessionId);
            UserSession session = instance.Project.GetSession(requestParams.SessionId);
            MnemoschemeManager manager = (MnemoschemeManager)session.GetService(typeof(MnemoschemeManager));

            // The entry is keyed by project item, tree, object id and presentation name; the
            // request's ObjectId is what MnemoschemeManager treats as the node id.
            return manager.GetMnemoschemeEntry(requestParams.ProjectItemId, requestParams.TreeId, requestParams.ObjectId, requestParams.PresentationName);
        }

        /// <summary>Возвращает мнемосхему.</summary>
        private static MnemoschemeEntry GetMnemoschemeEntry(String sessionId, String projectName, String presentationName, String userName, Guid projectItemId, Guid treeId, Guid objectId)
        {
            WebControlManager instance = WebControlApplication.Instance.GetManager(projectName, userName, sessionId);
            UserSession session = instance.Project.GetSession(sessionId);
            MnemoschemeManager manager = (MnemoschemeManager)session.GetService(typeof(MnemoschemeManager));

            // Same chain as the RequestParams overload, for callers that hold these values
            // separately.
            return manager.GetMnemoschemeEntry(projectItemId, treeId, objectId, presentationName);
        }

        public bool CheckPermitionsByReaction(RequestParams requestParams, string primitiveFullName, string reactionId, out string message)
        {
            // message is set before the argument checks, so it already has a value on any normal
            // return.
            message = string.Empty;
            ConstraintUtilities.NotNull(requestParams, "requestParams");
            ConstraintUtilities.NotNullOrEmpty(primitiveFullName, "primitiveFullName");
            ConstraintUtilities.NotNullOrEmpty(reactionId, "reactionId");
            try
            {
                MnemoschemeEntry gph = GetMnemoschemeEntry(requestParams);
                // The entry both decides the result and fills message through the out parameter.
                return gph.CheckPermitionsByReaction(primitiveFullName, reactionId, out message);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogException(ex, String.Format(Strings.CouldNotGetParameters, requestParams.PresentationName));
                return false;
            }
        }


    }
}
