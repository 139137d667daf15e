/*
 * New-object wizard entry for the 80020 exporter. Both Activate overloads lead to AddItem, which
 * builds an Exporter80020Object through its Create factory and appends it as a new node under the
 * given tree node. In the template overload, TemplateSupportWizardHelper calls AddItem once per
 * generated name.
 */
#region Using

using System;
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.ObjectModel.Exporters.Exporter80020
{
    
    internal class Exporter80020Wizard : NewTaggedObjectWizard
    {
        private const String HelpTopicId = "Exporter80020";

        public Exporter80020Wizard()
        {
            // The icon is loaded from LR resources when the wizard is constructed.
            LoadIcon(LR.GetIcon("Exporter80020.ico"));
        }

        #region overrides

        public override string Category
        {
            get { return Strings.ExportersCategory; }
        }

        public override string Description
        {
            get { return Strings.ExportersDescription; }
        }

        public override bool IsDefault
        {
            get { return false; }
        }

        public override string HelpTopic
        {
            get { return HelpTopicId; }
        }

        /// <summary>
        /// Placement is delegated to ObjectModelConsistency.Check, with Exporter80020Object as the
        /// child type.
        /// </summary>
        public override bool IsValidParentAndChild(ObjectTreeNode futureParent)
        {
            return ObjectModelConsistency.Check(futureParent, typeof (Exporter80020Object));
        }

        public override void Activate(string name, ObjectTreeNode parentNode)
        {
            Constraints.ParameterNotNullOrEmpty(name, "name");
            Constraints.ParameterNotNull(parentNode, "parentNode");

            // The node that AddItem returns is discarded.
            AddItem(name, parentNode);
        }

        public override void Activate(string name, Object parentObject, int quantity, Template template)
        {
            Constraints.ParameterNotNullOrEmpty(name, "name");
            Constraints.ParameterNotNull(parentObject, "parentObject");
            Constraints.ParameterNotNull(template, "template");
            var helper = new TemplateSupportWizardHelper();
            // A quantity of 0 creates nothing, and a parent that is not an ObjectTreeNode is
            // skipped without an error.
            if (quantity != 0 && template != null)
            {
                String templateProgressHead = Strings.CreatingExporters;
                String templateProgressElement = Strings.CreatingExporter80020;
                String templateErrorBadTemplate = Strings.CreatingExportersErrorBadTemplate;
                var node = parentObject as ObjectTreeNode;
                // GetOwnerItemsNames and AddItem are passed as callbacks, so the helper gets
                // existing names from the wizard and creates each item by the same path as the
                // single-item overload.
                if (node != null)
                    helper.CreateItems(
                        GetOwnerItemsNames,
                        AddItem,
                        node,
                        quantity,
                        template,
                        templateProgressHead,
                        templateProgressElement,
                        templateErrorBadTemplate,
                        null);
            }
        }

        public override object AddItem(string name, object parentObject, params object[] optionalParams)
        {
            var parentNode = parentObject as ObjectTreeNode;
            // Returns null rather than throwing when the parent is not an ObjectTreeNode.
            if (parentNode == null)
            {
                return null;
            }
            // The parent's tree is cast to TaggedObjectTree to create the node; a tree of any
            // other type throws InvalidCastException.
            var itemNode = ((TaggedObjectTree)parentNode.Tree).CreateNode(name, Exporter80020Object.Create());
            parentNode.Nodes.Add(itemNode);
            return itemNode;
        }

        #endregion
    }
}
