/*
 * A compile error trouble on a report presentation whose fix opens the owner's default view when a
 * view controller exists, and then focuses the script error using Details.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.Reports.VerificationService
{
    internal class ReportPresentationScriptNoCompileTrouble : ProjectItemBoundObjectTrouble
    {
        public ReportPresentationScriptNoCompileTrouble(string name, string description, IProjectItemBoundObject tag) : base(name, description, tag)
        {
        }

        public ReportPresentationScriptNoCompileTrouble(string name, string description, string details, IProjectItemBoundObject tag) : base(name, description, details, tag)
        {
        }

        public override bool IsHasFix => true;

        public override void Fix()
        {
            using (ViewController viewController = ViewController.GetViewController(TroubleOwner))
            {
                viewController?.DoVerb(viewController.DefaultVerb);
            }
            // Runs even when no view controller is found, after the controller has been disposed.
            ShowTroubleScript.SetActiveFocusTroubleScript(TroubleOwner, Details);
        }
    }
}
