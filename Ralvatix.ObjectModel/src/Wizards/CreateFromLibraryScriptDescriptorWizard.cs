/*
 * Creates script descriptors that refer to the stored object of a library tree node, and adds each
 * one to an ITaggedObject's ScriptDescriptors. A single item is added by AddItem and then opened
 * through its view controller's default verb. Several items are produced by
 * TemplateSupportWizardHelper, which receives this class's AddItem together with
 * GetOwnerItemsNames, which is not overridden here.
 */
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.Wizards
{
  public class CreateFromLibraryScriptDescriptorWizard : NewScriptDescriptorWizard
  {

    public CreateFromLibraryScriptDescriptorWizard(ScriptDescriptorTypeTreeNode libraryNode)
    {
      m_libraryNode = libraryNode;
    }

    #region Overrides of WizardBase

    public override void Activate(string name, ITaggedObject owner)
    {
      Constraints.CheckNotNullOrEmpty(name, "name");
      Constraints.CheckNotNull(owner, "owner");

      var newScriptDescriptor = AddItem(name, owner) as ScriptDescriptor;
      if (newScriptDescriptor != null)
      {
        using (var viewController = ViewController.GetViewController(newScriptDescriptor))
        {
          if (viewController != null)
          {
            viewController.DoVerb(viewController.DefaultVerb);
          }
        }
      }
    }

    public override void Activate(string name, object parentObject, int quantity, Template template)
    {
      Constraints.CheckNotNullOrEmpty(name, "name");
      Constraints.CheckNotNull(parentObject, "parentObject");
      // Unlike the presentation wizard, a null template throws here instead of being skipped. A
      // quantity of zero still passes validation and creates nothing.
      Constraints.CheckNotNull(template, "template");

      var helper = new TemplateSupportWizardHelper();
      if (quantity != 0 && template != null)
      {
        string operation = Strings.CreatingScripts;
        string step = Strings.CreatingScript;
        string error = Strings.CreatingScriptsDescErrorBadTemplate;
        // The raw parentObject is handed on without a type check. A parent that is not an
        // ITaggedObject therefore reaches AddItem, which returns null and adds nothing.
        helper.CreateItems(GetOwnerItemsNames, AddItem, parentObject, quantity, template, operation, step, error, null);
      }
    }

    public override object AddItem(string name, object parentObject, params object[] optionalParams)
    {
      var taggedObject = parentObject as ITaggedObject;
      if (taggedObject != null)
      {
        // Every descriptor is built from the same StoredObject of the library node and differs
        // only by name.
        var scriptDescriptor = new ScriptDescriptor(name, m_libraryNode.StoredObject);
        taggedObject.ScriptDescriptors.Add(scriptDescriptor);
        return scriptDescriptor;
      }
      return null;
    }

    public override string Category => "";

    public override string Description => "";

    public override bool IsDefault => false;

    #endregion

    private readonly ScriptDescriptorTypeTreeNode m_libraryNode;
  }
}
