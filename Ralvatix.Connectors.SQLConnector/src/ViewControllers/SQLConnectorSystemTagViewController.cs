/*
 * View controller for SQLSystemTagDescriptor tag items. The name is reported as not editable, the
 * Delete verb is always disabled, and the prototype registers its own small icon after the base
 * initialization. The Name setter never stores a value: it returns for an unchanged name or for
 * "System", and otherwise calls the read-only check with true.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Connectors.SQLConnector.Resources;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.Connectors.SQLConnector.ViewControllers
{
    internal class SQLConnectorSystemTagViewController : TagDescriptorViewController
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

        #region SmallIconIndex

        public override int SmallIconIndex
        {
            get
            {
                return DefaultSmallIconIndex;
            }
        }

        #endregion


        #region SQLSystemTagDescriptor

        public SQLSystemTagDescriptor SQLSystemTagDescriptor
        {
            get
            {
                // Throws InvalidCastException if the model item is another descriptor type.
                return (SQLSystemTagDescriptor) ModelItem;
            }
        }
        #endregion


        #region IsVerbEnabled

        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            if (verb.Id == DeleteVerbId)
            {
                return false;
            }
            return base.IsVerbEnabledImpl(verb);
        }
        #endregion


        #region InitializePrototype

        protected override void InitializePrototype()
        {
            base.InitializePrototype();
            DefaultSmallIconIndex = ViewController.RegisterSmallIcon(LR.GetIcon("SQLSystemTagDescriptor.ico"));
        }

        #endregion

        #region Name

        public override string Name
        {
            set
            {
                // Name.Equals(value) is false for a null value, so null falls through to the check
                // below.
                if (Name.Equals(value))
                {
                    return;
                }
                // System name changing is allowed
                if (value != "System")
                {
                    // Passing true makes the read-only constraint apply to every new name except
                    // "System".
                    Constraints.CheckNotIsReadOnly(true, "Name");
                }
            }
        }
        #endregion
    }
}
