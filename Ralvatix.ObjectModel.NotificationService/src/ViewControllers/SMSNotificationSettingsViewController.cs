/*
 * View controller for one SMS notification settings entry. It shows the entry's name and icon,
 * makes edit the default verb, and handles edit and delete itself; both are disabled while the
 * item is read-only. Edit opens the SMS settings editor, and delete removes the entry from its
 * service's collection.
 */
using System;
using System.Drawing;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.NotificationService.ViewControllers
{
    internal sealed class SMSNotificationSettingsViewController : ViewController
    {
        #region Constants
        internal static readonly Guid EDIT_VERB_ID = new Guid("CEDCF2AB-3F3A-4fcf-9EA1-2DF113250931");
        #endregion

        #region Register icons
        protected override void InitializePrototype()
        {
            DefaultSmallIconIndex = RegisterSmallIcon(new Icon(LR.GetIcon("sms.ico"), 16, 16));
            base.InitializePrototype();
        }
        #endregion

        /// <summary>
        /// The settings' own name, shown in the Name column of the manager's list.
        /// </summary>
        public override string Name
        {
            get
            {
                return ((NotificationService.Sms.SMSNotificationSettings)ModelItem).Name;
            }
        }

        #region IControlWindowProvider
        public override Guid DefaultVerb
        {
            get
            {
                return EDIT_VERB_ID;
            }
        }

        /// <summary>
        /// Copy to buffer is never enabled, edit and delete follow the read-only state, and all
        /// other verbs defer to the base.
        /// </summary>
        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            if(CopyToBufferVerbId == verb.Id)
            {
                return false;
            }
            if(EDIT_VERB_ID == verb.Id)
            {
                return !IsModelItemReadOnly;
            }
            if( DeleteVerbId == verb.Id)
            {
                return !IsModelItemReadOnly;
            }
            return base.IsVerbEnabledImpl(verb);
        }

        protected override void DoVerbImpl(Guid verbId)
        {
            if(EDIT_VERB_ID == verbId)
            {
                DoEditVerb();
            }
            else 
            if(DeleteVerbId == verbId)
            {
                DoDeleteVerb();
            }
            else
                base.DoVerbImpl(verbId);
        }
        #endregion

        #region Verb Impl
        private void DoEditVerb()
		{
            var smsSettings = ((NotificationService.Sms.SMSNotificationSettings)this.ModelItem);
            // Edits under UndoPolicy.Current rather than a policy taken from the manager, and
            // hands the editor the manager reached through the entry's own service.
            NotificationService.Design.SMSNotificationSettingsEditor.EditSmsSettings(IsModelItemReadOnly, UndoPolicy.Current, smsSettings.NotificationService.NotificationManager, smsSettings);
        }

        protected override void DoDeleteVerb()
        {
            var smsSettings = ((NotificationService.Sms.SMSNotificationSettings)ModelItem);
            // The entry is removed from the service's Settings, the same collection whose
            // CollectionChanged event the manager's controller hooks for the tree.
            smsSettings.SmsNotificationService.Settings.Remove(smsSettings);
        }
        #endregion        
    }
}
