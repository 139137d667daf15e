/*
 * A trouble for a report script argument that failed verification. Its fix opens the
 * presentation's default view, focuses the offending script using Details, shows the arguments
 * view and, when an argument was recorded, asks that view to rebind it. IsFixed is set only from
 * FixBindTrouble's result, so it stays unchanged when no argument is held or no view controller is
 * found.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.Views;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.Reports.VerificationService
{
    internal class ReportPresentationScriptArgumentNotValidTrouble : ProjectItemBoundObjectTrouble
    {
        /// <summary>
        /// The argument to rebind; it may be null, in which case Fix only navigates to the script
        /// and shows the arguments view.
        /// </summary>
        private readonly Argument m_argument;

        public ReportPresentationScriptArgumentNotValidTrouble(string name, string description, IProjectItemBoundObject @object, Argument argument) : 
            this(name, description, string.Empty, @object, argument)
        {            
        }

        public ReportPresentationScriptArgumentNotValidTrouble(string name, string description, string details, IProjectItemBoundObject @object, Argument argument) : 
            base(name, description, details, @object)
        {
            m_argument = argument;
        }

        public override bool IsHasFix
        {
            get { return true; }
        }

        public override void Fix()
        {
            using (ViewController viewController = ViewController.GetViewController(TroubleOwner))
            {
                if (viewController != null)
                {
                    // Order is default verb, then script focus, then arguments view, then rebind,
                    // all inside the null check; unlike ReportPresentationNotValidTrouble, an
                    // exception from DoVerb is not caught here.
                    viewController.DoVerb(viewController.DefaultVerb);
                    ShowTroubleScript.SetActiveFocusTroubleScript(TroubleOwner, Details);
                    ArgumentsView.Instance.Show();
                    if (m_argument != null)
                    {
                        IsFixed = ArgumentsView.Instance.FixBindTrouble(m_argument);
                    }
                }
            }
        }
    }
}
