/*
 * Makes notifications on a tagged object from the single library notification held by the wizard.
 * Single creation adds one copy under the given name and then runs the default verb of its view
 * controller. Batch creation hands GetOwnerItemsNames and AddItem to TemplateSupportWizardHelper,
 * which takes the names from the template. AddItem is the one place where a notification is made,
 * so both paths attach copies the same way.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.Wizards
{
  /// <summary>
  /// Creates notifications by cloning a library notification and attaching the copy to a tagged
  /// object, as <see cref="CreateFromLibraryPresentationWizard"/> does for views; the library
  /// notification itself is never modified.
  /// </summary>
  public class CreateFromLibraryNotificationWizard : NewNotificationWizard
  {
    /// <summary>
    /// Kept as given; AddItem clones it each time a notification is added.
    /// </summary>
    public CreateFromLibraryNotificationWizard(Notification libraryNode)
    {
      m_libraryNode = libraryNode;
    }

    #region Overrides of WizardBase

    public override void Activate(string name, ITaggedObject parent)
    {
      Constraints.CheckNotNullOrEmpty(name, "name");
      Constraints.CheckNotNull(parent, "parent");

      // The as-cast gives null when AddItem returns no Notification, and then no view controller
      // is asked for.
      Notification newNotification = AddItem(name, parent) as Notification;
      if (newNotification != null)
      {
        using (var viewController = ViewController.GetViewController(newNotification))
        {
          if (viewController != null)
          {
            // The default verb runs on the new notification; the controller is disposed when the
            // block ends.
            viewController.DoVerb(viewController.DefaultVerb);
          }
        }
      }
    }

    public override void Activate(string name, object parentObject, int quantity, Template template)
    {
      Constraints.CheckNotNullOrEmpty(name, "name");
      Constraints.CheckNotNull(parentObject, "parentObject");

      // A parent that is not a tagged object, a quantity of 0 or a null template makes the method
      // return without creating or reporting anything.
      ITaggedObject taggedObject = parentObject as ITaggedObject;
      if (taggedObject != null && quantity != 0 && template != null)
      {
        var helper = new TemplateSupportWizardHelper();
        // The helper receives GetOwnerItemsNames to learn the existing names and AddItem to create
        // each item; the last argument is passed as null.
        helper.CreateItems(GetOwnerItemsNames, AddItem, taggedObject, quantity, template,
          Strings.CreatingLibNotifications, Strings.CreatingLibNotification, Strings.CreatingLibNotificationsErrorBadTemplate, null);
      }
    }

    public override object AddItem(string name, object parentObject, params object[] optionalParams)
    {
      // A parent that is not an ITaggedObject adds nothing and yields null.
      ITaggedObject taggedObject = parentObject as ITaggedObject;
      if (taggedObject != null)
      {
        // Each item gets its own clone, so notifications made from one template share no state.
        Notification notification = (Notification)m_libraryNode.Clone();
        // The name is set before the notification is added, so the collection only ever holds it
        // already named.
        notification.Name = name;
        taggedObject.Notifications.Add(notification);
        return notification;
      }
      return null;
    }

    public override List<string> GetOwnerItemsNames(object parentObject)
    {
      ITaggedObject owner = parentObject as ITaggedObject;
      if (owner != null)
      {
        var result = new List<string>();
        // Every notification on the owner contributes its name, whatever its kind, unlike the SMS
        // wizard, which counts only SMS names.
        foreach (INotification notification in owner.Notifications)
        {
          result.Add(notification.Name);
        }
        return result;
      }
      // Null for a parent that is not tagged; an owner with no notifications gives an empty list.
      return null;
    }

    /// <summary>
    /// Category and description are empty and IsDefault is false, since each instance is built for
    /// one library notification.
    /// </summary>
    public override string Category => "";

    public override string Description => "";

    public override bool IsDefault => false;

    public override string HelpTopic => m_helpTopic;

    #endregion

    private readonly Notification m_libraryNode;
    /// <summary>
    /// The help topic is the same for every instance.
    /// </summary>
    private readonly string m_helpTopic = "notifications";
  }
}
