/*
 * A verification trouble bound to one SMTP server settings object. Both constructors pass the
 * texts and owner to the base and keep the settings, so the corrective action can open their
 * editor.
 */
using Ralvatix.ObjectModel.NotificationService.ViewControllers;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools.ViewControllers;


namespace Ralvatix.ObjectModel.NotificationService.VerificationServices
{
    sealed class SmtpServiceSettingsTrouble : ProjectItemBoundObjectTrouble
    {
        readonly ISMTPServerSettings _smtpServerSettings;

        public SmtpServiceSettingsTrouble(string name, string description, IProjectItemBoundObject troubleOwner, ISMTPServerSettings smtpServerSettings) : base(name, description, troubleOwner)
        {
            _smtpServerSettings = smtpServerSettings;
        }

        public SmtpServiceSettingsTrouble(string name, string description, string details, IProjectItemBoundObject troubleOwner, ISMTPServerSettings smtpServerSettings) : base(name, description, details, troubleOwner)
        {
            _smtpServerSettings = smtpServerSettings;
        }

        /// <summary>
        /// Returns true unconditionally, marking the trouble as correctable.
        /// </summary>
        public override bool IsHasFix
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Calls the base first, then obtains the view controller for the stored SMTP settings,
        /// runs its edit verb and disposes the controller after the verb returns.
        /// </summary>
        public override void Fix()
        {
            base.Fix();
            using (ViewController controller = ViewController.GetViewController(_smtpServerSettings))
                controller.DoVerb(SmtpServerSettingsViewController.EDIT_VERB_ID);
        }
    }
}
