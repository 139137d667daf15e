/*
 * Creates tag descriptors that reference the type stored in a library tree node, and adds each one
 * to an ITaggedObject's TagDescriptors collection. The single-item Activate checks the name and
 * owner, then adds one descriptor. The bulk Activate passes GetOwnerItemsNames and AddItem to
 * TemplateSupportWizardHelper, which also receives the owner, the quantity and the template.
 * AddItem returns null on every path, so callers get no reference to a created descriptor.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Wizards
{
  public class CreateFromLibraryTagDescriptorWizard : NewTagDescriptorWizard
  {

    public CreateFromLibraryTagDescriptorWizard(TagDescriptorTypeTreeNode libraryNode)
    {
      m_libraryNode = libraryNode;
    }

    #region Overrides of WizardBase

    public override void Activate(string name, ITaggedObject owner)
    {
      if (name == null)
      {
        throw new ArgumentNullException("name", Strings.ArgumentNull);
      }
      if (name.Length == 0)
      {
        throw new ArgumentEmptyException("name", Strings.NameEmpty);
      }
      if (owner == null)
      {
        throw new ArgumentNullException("owner", Strings.ArgumentNull);
      }

      // Unlike the presentation and script wizards, no view controller is opened for the new
      // descriptor.
      AddItem(name, owner);
    }

    public override void Activate(string name, object parentObject, int quantity, Template template)
    {
      Constraints.CheckNotNullOrEmpty(name, "name");
      Constraints.CheckNotNull(parentObject, "parentObject");
      // A null template throws here. A quantity of zero passes validation but creates nothing.
      Constraints.CheckNotNull(template, "template");

      var helper = new TemplateSupportWizardHelper();
      if (quantity != 0 && template != null)
      {
        string operation = Strings.CreatingLibTags;
        string step = Strings.CreatingLibTag;
        string error = Strings.CreatingLibTagsErrorBadTemplate;
        helper.CreateItems(GetOwnerItemsNames, AddItem, parentObject, quantity, template, operation, step, error, null);
      }
    }

    public override object AddItem(string name, object parentObject, params object[] optionalParams)
    {
      var taggedObject = parentObject as ITaggedObject;
      if (taggedObject != null)
      {
        // All descriptors created here use the library node's stored type as their source and
        // differ only by name.
        var newTagDescriptor = new TagDescriptor(name, m_libraryNode.StoredObject);
        taggedObject.TagDescriptors.Add(newTagDescriptor);
      }
      return null;
    }

    /// <summary>
    /// Returns null for a parent that is not an ITaggedObject. Otherwise returns a list, empty when
    /// TagDescriptors is null or has no items. Each entry is cast to TagDescriptor while its name
    /// is read.
    /// </summary>
    public override List<string> GetOwnerItemsNames(object parentObject)
    {
      ITaggedObject owner = parentObject as ITaggedObject;
      if (owner != null)
      {
        var result = new List<string>();
        var tags = owner.TagDescriptors;

        if (tags != null && tags.Count > 0)
        {
          foreach (TagDescriptor tag in tags)
          {
            result.Add(tag.Name);
          }
        }
        return result;
      }
      return null;
    }

    public override string Category
    {
      get { return ""; }
    }

    public override string Description
    {
      get { return ""; }
    }

    public override bool IsDefault
    {
      get { return false; }
    }

    public override string HelpTopic
    {
      get { return m_helpTopic; }
    }

    #endregion

    private readonly TagDescriptorTypeTreeNode m_libraryNode;
    private readonly string m_helpTopic = "tags";
  }
}
