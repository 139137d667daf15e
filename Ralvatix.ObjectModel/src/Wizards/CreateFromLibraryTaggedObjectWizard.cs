/*
 * Adds tagged objects to an object tree by passing a library holder node, DragDropEffects.Link and
 * a new name to a parent node's ConvertNodeAndAddAsChild. The single-item Activate checks its
 * arguments and makes one such call directly. The bulk Activate requires the parent to be an
 * ObjectTreeNode and delegates to TemplateSupportWizardHelper with GetOwnerItemsNames and AddItem.
 * AddItem then makes the same call for each name the helper supplies. LibraryNode exposes the
 * holder node given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.NameTemplates;

namespace Ralvatix.ObjectModel.Wizards
{
  public class CreateFromLibraryTaggedObjectWizard : NewTaggedObjectWizard
  {

    public CreateFromLibraryTaggedObjectWizard(TaggedObjectHolderTreeNode libraryNode)
    {
      m_libraryNode = libraryNode;
    }

    #region Overrides of WizardBase

    public override void Activate(string name, ObjectTreeNode parentNode)
    {
      #region Checks

      if (name == null)
      {
        throw new ArgumentNullException("name", Strings.ArgumentNull);
      }

      if (name.Length == 0)
      {
        throw new ArgumentEmptyException("name", Strings.NameEmpty);
      }

      if (parentNode == null)
      {
        throw new ArgumentNullException("parentNode", Strings.ArgumentNull);
      }

      #endregion Checks

      var tree = (TaggedObjectTree)parentNode.Tree;
      // AddItem uses this same call with the same effect, so single and bulk creation add children
      // the same way.
      parentNode.ConvertNodeAndAddAsChild(m_libraryNode, DragDropEffects.Link, name);
    }

    public override void Activate(string name, object parentObject, int quantity, Template template)
    {
      Ralvatix.Tools.Utilities.Constraints.CheckNotNullOrEmpty(name, "name");
      Ralvatix.Tools.Utilities.Constraints.CheckNotNull(parentObject, "parentObject");
      Ralvatix.Tools.Utilities.Constraints.CheckNotNull(template, "template");

      var helper = new TemplateSupportWizardHelper();
      if (quantity != 0 && template != null)
      {
        string operation = Strings.CreatingLibObjs;
        string step = Strings.CreatingLibObj;
        string error = Strings.CreatingObjectsErrorBadTemplate;
        // A parent that is not an ObjectTreeNode passes the null checks but creates nothing.
        ObjectTreeNode treeNode = parentObject as ObjectTreeNode;
        if (treeNode != null)
        {
          helper.CreateItems(GetOwnerItemsNames, AddItem, treeNode, quantity, template, operation, step, error, null);
        }
      }
    }

    /// <summary>
    /// Names come only from children that implement ITaggedObjectTreeNode and whose stored object
    /// is a TaggedObject. Returns null when the parent is not an ObjectTreeNode.
    /// </summary>
    public override List<string> GetOwnerItemsNames(object parentObject)
    {
      ObjectTreeNode parentNode = parentObject as ObjectTreeNode;
      if (parentNode != null)
      {
        var result = new List<string>();
        foreach (ObjectTreeNode child in parentNode.Nodes)
        {
          ITaggedObjectTreeNode taggedObjectNode = child as ITaggedObjectTreeNode;
          if (taggedObjectNode != null)
          {
            TaggedObject taggedObject = taggedObjectNode.StoredObject as TaggedObject;
            if (taggedObject != null)
            {
              result.Add(taggedObject.Name);
            }
          }
        }
        return result;
      }
      return null;
    }

    public override object AddItem(string name, object parentObject, params object[] optionalParams)
    {
      ObjectTreeNode parentNode = parentObject as ObjectTreeNode;
      if (parentNode != null)
      {
        parentNode.ConvertNodeAndAddAsChild(m_libraryNode, DragDropEffects.Link, name);
      }
      // Returns null on every path, so the helper receives no reference to the added child.
      return null;
    }

    public TaggedObjectHolderTreeNode LibraryNode => m_libraryNode;

    public override string Category => "";

    public override string Description => "";

    public override bool IsDefault => false;

    public override string HelpTopic => m_helpTopic;

    #endregion

    #region Data

    private readonly TaggedObjectHolderTreeNode m_libraryNode;
    private readonly string m_helpTopic = "taggedobjects";

    #endregion
  }
}
