/*
 * Controls the fixed tag holding an exporter's email publication setup. Its name cannot be edited,
 * delete is never enabled, and it shows the shared system-tag icon. The Name setter never stores a
 * value.
 */
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.Exporters.ViewControllers
{
    internal sealed class ExporterEmailPublicationSetupTagViewController : TagDescriptorViewController
    {
        public override bool IsNameEditable => false;

        public override string Name
        {
            get => TagDescriptor.Name;

            set
            {
                // Setting the fixed name does nothing. Any other value, even the current name if
                // it differs, goes to CheckNotIsReadOnly with the property marked read-only.
                if (value != @"EmailPublicationSetup")
                {
                    Tools.Utilities.Constraints.CheckNotIsReadOnly(true, "Name");
                }
            }
        }

        public override int SmallIconIndex => DefaultSmallIconIndex;

        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            if (verb.Id == ViewController.DeleteVerbId)
            {
                return false;
            }

            return base.IsVerbEnabledImpl(verb);
        }

        protected override void InitializePrototype()
        {
            base.InitializePrototype();

            // LR caches the icon, so each prototype reuses the same loaded image while it lives.
            DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon(@"SystemTag.ico"));
        }
    }
}
