/*
 * Trouble reported against an e-mail notification settings entry; its fix opens that entry's
 * editor through the entry's view controller.
 */
using Ralvatix.ObjectModel.NotificationService.ViewControllers;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.NotificationService.VerificationServices
{
    internal sealed class EmailNotificationServiceTrouble : Ralvatix.ObjectModel.VerificationServices.ProjectItemBoundObjectTrouble
    {
        /// <summary>
        /// Kept apart from the trouble owner held by the base, because the fix edits this settings
        /// object and not the owner.
        /// </summary>
        readonly IEmailNotificationSettings _settings;

        #region ctor
        public EmailNotificationServiceTrouble(string name, string description, ProjectManaging.IProjectItemBoundObject troubleOwner, IEmailNotificationSettings settings)
            : base(name, description, troubleOwner)
        {
            _settings = settings;
        }

        public EmailNotificationServiceTrouble(string name, string description, string details, ProjectManaging.IProjectItemBoundObject troubleOwner, IEmailNotificationSettings settings)
            : base(name, description, details, troubleOwner)
        {
            _settings = settings;
        }
        #endregion

        public override bool IsHasFix
        {
            get { return true; }
        }

        public override void Fix()
        {
            base.Fix();
            // The base fix runs first; then the controller found for the settings performs its
            // edit verb and is disposed once the verb returns.
            using (var viewController = ViewController.GetViewController(_settings))
            {
                viewController.DoVerb(EmailNotificationSettingsViewController.EDIT_VERB_ID);
            }  
        }
    }
}
