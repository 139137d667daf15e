/*
 * A verification trouble bound to a project item that reports it can be fixed. Fixing opens the
 * trouble owner's view controller and runs its default verb, and does nothing when the owner has
 * no controller.
 */
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.AlarmService.Verification
{
	internal class EventsDictionaryGroupsNotValidTrouble : ProjectItemBoundObjectTrouble
    {
        public EventsDictionaryGroupsNotValidTrouble(string name, string description, string details, Ralvatix.ObjectModel.ProjectManaging.IProjectItemBoundObject notification)
			: base( name, description, details, notification )
        {
        }

        public override bool IsHasFix
        {
            get { return true; }
        }

        public override void Fix()
        {
			// The using block disposes the controller after the verb has run.
			using ( ViewController controller = ViewController.GetViewController ( TroubleOwner ) )
			{
				if ( controller == null )
					return;
                controller.DoVerb(controller.DefaultVerb);
            }
        }
    }
}
