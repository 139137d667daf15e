/*
 * View controller for SQL tag descriptors that keeps tags fixed in the tree. Names are reported as
 * not editable, the Delete verb is disabled, and InitializePrototype adds a tag icon after the
 * base setup. The Name setter stores nothing: it returns for an unchanged name or for "System" and
 * passes any other name to the read-only check.
 */
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Connectors.SQLConnector.Resources;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.Connectors.SQLConnector.ViewControllers
{
    internal class SQLTagDescriptorViewController : TagDescriptorViewController
    {
        #region IsNameEditable

        public override bool IsNameEditable
        {
            get
            {
                return false;
            }
        }

        #endregion


        #region IsVerbEnabled

        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            if (verb.Id == DeleteVerbId)
            {
                // Delete stays disabled even for writable items; other verbs follow the base
                // rules.
                return false;
            }
            return base.IsVerbEnabledImpl(verb);
        }
        #endregion


        #region InitializePrototype

        protected override void InitializePrototype()
        {
            base.InitializePrototype();
            DefaultSmallIconIndex = ViewController.RegisterSmallIcon(LR.GetIcon("SQLTagDescriptor.ico"));
        }

        #endregion

        #region Name

        public override string Name
        {
            set
            {
                if (Name.Equals(value))
                {
                    return;
                }
                // System name changing is allowed
                if (value != "System")
                {
                    Constraints.CheckNotIsReadOnly(true, "Name");
                }
            }
        }
        #endregion
    }
}
