/*
 * View controller that keeps the System tag descriptor fixed: its name cannot be edited, the
 * delete verb is disabled, and it shows its own icon, registered when the prototype is
 * initialized.
 */
using System;
using ConnectorResources = Ralvatix.ObjectModel.ConnectorBase.Resources;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.ConnectorBase.ViewControllers
{
    #region private
    sealed internal class SystemTagDescriptorViewController : TagDescriptorViewController
    {
        public override bool IsNameEditable
        {
            get
            {
                return false;
            }
        }
        public override Int32 SmallIconIndex
        {
            get
            {
                return DefaultSmallIconIndex;
            }
        }
        public override String Name
        {
            get
            {
                return TagDescriptor.Name;
            }
            // Setting the current name does nothing. Any other value except System goes through
            // CheckNotIsReadOnly with read-only set, and the stored name is never changed here.
            set
            {
                if (TagDescriptor.Name.Equals(value) == true)
                {
                    return;
                }
                if (value != "System")
                {
                    Constraints.CheckNotIsReadOnly(true, "Name");
                }
            }
        }

        protected override Boolean IsVerbEnabledImpl(Verb verb)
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
            // Registered after the base prototype setup and returned by SmallIconIndex.
            DefaultSmallIconIndex = RegisterSmallIcon(
                ConnectorResources.LR.GetIcon("SystemTag.ico"));
        }
    }
    #endregion
}
