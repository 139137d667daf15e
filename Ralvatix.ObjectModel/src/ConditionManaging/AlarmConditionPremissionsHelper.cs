/*
 * Decides whether the current security context may see a given alarm condition of a tag on a tree
 * node, as extension methods on ITaggedObjectTreeNode. The server path resolves the tag descriptor
 * and its condition security object, then asks the node's ISecurityPremissions service about the
 * "VisualizeCondition" permission. The client path skips the descriptor lookup and checks the
 * node's own security objects against an AlarmProxy. Each bool method logs and returns false when
 * a piece is missing or an exception is caught, and each void wrapper turns false into a
 * ProjectSecurityException.
 */
using System;
using Ralvatix.ObjectModel.ConditionManaging.Server;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Security;
using Ralvatix.ObjectModel.TagManaging;

namespace Ralvatix.ObjectModel.ConditionManaging
{
    internal static class AlarmConditionPremissionsHelper
    {
        #region Membes CheckPremission

        /// <summary>
        /// Проверяет присвоение переменной условия
        /// </summary>
        /// <param name="node">Узел иерархии</param>
        /// <param name="tag">Тэг</param>
        /// <param name="condition">Условие</param>
        public static void CheckPremission(this ITaggedObjectTreeNode node, string tag, string condition)
        {
            // The message target has the form object.tag.condition: stored object FullName
            // "Pump1", tag "Level" and condition "HiHi" give "Pump1.Level.HiHi".
            if (!CheckConditionPremission(node, tag, condition))
                throw new ProjectSecurityException(string.Format(Strings.ConditionAccessDenied, string.Format("{0}.{1}.{2}", node.StoredObject.FullName, tag, condition)));
        }

        /// <summary>
        /// Проверяет присвоение переменной условия
        /// </summary>
        /// <param name="node">Узел иерархии</param>
        /// <param name="tag">Тэг</param>
        /// <param name="condition">Условие</param>
        public static bool CheckConditionPremission(this ITaggedObjectTreeNode node, string tag, string condition)
        {
            // This lookup and the condition lookup below sit outside the try block, so an
            // exception they raise reaches the caller instead of becoming false.
            TagDescriptor tagDescriptor = node.StoredObject.TagDescriptors[tag];

            if (tagDescriptor == null)
            {
                ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 1, string.Format(Strings.TagDescriptorNotFoundInObject, tag, node.StoredObject.FullName));
                return false;
            }

            // The cast assumes the condition entry is an AlarmConditionSecurityObject, and its
            // SecurityObjects are what the permission is checked against.
            AlarmConditionSecurityObject conditionObject = (AlarmConditionSecurityObject)tagDescriptor.AlarmConditionSecurityObject[condition];

            if (conditionObject == null)
            {
                ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 1, string.Format(Strings.AlarmConditionTypeNotFound, condition, tagDescriptor.FullName));
                return false;
            }

            try
            {
                ISecurityPremissions secPremissions = (ISecurityPremissions)node.GetService(typeof(ISecurityPremissions));
                if (secPremissions == null)
                {
                    ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 1, Strings.SecurityServiceNotFound);
                    return false;
                }

                // The tag descriptor is passed as the object the permission is evaluated for.
                return secPremissions.CheckPremission(conditionObject.SecurityObjects, "VisualizeCondition", tagDescriptor);
            }
            catch (Exception exc)
            {
                ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, exc);
            }

            return false;
        }

        /// <summary>
        /// Проверяет присвоение переменной условия для клиентской части
        /// </summary>
        /// <param name="node">Узел иерархии</param>
        /// <param name="tag">Тэг</param>
        /// <param name="condition">Условие</param>
        public static bool ClientCheckConditionPremission(this ITaggedObjectTreeNode node, string tag, string condition)
        {
            try
            {
                ISecurityPremissions secPremissions = (ISecurityPremissions)node.GetService(typeof(ISecurityPremissions));
                if (secPremissions == null)
                {
                    ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 1, Strings.SecurityServiceNotFound);
                    return false;
                }

                // The cast to ObjectTreeNode throws for other node implementations, and the catch
                // below then yields false.
                AlarmProxy proxy = new AlarmProxy((ObjectTreeNode)node, tag, condition);
                return secPremissions.CheckPremission(node.SecurityObjects, "VisualizeCondition", proxy);
            }
            catch (Exception exc)
            {
                ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, exc);
            }

            return false;
        }

        /// <summary>
        /// Проверяет присвоение переменной условия
        /// </summary>
        /// <param name="node">Узел иерархии</param>
        /// <param name="objectName">Имя объекта</param>
        /// <param name="tag">Тэг</param>
        /// <param name="condition">Условие</param>
        public static void ClientCheckPremission(this ITaggedObjectTreeNode node, string objectName, string tag, string condition)
        {
            // objectName comes from the caller and is used only in the error message, whereas the
            // server wrapper takes the name from the node's stored object.
            if (!ClientCheckConditionPremission(node, tag, condition))
                throw new ProjectSecurityException(string.Format(Strings.ConditionAccessDenied, string.Format("{0}.{1}.{2}", objectName, tag, condition)));
        }

        #endregion
    }
}
