/*
 * A verification trouble tied to one SMS notification settings object. It keeps that object so its
 * corrective action can open the object's editor through the view controller framework.
 */
using Ralvatix.ObjectModel.NotificationService.ViewControllers;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools.ViewControllers;


namespace Ralvatix.ObjectModel.NotificationService.VerificationServices
{
    sealed class SMSNotificationServiceTrouble : ProjectItemBoundObjectTrouble
    {
        readonly ISmsNotificationSettings _settings;

        public SMSNotificationServiceTrouble(string name, string description, IProjectItemBoundObject troubleOwner, ISmsNotificationSettings settings) : base(name, description, troubleOwner)
        {
            _settings = settings;
        }

        public SMSNotificationServiceTrouble(string name, string description, string details, IProjectItemBoundObject troubleOwner, ISmsNotificationSettings settings) : base(name, description, details, troubleOwner)
        {
            _settings = settings;
        }

        /// <summary>
        /// Returns true unconditionally, so the trouble is offered as correctable.
        /// </summary>
        public override bool IsHasFix
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Runs the base behavior, then gets the view controller for the stored settings, executes
        /// its edit verb and disposes the controller once the verb returns.
        /// </summary>
        public override void Fix()
        {
            base.Fix();
            using (ViewController controller = ViewController.GetViewController(_settings))
                controller.DoVerb(SMSNotificationSettingsViewController.EDIT_VERB_ID);
        }
    }
}
