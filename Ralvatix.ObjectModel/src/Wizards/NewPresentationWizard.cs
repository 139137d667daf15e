/*
 * Abstract base for presentation wizards that create one item under a tagged owner or a batch
 * named from a template. Derived classes supply item creation and the listing of existing names.
 * The constructor caps the batch quantity at 100, which the new-object control applies to its
 * quantity input.
 */
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.NameTemplates;

namespace Ralvatix.ObjectModel.Wizards
{
  public abstract class NewPresentationWizard : WizardBase, ITemplateSupportWizard
  {
    public const string WizardCategory = "NewPresentationWizard";


    public int MaxQuantity { get; set; }

    public NewPresentationWizard()
    {
      MaxQuantity = 100;
    }

    public abstract void Activate(string name, ITaggedObject owner);
    public abstract void Activate(string name, object parentObject, int quantity, Template template);
    public abstract object AddItem(string name, object parentObject, params object[] optionalParams);

    public abstract List<string> GetOwnerItemsNames(object parentObject);
  }
}
