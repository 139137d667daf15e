/*
 * Resolves alarm condition locators to tree nodes and their conditions, checks the user's right to
 * acknowledge each one, and acknowledges those still waiting. GetConditions is the shared lazy
 * step that turns locators into ConditionInfo values. AckConditions and NeedAckConditions both
 * walk it, calling CheckPremission on each item before NeedAckCondition decides whether
 * acknowledging applies. GetPermitedConditionLocators filters locators up front and hands security
 * failures back in a list instead of throwing. The GetUserData overloads collect an acknowledger
 * name and comment, showing a dialog only when the login setup or the caller demands it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ConditionManaging.Design;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConditionManaging
{
    /// <summary>
    /// Stateless helpers; every method works only on its arguments and on services looked up
    /// through the tree node or the project.
    /// </summary>
    public static class AckConditionsServiceHelper
    {
        /// <summary>
        ///   Проверяет разрешения пользователя для квитирования тревоги с заданными именами тега и тревоги.
        /// </summary>
        /// <param name="node">Узел дерева, которому принадлежит квитируемая тревога.</param>
        /// <param name="tagName">Имя тега квитируемой тревоги.</param>
        /// <param name="alarmName">Имя квитируемой тревоги.</param>
        /// <exception cref="ProjectSecurityException">При несоответствии разрешений пользователя для квитирования тревоги.</exception>
        public static void CheckPremission(ITaggedObjectTreeNode node, string tagName, string alarmName)
        {
            // The permission service is resolved per call from the node. Its absence is reported
            // as a security failure, not a null result.
            ISecurityPremissions premissionChecker = (ISecurityPremissions) node.GetService(typeof (ISecurityPremissions));

            if (premissionChecker == null)
            {
                throw new ProjectSecurityException(String.Format(Strings.ServiceNotFound, "ISecurityPremissions"));
            }
            // The right checked is the fixed name "AckCondition" against the node's own security
            // objects. The message for a denial carries the dotted full alarm name.
            if (!(premissionChecker.CheckPremission(node.SecurityObjects, "AckCondition", node)))
            {
                throw new ProjectSecurityException(String.Format(Strings.AckConditionAccessDenied, GetAlarmFullName((ObjectTreeNode) (object) node, tagName, alarmName)));
            }
        }
        /// <summary>
        /// Joins project item name, node path, tag and alarm with dots. For example, "P",
        /// "Area.Pump", "Temp" and "Hi" give "P.Area.Pump.Temp.Hi".
        /// </summary>
        private static string GetAlarmFullName(ObjectTreeNode node, string tagName, string alarmName)
        {
            return String.Format("{0}.{1}.{2}.{3}", node.ProjectItem.Name, node.FullName, tagName, alarmName);
        }

        /// <summary>
        /// Iterator, so nothing runs until the caller enumerates, and lookups interleave with the
        /// caller's work per item. Locators that resolve to no node, or to a node without condition
        /// access, are logged and skipped.
        /// </summary>
        public static IEnumerable<ConditionInfo> GetConditions(IEnumerable<AlarmConditionLocator> conditionLocators, object context)
        {
            foreach (AlarmConditionLocator currentLocator in conditionLocators)
            {
                ITaggedObjectTreeNode node = currentLocator.ObjectLocator.Find(context) as ITaggedObjectTreeNode;
                if ((node != null) && (node.ConditionsAccess != null))
                {
                    bool accessError = false;
                    IAlarmCondition condition = null;
                    try
                    {
                        condition = node.ConditionsAccess.GetCondition(currentLocator.TagDescriptorName, currentLocator.AlarmConditionName);
                    }
                    catch (ProjectSecurityException securityEx)
                    {
                        ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, securityEx);
                        accessError = true;
                    }
                    if (condition != null)
                    {
                        yield return new ConditionInfo(node, currentLocator.TagDescriptorName, condition);
                    }
                    else if (!accessError)
                    {
                        ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, String.Format("Не удалось получить сигнальное состояние {0} тега {1} объекта {2}",
                                                                                                 currentLocator.AlarmConditionName,
                                                                                                 currentLocator.TagDescriptorName,
                                                                                                 currentLocator.ObjectLocator.TreeNodeId));
                    }
                }
                else
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, String.Format("Не удалось найти объект, на который указывает локатор {0}", currentLocator.ObjectLocator));
                }
            }
        }
        /// <summary>
        /// Returns the locators that pass both the read and the permission check. Each security
        /// failure goes into errors, in locator order, instead of being thrown.
        /// </summary>
        public static IList<AlarmConditionLocator> GetPermitedConditionLocators(IList<AlarmConditionLocator> locators, object context, out IList<Exception> errors)
        {
            errors = new List<Exception>();
            List<AlarmConditionLocator> result = new List<AlarmConditionLocator>();
            foreach (AlarmConditionLocator currentLocator in locators)
            {
                ITaggedObjectTreeNode node = currentLocator.ObjectLocator.Find(context) as ITaggedObjectTreeNode;
                if ((node != null) && (node.ConditionsAccess != null))
                {
                    try
                    {
                        // Only a possible exception from this read matters here; the returned
                        // condition is not examined.
                        node.ConditionsAccess.GetCondition(currentLocator.TagDescriptorName, currentLocator.AlarmConditionName);
                        CheckPremission(node, currentLocator.TagDescriptorName, currentLocator.AlarmConditionName);
                        result.Add(currentLocator);
                    }
                    catch (ProjectSecurityException securityEx)
                    {
                        errors.Add(securityEx);
                    }
                }
                else
                {
                    // Unresolvable locators are logged but add nothing to errors.
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, String.Format(Strings.ObjectNotFound, currentLocator.ObjectLocator));
                }
            }
            return result;
        }
        public static bool GetUserData(ILoginUser loginService, bool show, bool needComment, out string userName, out string comment)
        {
            // Several users logged in at once under protection always force the dialog. For
            // example, a protected login with two users gives multiLogin true even when show and
            // needComment are false.
            Constraints.CheckNotNull(loginService, "loginService");

            bool multiLogin = loginService.IsProtected && (loginService.LoginUsers.Length > 1);

            bool showDialog = show || multiLogin || needComment;

            // The default name is the first logged-in user under protection, otherwise the
            // operating-system user name.
            userName = (loginService.IsProtected && loginService.LoginUsers.Length > 0) ? loginService.LoginUsers[0] : Environment.UserName;
            if (!showDialog)
            {
                comment = String.Empty;
                return true;
            }
            using (AcknowledgementDialog dialog = new AcknowledgementDialog(loginService, userName, needComment))
            {
                // The dialog is disposed on every path. Any result other than OK falls through to
                // the empty outputs and false.
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    userName = dialog.UserName;
                    comment = dialog.Comment;
                    return true;
                }
            }
            userName = String.Empty;
            comment = String.Empty;
            return false;
        }
        /// <summary>
        /// Returns false with empty outputs when there is no current project or it offers no login
        /// service. Otherwise it delegates with show set to false, so the dialog appears only for a
        /// comment or multiple logins.
        /// </summary>
        public static bool GetUserData(bool needComment, out string userName, out string comment)
        {
            userName = string.Empty;
            comment = string.Empty;
            Project project = Project.Instance;
            if (project == null)
            {
                return false;
            }
            ILoginUser loginUser = (ILoginUser) project.GetService(typeof (ILoginUser));

            if (loginUser == null)
            {
                return false;
            }
            return GetUserData(loginUser, false, needComment, out userName, out comment);
        }

        /// <summary>
        /// Each resolved condition is first checked for permission. It is acknowledged and written
        /// back to the node only if NeedAckCondition holds.
        /// </summary>
        internal static void AckConditions(IEnumerable<AlarmConditionLocator> conditionLocators, IPresentation ownerPresentation,
                                           string acknowledgerId, string comment)
        {
            List<Exception> exceptions = new List<Exception>();
            foreach (ConditionInfo info in GetConditions(conditionLocators, ownerPresentation))
            {
                try
                {
                    CheckPremission(info.TreeNode, info.TagName, info.Condition.Name);
                    if (NeedAckCondition(info.Condition))
                    {
                        info.Condition.AckCondition(acknowledgerId, comment);
                        // Writing the condition back through ConditionsAccess is what makes the
                        // acknowledgement take effect on the node.
                        info.TreeNode.ConditionsAccess.SetCondition(info.TagName, info.Condition);
                    }
                }
                catch (ProjectSecurityException ex)
                {
                    exceptions.Add(ex);
                }
            }
            if (exceptions.Count > 0)
            {
                throw new ProjectSecurityException(Strings.AlarmConditionAckedError, new CompoundException(exceptions));
            }
        }

        public static void AckUnactiveConditions(IList<AlarmConditionLocator> conditionLocators, IPresentation ownerPresentation, string userName, string comment)
        {}
        public static bool NeedAckUnactiveConditions(IList<AlarmConditionLocator> conditionLocators, IPresentation ownerPresentation)
        {
            // Returns true at the first resolved locator whose difference between the two counts
            // is positive. For example, counts of 5 and 3 give 2, so the result is true.
            foreach (AlarmConditionLocator locator in conditionLocators)
            {
                ITaggedObjectTreeNode objectNode = locator.ObjectLocator.Find(ownerPresentation) as ITaggedObjectTreeNode;
                if (objectNode != null)
                {
                    int activeAlams = ActiveAlarmConditions.ActiveAlarmHelper.GetFullUnAckedAlarmsCount((ObjectTreeNode) (object) objectNode, locator.TagDescriptorName);
                    int notActiveUnAcked = ActiveAlarmConditions.ActiveAlarmHelper.GetActiveAlarmsCount((ObjectTreeNode) (object) objectNode, locator.TagDescriptorName);
                    int res = activeAlams - notActiveUnAcked;

                    if (res > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Stops at the first condition needing acknowledgement. A permission failure on any
        /// earlier condition aborts the walk with a wrapped security exception instead of returning
        /// false.
        /// </summary>
        internal static bool NeedAckConditions(IList<AlarmConditionLocator> conditionLocators, IPresentation ownerPresentation)
        {
            IEnumerable<ConditionInfo> conditions = GetConditions(conditionLocators, ownerPresentation);
            foreach (ConditionInfo info in conditions)
            {
                try
                {
                    CheckPremission(info.TreeNode, info.TagName, info.Condition.Name);
                }
                catch (Exception ex)
                {
                    throw new ProjectSecurityException(Strings.AlarmConditionAckedError, ex);
                }
                if (NeedAckCondition(info.Condition))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// All three must hold: acknowledgement is required, the condition is enabled, and it is
        /// not yet acknowledged.
        /// </summary>
        internal static bool NeedAckCondition(IAlarmCondition condition)
        {
            return condition.AcknowledgeRequired && condition.Enabled && (!condition.Acked);
        }
        /// <summary>
        /// Immutable bundle of node, tag name and condition. AckConditions needs all three to check
        /// rights and to write the condition back.
        /// </summary>
        public struct ConditionInfo
        {
            public readonly ITaggedObjectTreeNode TreeNode;
            public readonly string TagName;
            public readonly IAlarmCondition Condition;
            public ConditionInfo(ITaggedObjectTreeNode node, string tagName, IAlarmCondition condition)
            {
                TreeNode = node;
                TagName = tagName;
                Condition = condition;
            }
        }
    }
}
