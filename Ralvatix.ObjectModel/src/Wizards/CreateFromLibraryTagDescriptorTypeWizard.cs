/*
 * Creates tag descriptor types in an object tree from the type stored in a library tree node.
 * Activate adds a single node under the given name, unless the inherited Quantity is non-zero and
 * Template is set. In that case it passes the names already held by the parent's children to the
 * template, generates Quantity names and adds one node per name. The bulk path runs inside an undo
 * transaction and a progress UI and commits only after every node is added. When the template
 * reports it cannot generate the names, an error dialog is shown and the transaction is disposed
 * without Commit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.ObjectModel.Wizards
{
  public class CreateFromLibraryTagDescriptorTypeWizard : NewTagDescriptorTypeWizard
  {
    public CreateFromLibraryTagDescriptorTypeWizard(TagDescriptorTypeTreeNode libraryNode)
    {
      m_libraryNode = libraryNode;
    }

    #region Overrides of WizardBase

    public override string Category => string.Empty;

    public override string Description => string.Empty;

    public override bool IsDefault => false;

    public override string HelpTopic => m_helpTopic;
    #endregion

    #region NewTagDescriptorTypeWizard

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

      // The name argument is used only on the single-item path. In the bulk path every node name
      // comes from the template.
      if (Quantity != 0 && Template != null)
      {
        List<string> usedNames = GetOwnerTagTypesNames(parentNode);

        using (TransactionSequence transaction = TransactionSequence.Create(UndoPolicy.Current, Strings.CreatingLibTags))
        {
          // CanGenerate is checked before Generate, so nodes are added only when the template
          // accepts the requested count against the used names. Otherwise no node is created at
          // all.
          if (Template.CanGenerate(Quantity, usedNames.ToArray()))
          {
            string[] namesArray = Template.Generate(Quantity, usedNames.ToArray());

            // create tags
            using (new LongProcessUI(Quantity, Strings.CreatingLibTags))
            {
              // The loop indexes Generate's result up to Quantity, so it relies on at least
              // Quantity names being returned. Each step shows the name being created in the
              // progress text.
              for (int i = 0; i < Quantity; i++)
              {
                string tagTypeName = namesArray[i];
                LongProcessUI.DoStep(Strings.CreatingLibTag + " " + tagTypeName);
                AddTagType(tagTypeName, parentNode);
              }
            }

            // Commit runs only after the whole loop. An exception inside the loop leaves the using
            // block without a Commit.
            if (transaction != null)
            {
              transaction.Commit();
            }
          }
          else
          {
            // The error text is formatted with Quantity as its argument; a request for 5 names
            // fills the placeholder with 5.
            using (SimpleMessageDialog dialog = new SimpleMessageDialog(new Exception(string.Format(Strings.CreatingLibTagsErrorBadTemplate, Quantity))))
            {
              dialog.ShowDialog();
            }

            if (transaction != null)
            {
              transaction.Dispose();
            }
          }
        }
      }
      else
      {
        AddTagType(name, parentNode);
      }
    }

    #endregion

    #region Private Methods

    private void AddTagType(string name, ObjectTreeNode parentNode)
    {
      // Each node gets its own Clone of the library node's stored object, cast to
      // TagDescriptorType, and paired with the given name.
      parentNode.Nodes.Add(new TagDescriptorTypeTreeNode(name, (TagDescriptorType)m_libraryNode.StoredObject.Clone()));
    }

    /// <summary>
    /// Only children that implement ITaggedObjectTreeNode and store a TagDescriptorType contribute
    /// names. Other children are skipped, so their names are not passed to the template as used.
    /// </summary>
    private static List<string> GetOwnerTagTypesNames(ObjectTreeNode parentNode)
    {
      var result = new List<string>();
      foreach (ObjectTreeNode child in parentNode.Nodes)
      {
        ITaggedObjectTreeNode taggedObjectNode = child as ITaggedObjectTreeNode;
        if (taggedObjectNode != null)
        {
          TagDescriptorType tagDescriptorType = taggedObjectNode.StoredObject as TagDescriptorType;
          if (tagDescriptorType != null)
          {
            result.Add(tagDescriptorType.Name);
          }
        }
      }
      return result;
    }

    #endregion

    #region Data

    private readonly TagDescriptorTypeTreeNode m_libraryNode;
    private readonly string m_helpTopic = "tags";

    #endregion
  }
}
