/*
 * Creates TaggedObject nodes under an ObjectTreeNode, either one at a time under a given name or
 * in batches whose names come from a name template. The batch Activate passes GetOwnerItemsNames
 * and AddItem as callbacks to TemplateSupportWizardHelper. The helper reads the existing sibling
 * names, asks the template for that many new names, and calls AddItem once per name inside one
 * undo transaction. The single-node Activate goes straight to AddItem. Both paths need the
 * parent's Tree to be a TaggedObjectTree, which builds the node that wraps each new TaggedObject.
 */
namespace Ralvatix.ObjectModel.Wizards
{
    using System.Collections.Generic;
    using ObjectModel.Trees;
    using Resources;
    using Tools.NameTemplates;
    using Tools.Utilities;

    //------------------------------------------------------------------------------
    /// <summary>
    /// NewTaggedObjectWizard class
    /// </summary>
    //------------------------------------------------------------------------------
    public class NewTaggedObjectWizard : WizardBase, ITemplateSupportWizard
    {
        public const string WizardCategory = "NewTaggedObjectWizard";
        /// <summary>
        /// The constructor copies this into MaxQuantity; the public setter can then change it per
        /// instance.
        /// </summary>
        private const int MaxQuantityConst = 1000;
        private readonly string m_helpTopic = "taggedobjects";

        //------------------------------------------------------------------------------
        /// <summary>
        /// NewTaggedObjectWizard constructor
        /// </summary>
        //------------------------------------------------------------------------------
        public NewTaggedObjectWizard()
        {
            LoadIcon(LR.GetIcon("TaggedObject.ico"));
            MaxQuantity = MaxQuantityConst;
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Category property
        /// </summary>
        //------------------------------------------------------------------------------
        public override string Category
        {
            get { return Strings.NewTaggedObjectWizardCategory; }
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Description property
        /// </summary>
        //------------------------------------------------------------------------------
        public override string Description
        {
            get { return Strings.NewTaggedObjectWizardDescription; }
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Is wizard default
        /// </summary>
        //------------------------------------------------------------------------------
        public override bool IsDefault
        {
            // Always true here; WizardBase keeps IsDefault abstract, so every subclass must
            // decide.
            get { return true; }
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// HelpTopic property
        /// </summary>
        //------------------------------------------------------------------------------
        public override string HelpTopic
        {
            get { return m_helpTopic; }
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// MaxQuantity property
        /// </summary>
        //------------------------------------------------------------------------------
        public int MaxQuantity
        {
            get;
            set;
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// IsValidParentAndChild method
        /// </summary>
        //------------------------------------------------------------------------------
        public override bool IsValidParentAndChild(ObjectTreeNode futureParent)
        {
            // Replaces the base rule, which accepts any parent, with a consistency check of
            // whether a TaggedObject may go under futureParent.
            return ObjectModelConsistency.Check(futureParent, typeof(TaggedObject));
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Activate method
        /// </summary>
        //------------------------------------------------------------------------------
        public virtual void Activate(string name, object parentObject, int quantity, Template template)
        {
            // Arguments are checked before the helper is created or any node is added; in this
            // overload the names of new items come from the template, not from name.
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(parentObject, "parentObject");
            Constraints.CheckNotNull(template, "template");

            //Use wizard helper
            TemplateSupportWizardHelper helper = new TemplateSupportWizardHelper();

            // Zero skips creation here; a negative quantity passes this test, but CreateItems
            // ignores any quantity below 1.
            if ((quantity != 0) && (template != null))
            {
                //Set header and single item message
                string headerMessage = Strings.CreatingObjects;
                // errorMessage is a format string that the helper fills with the requested
                // quantity when the template's CanGenerate check fails.
                string itemMessage = Strings.CreatingObject;
                string errorMessage = Strings.CreatingObjectsErrorBadTemplate;

                //Encapsulate parent object for interface support
                ObjectTreeNode parentNode = parentObject as ObjectTreeNode;

                //Invoke wizard helper
                if (parentNode != null)
                {
                    // This wizard's own methods act as the callbacks. For example, quantity 5
                    // under a parent with two tagged children becomes CanGenerate(5, those two
                    // names); if that passes, AddItem is called five times in one transaction. The
                    // trailing null is forwarded as the optional parameter array of every call.
                    helper.CreateItems(
                        GetOwnerItemsNames,
                        AddItem,
                        parentNode,
                        quantity,
                        template,
                        headerMessage,
                        itemMessage,
                        errorMessage,
                        null);
                }
            }
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Activate method
        /// </summary>
        //------------------------------------------------------------------------------
        public virtual void Activate(string name, ObjectTreeNode parentNode)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(parentNode, "parentNode");

            // Uses the name as given: there is no template, no look at sibling names, and no undo
            // transaction is opened here.
            AddItem(name, parentNode);
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// AddItem method
        /// </summary>
        //------------------------------------------------------------------------------
        public virtual object AddItem(string name, object parentObject, params object[] optionalParams)
        {
            //Encapsulate parent object for interface support
            ObjectTreeNode parentNode = parentObject as ObjectTreeNode;

            // Non-node parents are ignored; the cast of parentNode.Tree throws
            // InvalidCastException when the node's tree isn't a TaggedObjectTree.
            if (parentNode != null)
            {
                //Add new element
                parentNode.Nodes.Add(((TaggedObjectTree)parentNode.Tree).CreateNode(name, TaggedObject.Create()));
            }
            
            // Always null; the helper discards what its add callback returns.
            return null;
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// GetOwnerItemsNames method
        /// </summary>
        //------------------------------------------------------------------------------
        public virtual List<string> GetOwnerItemsNames(object parentObject)
        {
            List<string> itemsNames = new List<string>();

            //Encapsulate parent object for interface support
            ObjectTreeNode parentNode = parentObject as ObjectTreeNode;

            // A child adds a name only if it implements ITaggedObjectTreeNode and its StoredObject
            // is a TaggedObject, so the list can be shorter than Nodes and can be empty.
            if (parentNode != null)
            {
                foreach (var childNode in parentNode.Nodes)
                {
                    ITaggedObjectTreeNode treeNode = childNode as ITaggedObjectTreeNode;
                    if (treeNode != null)
                    {
                        TaggedObject analogObject = treeNode.StoredObject as TaggedObject;
                        if (analogObject != null)
                        {
                            itemsNames.Add(analogObject.Name);
                        }
                    }
                }

                return itemsNames;
            }

            // Returning null instead of an empty list makes CreateItems create nothing, while an
            // empty list lets creation go ahead.
            return null;
        }
    }
}
