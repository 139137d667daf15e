/*
 * New-item wizard for one connector factory; AssemblyInitializer registers one per factory.
 * Category and description come from the factory. Activate creates the ConnectorObject, adds it
 * under the chosen parent node and opens the tag editor at once.
 */
using System;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConnectorBase.Wizards
{
    sealed internal class NewConnectorWizard : NewTaggedObjectWizard
    {
        public NewConnectorWizard(IConnectorFactory factory)
        {
            Constraints.CheckNotNull(factory, "factory");
            m_factory = factory;
            LoadIcon(m_factory.Icon);
        }
        #region WizardBase Members
        public override String Category
        {
            get { return StringUtilities.Format(Resources.Strings.WizardCategory, m_factory.WizardName); }
        }
        public override String Description
        {
            get { return m_factory.WizardDescription; }
        }
        public override Boolean IsDefault
        {
            get { return false; }
        }
        /// <summary>
        /// Allowed only where the object model accepts a ConnectorObject under the proposed parent.
        /// </summary>
        public override Boolean IsValidParentAndChild(ObjectTreeNode futureParent)
        {
            return ObjectModelConsistency.Check(futureParent, typeof(ConnectorObject));
        }

        public override void Activate(String name, ObjectTreeNode parentNode)
        {
            ConnectorObject connectorObject = ConnectorObject.Create(m_factory);
            if (connectorObject != null)
            {
                // The parent's tree is cast to TaggedObjectTree to create the node that holds the
                // new object.
                parentNode.Nodes.Add(((TaggedObjectTree)parentNode.Tree).CreateNode(name, connectorObject));
                ViewControllers.ConnectorViewController.EditTagsVerb(connectorObject);
            }
        }
        #endregion
        #region Implementation

        readonly IConnectorFactory m_factory;

        #endregion
    }
}
