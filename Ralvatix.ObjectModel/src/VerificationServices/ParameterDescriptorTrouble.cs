/*
 * Trouble on a project-item-bound object whose fix opens the data-sources-and-parameters editing
 * of that object's presentation. The shorter constructor leaves details empty.
 */
namespace Ralvatix.ObjectModel.VerificationServices
{
    using Ralvatix.Tools.VerificationServices;
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.ObjectModel.ViewControllers;
    using Ralvatix.Tools.ViewControllers;

    public class ParameterDescriptorTrouble : ProjectItemBoundObjectTrouble
    {
        public ParameterDescriptorTrouble(string name, string description, IProjectItemBoundObject troubleOwner)
            : this(name, description, string.Empty, troubleOwner)
        { }
        public ParameterDescriptorTrouble(string name, string description, string details, IProjectItemBoundObject troubleOwner)
            : base(name, description, details, troubleOwner)
        { }

        public override bool IsHasFix
        {
            get
            {
                return true;
            }
        }
        public override void Fix()
        {
            // The view controller is disposed when the fix ends. For a controller that isn't a
            // PresentationViewController, nothing is done.
            using (var viewController = ViewController.GetViewController(TroubleOwner))
            {
                var pc = viewController as PresentationViewController;
                if (pc != null)
                    pc.DoVerb(PresentationViewController.EditDataSourcesAndParametersVerbId);
            }
        }
    }
}
