/*
 * Trouble tied to a GSM device; its fix runs the edit verb of the device's view controller.
 */
using Ralvatix.ObjectModel.NotificationService.ViewControllers;
using Ralvatix.ObjectModel.NotificationService.Sms;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.NotificationService.VerificationServices
{
    internal sealed class GSMDeviceInfoTrouble : ProjectItemBoundObjectTrouble
    {
        private readonly IGsmDevice _gsmDevice;

        internal GSMDeviceInfoTrouble(string name, string description, ProjectManaging.IProjectItemBoundObject troubleOwner, IGsmDevice gsmDevice)
            : base(name, description, troubleOwner)
        {
            _gsmDevice = gsmDevice;
        }

        /// <summary>
        /// This overload takes a GSMDeviceInfo and stores it in the IGsmDevice field, which
        /// compiles only because GSMDeviceInfo implements IGsmDevice.
        /// </summary>
        internal GSMDeviceInfoTrouble(string name, string description, string details, ProjectManaging.IProjectItemBoundObject troubleOwner, GSMDeviceInfo gsmDevice)
            : base(name, description, details, troubleOwner)
        {
            _gsmDevice = gsmDevice;
        }

        public override bool IsHasFix
        {
            get { return true; }
        }

        
        public override void Fix()
        {
            base.Fix();
            // The base fix runs first, then the device's edit verb, and the controller is disposed
            // after the verb returns.
            using (var viewController = ViewController.GetViewController(_gsmDevice))
            {
                viewController.DoVerb(GSMDeviceViewController.EDIT_VERB_ID);
            }
        }
    }
}
