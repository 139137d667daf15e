/*
 * Tree-node controller for the notification manager. It exposes two child groups, SMS and e-mail
 * notification settings, each backed by the matching service's Settings collection and tracked
 * through that collection's CollectionChanged event. Its verbs open a property-sheet dialog with
 * one page per service, add a uniquely named settings entry to either service, or open the GSM
 * device or SMTP server editors. Copy and delete are always off. Each action looks the service up
 * again from the manager through GetService.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.ObjectModel.NotificationService.ViewControllers
{
    internal sealed class NotificationManagerViewController : ViewController, IChildItemsProvider
    {
        #region Fields
        /// <summary>
        /// Verb identifiers are fixed Guids. DoVerbImpl dispatches on them, and GetNewCommandVerbId
        /// hands out the two create verbs, one per filter.
        /// </summary>
        public static readonly Guid CREATE_SMSNOTIFICATION_VERB_ID = new Guid("44C9908B-8B72-43a2-9B8D-54FAD50D2B28");

        public static readonly Guid CREATE_MAILNOTIFICATION_VERB_ID = new Guid("138CC2D6-B5D1-492f-ADBF-22A66D2EBE02");

        /// <summary>
        /// These two verbs and EditVerbId below are the ones InitializePrototype lists as tasks.
        /// </summary>
        public static readonly Guid GSM_DEVICES_EDIT_VERB_ID = new Guid("DEDF4343-1AC0-4561-878D-B0483A27ECD1");
        public static readonly Guid SMTP_SERVERS_EDIT_VERB_ID = new Guid("34E3E9F0-AA52-4c17-897E-78846A0D7E1A");

        public static readonly Guid EditVerbId = new Guid("{40CAF739-C3D0-40dd-911D-FE153BFFDA71}");
        public static readonly Guid OpenWindowVerbId = new Guid("{676EC4F1-133F-43e2-B6C4-F054050C04DE}");
        #endregion

        #region IChildItemsProvider Members

        /// <summary>
        /// Builds a new list on each call, with the SMS filter first and the e-mail filter second;
        /// GetChildItems, ChildItemsCollectionChanged and GetNewCommandVerbId recognise exactly
        /// these two filter types.
        /// </summary>
        public IList<Filter> GetSupportedChildItems()
        {
            var filters = new List<Filter>();
            filters.Add(new SMSNotificationSettingsFilter());
            filters.Add(new MailNotificationSettingsFilter());
            return filters;
        }

        /// <summary>
        /// Returns the service's live Settings collection rather than a copy, so the tree sees
        /// later additions; the collection must implement IList or the cast throws. Unlike
        /// ChildItemsCollectionChanged, this method does not check the service for null, so the
        /// service must exist. Any other filter gives null.
        /// </summary>
        public System.Collections.IList GetChildItems(Filter filter)
        {
            var notificationManager = (NotificationManager)ModelItem;
            if (filter is SMSNotificationSettingsFilter)
            {
                var smsNotificationService = (ISmsNotificationService)notificationManager.GetService(typeof(ISmsNotificationService));
                return (System.Collections.IList)smsNotificationService.Settings;
            }
            else if (filter is MailNotificationSettingsFilter)
            {
                var mailNotificationService = (IEmailNotificationService)notificationManager.GetService(typeof(IEmailNotificationService));
                return (System.Collections.IList)mailNotificationService.Settings;
            }
            return null;
        }
        /// <summary>
        /// Attaches the tree's handler to the selected service's Settings event on Add and detaches
        /// it on Remove. Other actions such as Refresh do nothing, and a missing service is
        /// ignored. Add and Remove calls should come in pairs so that no handler is left attached
        /// to the collection.
        /// </summary>
        public void ChildItemsCollectionChanged(Filter filter, System.ComponentModel.CollectionChangeAction action,
            System.ComponentModel.CollectionChangeEventHandler eventHandler)
        {
            var notificationManager = (NotificationManager)ModelItem;
            if (filter is SMSNotificationSettingsFilter)
            {
                var smsNotificationService = (ISmsNotificationService)notificationManager.GetService(typeof(ISmsNotificationService));
                if(smsNotificationService == null)
                    return;
                switch (action)
                {
                    case System.ComponentModel.CollectionChangeAction.Add:
                        smsNotificationService.Settings.CollectionChanged += eventHandler;
                        break;
                    case System.ComponentModel.CollectionChangeAction.Remove:
                        smsNotificationService.Settings.CollectionChanged -= eventHandler;
                        break;
                }
            }
            else if (filter is MailNotificationSettingsFilter)
            {
                var mailNotificationService = (IEmailNotificationService)notificationManager.GetService(typeof(IEmailNotificationService));
                if (mailNotificationService == null)
                    return;
                switch (action)
                {
                    case System.ComponentModel.CollectionChangeAction.Add:
                        mailNotificationService.Settings.CollectionChanged += eventHandler;
                        break;
                    case System.ComponentModel.CollectionChangeAction.Remove:
                        mailNotificationService.Settings.CollectionChanged -= eventHandler;
                        break;
                }
            }

        }
        /// <summary>
        /// Guid.Empty marks a filter that has no create command.
        /// </summary>
        public Guid GetNewCommandVerbId(Filter filter)
        {
            if (filter is SMSNotificationSettingsFilter)
                return CREATE_SMSNOTIFICATION_VERB_ID;
            else if (filter is MailNotificationSettingsFilter)
            {
                return CREATE_MAILNOTIFICATION_VERB_ID;
            }
            return Guid.Empty;
        }
        #endregion

        #region IComponentFolderItemProvider Members

        /// <summary>
        /// The owner reported for the tree is the manager's project item, not the manager itself.
        /// </summary>
        public override object ModelItemOwner
        {
            get
            {
                return ((NotificationManager)ModelItem).ProjectItem;
            }
        }

        #endregion

        #region INamed Members

        public override string Name
        {
            get
            {
                return Strings.NotificationManager;
            }
        }

        #endregion

        #region IControlWindowProvider

        public override System.Guid DefaultVerb
        {
            get
            {
                return EditVerbId;
            }
        }

        /// <summary>
        /// The name is a fixed resource string and cannot be edited in place.
        /// </summary>
        public override bool IsNameEditable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Copy to buffer and delete are never enabled for the manager, and verify is enabled only
        /// while the manager is in design mode; every other verb falls back to the base rules.
        /// </summary>
        protected override bool IsVerbEnabledImpl(Tools.Verb verb)
        {
            if (verb.Id == CopyToBufferVerbId)
            {
                return false;
            }
            if (verb.Id == DeleteVerbId)
            {
                return false;
            }
            if (verb.Id == VerifyVerbId)
            {
                var notificationManager = (NotificationManager)ModelItem;
                return notificationManager.IsDesignMode;
            }

            return base.IsVerbEnabledImpl(verb);
        }

        /// <summary>
        /// Ids not handled here, OpenWindowVerbId among them, go to the base implementation.
        /// </summary>
        protected override void DoVerbImpl(System.Guid verbId)
        {
            if (verbId == EditVerbId)
            {
                DoEditVerb();
            }
            else if (verbId == CREATE_SMSNOTIFICATION_VERB_ID)
            {
                DoCreateSMSNotificationVerb();
            }
            else if (verbId == GSM_DEVICES_EDIT_VERB_ID)
            {
                DoEditGSMDevices();
            }
            else if (verbId == CREATE_MAILNOTIFICATION_VERB_ID)
            {
                DoCreateEmailNotificationVerb();
            }
            else if (verbId == SMTP_SERVERS_EDIT_VERB_ID)
            {
                DoEditSMTPServers();
            }
            else
                base.DoVerbImpl(verbId);
        }


        /// <summary>
        /// Registers the bell icon as the default and adds the edit, GSM device and SMTP server
        /// verbs as tasks, the last two with their own 16x16 icons, before the base initialization
        /// runs.
        /// </summary>
        protected override void InitializePrototype()
        {
            DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon("bell.ico"));

            OriginalTasksCommandVerbs.Add(new Tools.Verb(EditVerbId, Strings.EditVerb, Strings.EditNotificationManagerVerbDescription, null));
            OriginalTasksCommandVerbs.Add(new Tools.Verb(GSM_DEVICES_EDIT_VERB_ID, Strings.GSMDeviceEditVerb, Strings.GSMDeviceEditVerbDescription, new System.Drawing.Icon(LR.GetIcon("sms.ico"), 16, 16)));
            OriginalTasksCommandVerbs.Add(new Tools.Verb(SMTP_SERVERS_EDIT_VERB_ID, Strings.SMTPServerEditVerb, Strings.SMTPServersEditVerbDescription, new System.Drawing.Icon(LR.GetIcon("Mail2.ico"), 16, 16)));
            base.InitializePrototype();
        }

        #endregion

        #region Verb Implementation

        private void DoEditVerb()
        {
            var notificationManager = (NotificationManager)ModelItem;
            // The dialog is read-only when the manager is, and it records changes under the
            // manager's undo policy with a single undo message from resources.
            using (var propSheetDlg = new PropertySheetsDialog(notificationManager.IsReadOnly))
            {
                // The tree gets an empty 32-bit image list, which is disposed once ShowDialog
                // returns, just before the dialog itself.
                using(ImageList smallImageList = new ImageList())
                {
                    smallImageList.ColorDepth = ColorDepth.Depth32Bit;

                    propSheetDlg.Text = Strings.NotificationManagerSettings;
                    propSheetDlg.UndoPolicy = notificationManager.UndoPolicy;
                    propSheetDlg.UndoMessage = Strings.NotificationManagerSettingsChanged;
                    propSheetDlg.PropertySheetContainerControl.PropertySheetTree.ImageList = smallImageList;
                    propSheetDlg.Width = 800;
                    propSheetDlg.ShowInTaskbar = false;
                    // The dialog gets one page per notification service, in the order
                    // NotificationServices yields them. Each service's editor must be a Control
                    // and each service must implement INamed, or the casts throw.
                    foreach (var notifSrv in notificationManager.NotificationServices)
                    {
                        propSheetDlg.PropertySheetContainerControl.PropertySheets.Add((Control)notifSrv.CreateServiceSettingsEditor(), ((INamed)notifSrv).Name, notifSrv.GetIcon());
                    }
                    propSheetDlg.ShowDialog();
                }
            }
        }

        private void DoCreateSMSNotificationVerb()
        {

            var smsNotificationService = (ISmsNotificationService)((NotificationManager)ModelItem).GetService(typeof(ISmsNotificationService));
            // CreateUniqueName derives a name not yet used in Settings from the base resource
            // string. The new entry is added to the same live collection that GetChildItems
            // returns.
            var newSetting = new NotificationService.Sms.SMSNotificationSettings(Tools.Utilities.ArrayUtilities.CreateUniqueName(smsNotificationService.Settings, Strings.SMSNotificationSettings));
            smsNotificationService.Settings.Add(newSetting);
        }

        /// <summary>
        /// The shell's open editors are saved before verifying, so pending editor changes are part
        /// of the model that the verification manager checks.
        /// </summary>
        protected override void DoVerifyVerb()
        {
            base.DoVerifyVerb();
            Ralvatix.InterfaceProvider.Shell.Instance.EditorManager.SaveEditors();
            VerificationManager.Instance.Verify(ModelItem);
        }

        private void DoEditGSMDevices()
        {
            var notificationManager = (NotificationManager)ModelItem;
            var smsNotificationService = (ISmsNotificationService)notificationManager.GetService(typeof(ISmsNotificationService));
            // The static GSM editor receives the controller's read-only flag, the manager's undo
            // policy and the SMS service.
            NotificationService.Design.GSMDevicesEditor.EditGsmDevices(IsModelItemReadOnly, notificationManager.UndoPolicy, smsNotificationService);
        }

        private void DoEditSMTPServers()
        {
            var notificationManager = (NotificationManager)ModelItem;
            var smtpNotificationService = (IEmailNotificationService)notificationManager.GetService(typeof(IEmailNotificationService));
            // Mirrors the GSM editor call for SMTP servers, handing over the e-mail service
            // instead.
            NotificationService.Design.SmtpServersEditor.EditSmtpServers(IsModelItemReadOnly, notificationManager.UndoPolicy, smtpNotificationService);
        }

        private void DoCreateEmailNotificationVerb()
        {
            var emailNotificationService = (IEmailNotificationService)((NotificationManager)ModelItem).GetService(typeof(IEmailNotificationService));
            // Same steps as the SMS create verb, using the e-mail service and its own base name.
            var newSetting = new NotificationService.Email.EmailNotificationSettings(Tools.Utilities.ArrayUtilities.CreateUniqueName(emailNotificationService.Settings, Strings.EmailNotificationSettings));
            emailNotificationService.Settings.Add(newSetting);
        }

        #endregion
    }
}
