/*
 * Exposes the active-alarm operations of a web session: the alarm tree, the full or node-filtered
 * alarm table, acknowledgement, the available and default alarm properties, an existence check and
 * a count. Each public method first rejects a null or empty project name. It then resolves the
 * ApplicationService instance for the project, session and user, asks it for its
 * ActiveAlarmsManager service, and delegates to the alarms entry that manager returns for the
 * project and user. Session-expiry and library security exceptions pass through unchanged, while
 * any other failure is wrapped in a WebControlException carrying the shared active-alarms message.
 * The handler keeps no state of its own between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.Tools.Utilities;
using Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource;
using Ralvatix.SCADA.WebControl.Process.Resources;

namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers
{
    internal class ActiveAlarmsPresentationHandler:ApplicationServerServiceHandler, IServerAlarmsHandler
    {
        /// <summary>
        /// Static readonly, so every instance shares one value, and internal, so other types in the
        /// assembly can read it; ServiceTypeCode below returns it.
        /// </summary>
        internal static readonly Guid SPresentationTypeCode = new Guid("1C7A039B-C7D0-409c-96D6-7BC958C8233F");

        /// <summary>
        /// Returns the service type code of the service handler.
        /// </summary>
        protected override Guid ServiceTypeCode { get { return SPresentationTypeCode; } }

        /// <summary>
        /// Получить данные активных аварий для дерева уставок
        /// </summary>
        /// <returns></returns>
        public WebAlarmsTreeNode GetTreeAlarmsDataSource(string userName, string sessionId, string projectName)
        {
            // The check sits outside the try block, so its exception reaches the caller unwrapped;
            // userName and sessionId are not checked here and go to ApplicationService.GetInstance
            // as given.
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");
            try
            {
                // The chain runs session instance, then ActiveAlarmsManager service, then the
                // entry for this project and user, then the tree; the direct cast means a service
                // of another type fails with InvalidCastException, which the last catch wraps.
                return
                    ((ActiveAlarmsManager) ApplicationService.GetInstance(projectName, sessionId, userName).GetService(
                        typeof (ActiveAlarmsManager))).GetAlarmsEntry(projectName, userName).GetActiveAlarmsTree();
            }
            catch (WebControlSessionExpiredException)
            {
                // Rethrowing with a bare throw keeps the original type and stack trace, so the
                // caller can tell an expired session apart from a general failure; C# requires
                // these specific catches to stay ahead of catch (Exception).
                throw;
            }
            catch (Ralvatix.SCADA.WebControl.Lib.SecurityException)
            {
                // Library security failures are likewise passed through untouched instead of being
                // turned into a generic WebControlException.
                throw;
            }

            catch (Exception ex)
            {
                // Every other failure, including one from the cast or from the entry itself, is
                // wrapped with the localized active-alarms message, and the original is kept as
                // InnerException.
                throw new WebControlException(Ralvatix.SCADA.WebControl.Process.Resources.Strings.ExceptionByActiveAlarms, ex);
            }
        }

        /// <summary>
        /// Получить данные таблицы активных аварий
        /// </summary>
        /// <returns></returns>
        public DataTable GetAlarmsDataSource(string userName, string sessionId, string projectName, IEnumerable<String> columns)
        {
            // The same validation and lookup as the tree method; this method does not check
            // columns and passes it through unchanged.
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");
            try
            {
                // The entry builds the table from the requested column names, and the DataTable
                // comes back as that entry returns it.
                return
                    ((ActiveAlarmsManager)ApplicationService.GetInstance(projectName, sessionId, userName).GetService(
                        typeof(ActiveAlarmsManager))).GetAlarmsEntry(projectName, userName).GetActiveAlarmsTable(columns);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (Ralvatix.SCADA.WebControl.Lib.SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new WebControlException(Ralvatix.SCADA.WebControl.Process.Resources.Strings.ExceptionByActiveAlarms, ex);
            }
        }

        /// <summary>
        /// Получить данные таблицы активных аварий для выбранных узлов дерева
        /// </summary>
        /// <returns></returns>
        public DataTable GetAlarmsDataSource  (string userName, string sessionId, string projectName, IEnumerable<WebAlarmsTreeNode> alarmNodes, IEnumerable<string> columns)
        {
            // This overload also takes selected nodes of the WebAlarmsTreeNode type that
            // GetTreeAlarmsDataSource returns; it forwards both sequences without checking them.
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");
            try
            {
                return
                    ((ActiveAlarmsManager)ApplicationService.GetInstance(projectName, sessionId, userName).GetService(
                        typeof(ActiveAlarmsManager))).GetAlarmsEntry(projectName, userName).GetActiveAlarmsTable(alarmNodes, columns);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (Ralvatix.SCADA.WebControl.Lib.SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new WebControlException(Ralvatix.SCADA.WebControl.Process.Resources.Strings.ExceptionByActiveAlarms, ex);
            }
        }
        /// <summary>
        /// Квитирование аварийных параметров
        /// </summary>
        public void AckConditions(string userName, string sessionId, string projectName, DataTable conditionsTable, string comment)
        {
            // This is the only state-changing call in the handler, and it returns nothing, so
            // success is signalled only by the absence of an exception; conditionsTable and
            // comment are passed on unchanged.
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");
            try
            {
                ((ActiveAlarmsManager)ApplicationService.GetInstance(projectName, sessionId, userName).GetService(
                    typeof(ActiveAlarmsManager))).GetAlarmsEntry(projectName, userName).AckConditions(conditionsTable, comment);

            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (Ralvatix.SCADA.WebControl.Lib.SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new WebControlException(Ralvatix.SCADA.WebControl.Process.Resources.Strings.ExceptionByActiveAlarms, ex);
            }
        }

        /// <summary>
        /// Доступные свойства для группы аварийных условий
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetAvailableAlarmProperties (string userName, string sessionId, string projectName)
        {
            
            // Returns every property the entry offers, whereas GetDefaultAlarmProperties returns
            // only the set chosen by default.
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");
            try
            {
                return
                    ((ActiveAlarmsManager)ApplicationService.GetInstance(projectName, sessionId, userName).GetService(
                        typeof(ActiveAlarmsManager))).GetAlarmsEntry(projectName, userName).GetAlarmProperties();
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (Ralvatix.SCADA.WebControl.Lib.SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new WebControlException(Ralvatix.SCADA.WebControl.Process.Resources.Strings.ExceptionByActiveAlarms, ex);
            }
           
        }
        /// <summary>
        /// Свойства для группы аварийных условий,который выбран по умолчанию
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetDefaultAlarmProperties (string userName, string sessionId, string projectName)
        {
            // This reads the default selection from the same entry that
            // GetAvailableAlarmProperties uses.
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");
            try
            {
                return
                    ((ActiveAlarmsManager)ApplicationService.GetInstance(projectName, sessionId, userName).GetService(
                        typeof(ActiveAlarmsManager))).GetAlarmsEntry(projectName, userName).GetDefaultAlarmProperties();
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (Ralvatix.SCADA.WebControl.Lib.SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new WebControlException(Ralvatix.SCADA.WebControl.Process.Resources.Strings.ExceptionByActiveAlarms, ex);
            }
        }
        /// <summary>
        /// Существует ли хотя бы одно активное аварийное условие
        /// </summary>
        /// <returns></returns>
        public bool IsExistActiveAlarms (string userName, string sessionId, string projectName)
        {
            // The answer is only whether at least one active alarm exists; like every method here,
            // it repeats the full session and service lookup on each call.
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");
            try
            {
                return
                    ((ActiveAlarmsManager)ApplicationService.GetInstance(projectName, sessionId, userName).GetService(
                        typeof(ActiveAlarmsManager))).GetAlarmsEntry(projectName, userName).IsExistActiveAlarm();
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (Ralvatix.SCADA.WebControl.Lib.SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new WebControlException(Ralvatix.SCADA.WebControl.Process.Resources.Strings.ExceptionByActiveAlarms, ex);
            }
        }
        /// <summary>
        /// Получить количество активных аварий
        /// </summary>
        /// <returns></returns>
        public int GetActiveAlarmsCount(string userName, string sessionId, string projectName)
        {
            // The count comes straight from the entry, and the handler caches nothing between
            // calls.
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");
            try
            {
                return
                    ((ActiveAlarmsManager)ApplicationService.GetInstance(projectName, sessionId, userName).GetService(
                        typeof(ActiveAlarmsManager))).GetAlarmsEntry(projectName, userName).GetActiveAlarmsCount();
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (Ralvatix.SCADA.WebControl.Lib.SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new WebControlException(Ralvatix.SCADA.WebControl.Process.Resources.Strings.ExceptionByActiveAlarms, ex);
            }
        }
    }
}
