/*
 * Supplies the UI behaviour for one email notification settings object: its icon, displayed name,
 * and the edit and delete verbs. Verb checks gate edit and delete on the model item being writable
 * and always disable copy-to-buffer. DoVerbImpl sends edit to the settings editor along with the
 * owning notification manager. It sends delete to removal from the owning service's Settings
 * collection. In both cases the base implementation still runs afterwards.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationService.Design;
using Ralvatix.ObjectModel.NotificationService.Email;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.NotificationService.ViewControllers
{    
    /// <summary>
    /// <para>Represents a class that provides Email Notification Settings operations.</para>
    /// </summary>
    internal sealed class EmailNotificationSettingsViewController : ViewController
    {
        /// <summary>
        /// <para>Represents the edit verb identifier.</para>
        /// </summary>
        internal static readonly Guid EDIT_VERB_ID = new Guid("A7F2829D-E9E2-4a2b-87FC-C0DB82EA8583");

        /// <summary>
        /// The 16x16 icon is registered and stored as the default small icon before the base
        /// prototype setup runs.
        /// </summary>
        protected override void InitializePrototype()
        {
            DefaultSmallIconIndex = RegisterSmallIcon(new System.Drawing.Icon(LR.GetIcon("Mail2.ico"), 16, 16));
            
            base.InitializePrototype();
        }

        /// <summary>
        /// The settings' own name, shown in the Name column of the manager's list.
        /// </summary>
        public override string Name
        {
            get
            {
                // ModelItem must be the concrete EmailNotificationSettings class; the interface
                // this controller is registered for is not enough.
                return ((EmailNotificationSettings)ModelItem).Name;
            }
        }

        /// <summary>
        /// Edit is the default verb, and it is the same verb IsVerbEnabledImpl gates on read-only
        /// state.
        /// </summary>
        public override Guid DefaultVerb
        {
            get
            {
                return EDIT_VERB_ID;
            }
        }
        
        /// <summary>
        /// Determines whether the given verb is enabled for the settings.
        /// </summary>
        /// <param name="verb">Verb to check.</param>
        /// <returns>True if the verb is enabled, false otherwise.</returns>
        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            // Copying to the buffer is disabled unconditionally, whatever the read-only state.
            if (CopyToBufferVerbId == verb.Id)
            {
                return false;
            }
            // Edit and delete share one rule: both are enabled only when the model item is
            // writable.
            if (EDIT_VERB_ID == verb.Id) 
            {
                return !IsModelItemReadOnly;
            }
            if (DeleteVerbId == verb.Id)
            {
                return !IsModelItemReadOnly;
            }
            
            return base.IsVerbEnabledImpl(verb);
        }

        protected override void DoVerbImpl(Guid verbId)
        {
            // There is no early return, so base.DoVerbImpl also receives edit and delete after
            // they are handled here.
            if (EDIT_VERB_ID == verbId)
            {
                DoEditVerb();
            }
            else if (DeleteVerbId == verbId)
            {
                DoDeleteVerb();
            }

            base.DoVerbImpl(verbId);
        }

        private void DoEditVerb()
        {
            var emailNotificationSettings = (EmailNotificationSettings)ModelItem;
            // The editor gets the current undo policy and the manager reached through the
            // settings' NotificationService, so edits join the current undo context.
            EmailNotificationSettingsEditor.EditEmailNotificationSettings(IsModelItemReadOnly, UndoPolicy.Current, emailNotificationSettings.NotificationService.NotificationManager, emailNotificationSettings);            
        }

        protected override void DoDeleteVerb()
        {
            EmailNotificationSettings notificationSettings = (EmailNotificationSettings)ModelItem;
            
            // Deletion removes the settings from the Settings collection of their own email
            // service.
            notificationSettings.EmailNotificationService.Settings.Remove(notificationSettings);
        }
    }
}
