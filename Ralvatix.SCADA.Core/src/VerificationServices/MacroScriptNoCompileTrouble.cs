/*
 * Marks a macro script that fails to compile, tied to a project-item-bound object, and always
 * offers a fix. The fix runs the owner's view controller default verb and then focuses the failing
 * script, passing Details.
 */
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;

namespace Ralvatix.SCADA.Core.VerificationServices
{
    internal class MacroScriptNoCompileTrouble : ProjectItemBoundObjectTrouble
    {
        public MacroScriptNoCompileTrouble(string name, string description, IProjectItemBoundObject tag)
            : base(name, description, tag)
        {
        }

        public MacroScriptNoCompileTrouble(string name
            , string description
            , string details
            , IProjectItemBoundObject tag)
            : base(name, description, details, tag)
        {
        }

        public override bool IsHasFix
        {
            get { return true; }
        }

        /// <summary>
        /// Runs the default verb before focusing the script. If there is no view controller, the
        /// verb is skipped but the script is still focused. The controller is disposed before the
        /// focus call.
        /// </summary>
        public override void Fix()
        {
            using (ViewController vc = ViewController.GetViewController(TroubleOwner))
            {
                if (vc != null)
                {
                    vc.DoVerb(vc.DefaultVerb);
                }
            }

            ShowTroubleScript.SetActiveFocusTroubleScript(TroubleOwner, Details);
        }
    }
}
