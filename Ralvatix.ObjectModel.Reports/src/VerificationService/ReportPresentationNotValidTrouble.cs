/*
 * A verification trouble for a report presentation whose RDL failed to load, with a fix that opens
 * the owner's default view. Fix looks up the view controller for TroubleOwner and runs its default
 * verb. If that throws, the exception is swallowed and the shell window whose id is the edit verb
 * id followed by the presentation's hash code is closed, if one exists.
 */
using System;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.Reports.VerificationService
{
    internal class ReportPresentationNotValidTrouble : ProjectItemBoundObjectTrouble
    {
        /// <summary>
        /// Without details, an empty string is passed on as the details.
        /// </summary>
        public ReportPresentationNotValidTrouble(string name, string description, IProjectItemBoundObject @object) :
            this(name, description, string.Empty, @object)
        {
        }

        public ReportPresentationNotValidTrouble(string name, string description, string details, IProjectItemBoundObject @object) 
            : base(name, description, details, @object)
        {
        }

        public override bool IsHasFix
        {
            get { return true; }
        }

        public override void Fix()
        {
            // The controller is disposed when the using block ends, including after the catch has
            // run.
            using (ViewController viewController = ViewController.GetViewController(TroubleOwner))
            {
                if (viewController != null)
                {
                    try
                    {
                        viewController.DoVerb(viewController.DefaultVerb);
                    }
                    catch (System.Exception)
                    {
                        var reportPresentation = viewController.ModelItem as ReportPresentation;

                        // Window id example: the edit verb id text followed directly by the hash
                        // digits; when the model item is not a ReportPresentation, the verb id
                        // text alone is used.
                        var wndUid = PresentationViewController.EditVerbId.ToString();
                        if (reportPresentation != null)
                        {
                            wndUid += reportPresentation.GetHashCode();
                        }

                        IWnd wnd = Shell.Instance.GetWnd(wndUid);
                        if (wnd != null)
                        {
                            wnd.Close();
                        }
                    }
                }
            }
        }
    }
}
