using System;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.Reports.VerificationService
{
    /// <summary>
    /// Trouble reporting about invalid emailing parameter of report presentation.
    /// </summary>
	public class ReportPresentationEmailParameterNotValidTrouble : ProjectItemBoundObjectTrouble
	{
        /// <summary>
        /// Create instance of class <see cref="ReportPresentationEmailParameterNotValidTrouble" />.
        /// </summary>
        /// <param name="name">Trouble name. Null reference is valid.</param>
        /// <param name="description">Trouble description (user friendly content for understanding trouble details). Null reference is valid.</param>
        /// <param name="details">Trouble details (formatted information for developers, for example information about unhandled exceptions, call stacks, inner exceptions). Null reference is valid.</param>
        /// <param name="object">Trouble owner</param>
        public ReportPresentationEmailParameterNotValidTrouble(String name, String description, string details, IProjectItemBoundObject @object) : 
            base(name, description, details, @object)
		{
		}

        /// <summary>
        ///     <para>Gets value indicating this trouble has fix action.</para>
        /// </summary>
        /// <returns>
        ///     <para><b>True</b> means that this trouble has fix action and it can called method <see cref="IFixTrouble.Fix" />.</para>
        /// </returns>
        public override bool IsHasFix
        {
            // A fix is offered only when there is an owner to open an editor for.
            get { return TroubleOwner != null; }
        }

        /// <summary>
        /// Calling user method for fix trouble.
        /// </summary>
        public override void Fix()
        {
            // The controller is disposed after the verb runs, whether or not a controller was
            // found for the owner.
            using (ViewController controller = ViewController.GetViewController(TroubleOwner))
            {
                if (controller != null)
                {
                    // Runs the owner's default verb, which opens its settings editor so the user
                    // can correct the e-mail options.
                    controller.DoVerb(controller.DefaultVerb);
                }
            }
        }
    }
}
