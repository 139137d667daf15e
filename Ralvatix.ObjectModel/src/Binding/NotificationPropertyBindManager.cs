/*
 * Registers binders that target one named property of a notification. The binder's locator is
 * resolved against the context to an object tree node, and the manager starts listening to that
 * node's tree. A bound value for the property is then stored in the base manager's list, where
 * unregistering, design-mode changes and object reloads find it.
 */
namespace Ralvatix.ObjectModel.Binding
{
    using System.Diagnostics;
    using Ralvatix.ObjectModel.Resources;
    using Ralvatix.ObjectModel.Trees;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Binding;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// Менеджер привязок к свойствам оповещений.
    /// </summary>
    internal sealed class NotificationPropertyBindManager : NotificationBindManager, INotificationPropertyBindService
    {
        #region INotificationPropertyBindService Members

        public BoundValue RegisterBinder(ObjectBinder binder, object context, string property)
        {
            Constraints.CheckNotNull(binder, "binder");
            Constraints.CheckNotNull(context, "context");
            Constraints.CheckNotNullOrEmpty(property, "property");

            // Binders whose locator is of another type are refused with null, not with an
            // exception.
            NotificationPropertyLocator locator = binder.Locator as NotificationPropertyLocator;
            if (locator == null)
            {
                return null;
            }

            ObjectTreeNode objectTreeNode = locator.ObjectLocator.Find(context) as ObjectTreeNode;
            if (objectTreeNode == null)
            {
                if (Log.Warnings.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    Log.Warnings.TraceData(
                        TraceEventType.Warning, 0,
                        StringUtilities.Format(
                            Strings.AttributeNotFound, locator.SavedHintPath,
                            locator.NotificationName, locator.NotificationName));
                }

                return null;
            }

            // A node that is found but no longer attached to a tree is treated as a reference to a
            // deleted object.
            if (objectTreeNode.Tree == null)
            {
                if (Log.Warnings.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    Log.Warnings.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format(Strings.ReferenceToDeletedObject,
                            locator.SavedHintPath, locator.NotificationName, locator.NotificationName));
                }

                return null;
            }

            // The base method adds each tree only once, so many binders on one tree share one pair
            // of event subscriptions.
            this.AddTaggedObjectTreeToListen((TaggedObjectTree)objectTreeNode.Tree);

            NotificationPropertyBoundValue boundValue = new NotificationPropertyBoundValue(binder, locator.NotificationName, property, objectTreeNode as ITaggedObjectTreeNode);

            var projectItem = ProjectItem;
            // Outside design mode the value is activated at once. Otherwise it stays inactive
            // until the base manager activates every stored value when the project item enters the
            // binding state.
            if ((projectItem != null) && (!projectItem.IsDesignMode))
            {
                boundValue.Activate();
            }

            this.AddNotificationBoundValue(boundValue);

            return boundValue;
        }

        #endregion
    }
}
