/*
 * Verification rule for notifications whose script module has an argument engine. It adds one
 * trouble when no argument is bound to an alarm-condition, combined-condition-property or
 * combined-condition locator. It then adds one trouble for each argument whose binder is missing
 * or whose locator fails CheckValid against the notification. For library notifications, those
 * per-argument troubles are owned by the matching notification in the library's original stored
 * object.
 */
using System;
using System.Linq;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Scripting.VerificationServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.VerificationServices
{
	public class NotificationArgumentsValidRule : ScriptModuleArgumentsValidRule
	{
        #region Methods

        protected override void Check(object target, TroubleGroup group)
        {
            Constraints.CheckNotNull(target, "target");
            Constraints.CheckNotNull(group, "group");

            // Targets that are not notifications are skipped without a trouble.
            Notification notification = target as Notification;
            if (notification == null)
                return;

            if (notification.ScriptModule != null && notification.ScriptModule.ArgumentEngine != null)
            {
                var scriptModule = notification.ScriptModule;
                // Deferred query, enumerated only by Any below.
                var validationArguments = from arg in scriptModule.ArgumentEngine.Arguments
                                          where arg.ObjectBinder != null && (arg.ObjectBinder.Locator is AlarmConditionLocator || arg.ObjectBinder.Locator is CombinedConditionPropertyLocator || arg.ObjectBinder.Locator is CombinedConditionLocator)
                                          select arg;

                // This check is independent of the per-argument check, so one notification can
                // receive both kinds of trouble.
                if (!validationArguments.Any())
                {
                    group.Troubles.Add(new NotificationPropertyNotValidTrouble(Strings.TroubleArgumentsNotFound,
                                                                               Strings.TroubleArgumentsNotFoundDescr,
                                                                               notification, Strings.PropertyArguments));
                }

                // An argument with no binder fails here; the per-argument trouble below then gives
                // it an empty hint path.
                Argument[] failedArguments = scriptModule.ArgumentEngine.Arguments.Where(arg => arg.ObjectBinder == null || !arg.ObjectBinder.Locator.CheckValid(notification)).ToArray();
                if (failedArguments.Length == 0)
                    return;

                // The trouble owner defaults to the notification itself and is replaced only when
                // the library original is found.
                IProjectItemBoundObject notificationDesc = notification;

                if (notification.IsLibrary)
                {
                    var refStoredObject = notification.Owner as TaggedObject;
                    if (refStoredObject != null)
                    {
                        // Resolves the library part from the notification's Context. If it does
                        // not resolve to a TaggedObjectLibraryTreeNode, the instance stays the
                        // owner.
                        var originalNCGroup = refStoredObject.LibraryPartLocator.Find(notification.Context) as TaggedObjectLibraryTreeNode;

                        if (originalNCGroup != null)
                            notificationDesc = originalNCGroup.StoredObject.Notifications[notification.Name];
                    }
                }

                // The second format argument is FullName, a dot, NameAlias and ': '. For example,
                // notification 'Alarm1' with alias 'Level' gives 'Alarm1.Level: '.
                Array.ForEach(failedArguments, failedArgument => group.Troubles.Add(new ScriptDescriptorArgumentNotValidTrouble(
                                                                                         TroubleArgumentReference,
                                                                                         TroubleArgumentReferenceDesc,
                                                                                         StringUtilities.Format(
                                                                                                 Strings.Trouble_ArgumentReference_details2,
                                                                                                 notification.FullName + "." + failedArgument.NameAlias + ": ",
                                                                                                 failedArgument.ObjectBinder != null ? failedArgument.ObjectBinder.Locator.GetHintPath(notification) : string.Empty),
                                                                                         notificationDesc,
                                                                                         failedArgument)));

            }
        }

        #endregion
        }


}
