/*
 * Creates e-mail notifications on a tagged owner, either one by name or a batch named from a
 * template. AddItem builds each notification and adds it to the owner's Notifications collection.
 * GetOwnerItemsNames supplies the existing e-mail names to TemplateSupportWizardHelper, which uses
 * them alongside AddItem for batch creation. Single creation then runs the new item's default view
 * verb.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.NotificationManaging.NotificationEmail;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Wizards
{
    public class NewNotificationEmailWizard : NewNotificationWizard
    {
        private readonly string m_helpTopic = "notificationemail";

        public NewNotificationEmailWizard()
        {
            LoadIcon(LR.GetIcon("Mail2.ico"));
        }

        public override string Category
        {
            get
            {
                return Strings.NewNotificationEmailWizard_category;
            }
        }

        public override string Description
        {
            get
            {
                return Strings.NewNotificationEmailWizard_description;
            }
        }

        /// <summary>
        /// Marked as the preselected choice within its category.
        /// </summary>
        public override bool IsDefault
        {
            get
            {
                return true;
            }
        }

        public override string HelpTopic
        {
            get
            {
                return m_helpTopic;
            }
        }

        /// <summary>
        /// After validating, the item is added through AddItem and its view controller's default
        /// verb is run; the using block disposes the controller afterwards. If the owner gives no
        /// NotificationEmail back, nothing is opened.
        /// </summary>
        public override void Activate(string name, ITaggedObject owner)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(owner, "owner");

            NotificationEmail notification = AddItem(name, owner) as NotificationEmail;

            if (notification != null)
            {
                using (ViewController viewController = ViewController.GetViewController(notification))
                {
                    if (viewController != null)
                    {
                        viewController.DoVerb(viewController.DefaultVerb);
                    }
                }
            }
        }

        /// <summary>
        /// Constraints reject an empty name, a null parent or a null template; name is only
        /// checked, not used further. A quantity of 0 returns with nothing created. Otherwise the
        /// helper receives GetOwnerItemsNames and AddItem as delegates, the progress texts and a
        /// null final argument.
        /// </summary>
        public override void Activate(string name, object parentObject, int quantity, Template template)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(parentObject, "parentObject");
            Constraints.CheckNotNull(template, "template");

            TemplateSupportWizardHelper helper = new TemplateSupportWizardHelper();

            if (quantity == 0 || template == null)
            {
                return;
            }

            string tooltip = Strings.CreatingNotificationEmails;
            string tooltip2 = Strings.CreatingNotificationEmail;
            string errorTooltip = Strings.CreatingNotificationEmailsErrorBadTemplate;

            helper.CreateItems(GetOwnerItemsNames, AddItem, parentObject, quantity, template, tooltip, tooltip2, errorTooltip,
                               null);
        }

        /// <summary>
        /// Adds nothing and returns null when the parent is not an ITaggedObject; optionalParams is
        /// ignored.
        /// </summary>
        public override object AddItem(string name, object parentObject, params object[] optionalParams)
        {
            ITaggedObject owner = parentObject as ITaggedObject;

            if (owner != null)
            {
                INotification notification = new NotificationEmail(name, owner);
                owner.Notifications.Add(notification);

                return notification;
            }

            return null;
        }

        /// <summary>
        /// Returns null for a parent that is not an ITaggedObject, and an empty list when it has no
        /// notifications.
        /// </summary>
        public override List<string> GetOwnerItemsNames(object parentObject)
        {
            ITaggedObject owner = parentObject as ITaggedObject;

            if (owner != null)
            {
                List<string> names = new List<string>();
                NotificationCollection notifications = owner.Notifications;

                if (notifications != null && notifications.Count > 0)
                {
                    foreach (INotification notification in notifications)
                    {
                        Type t1 = notification.GetType();
                        Type t2 = typeof(NotificationEmail);

                        // The exact type test excludes other notification kinds and any subclass
                        // of NotificationEmail: an owner with two e-mail and one sound
                        // notification yields two names.
                        if (t1 == t2)
                        {
                            names.Add(notification.Name);
                        }
                    }
                }

                return names;
            }

            return null;
        }
    }
}
