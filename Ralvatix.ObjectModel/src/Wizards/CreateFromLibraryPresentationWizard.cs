/*
 * Creates presentations from a library presentation: each new item is a Clone of the presentation
 * given to the constructor, renamed and appended to an owner's Presentations collection. The
 * single-item Activate checks its arguments, adds one copy through AddItem and then runs the
 * default verb of the new presentation's view controller. The bulk Activate passes
 * GetOwnerItemsNames and AddItem to TemplateSupportWizardHelper, along with the owner, quantity,
 * template and progress and error texts. Names are therefore read, and items added, through the
 * same two methods in both paths.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.Wizards
{
  public class CreateFromLibraryPresentationWizard : NewPresentationWizard
  {

    public CreateFromLibraryPresentationWizard(Presentation libraryNode)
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

      Presentation newPresentation = AddItem(name, owner) as Presentation;
      if (newPresentation != null)
      {
        // The controller is disposed once the default verb has run. If no controller exists for
        // the new presentation, the item stays added but nothing is opened.
        using (var viewController = ViewController.GetViewController(newPresentation))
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

      ITaggedObject taggedObject = parentObject as ITaggedObject;
      // A parent that is not an ITaggedObject passes the null check but creates nothing. A
      // quantity of zero or a null template also creates nothing.
      if (taggedObject != null)
      {
        var helper = new TemplateSupportWizardHelper();
        if (quantity != 0 && template != null)
        {
          string operation = Strings.CreatingLibViews;
          string step = Strings.CreatingLibView;
          string error = Strings.CreatingLibViewsErrorBadTemplate;
          helper.CreateItems(GetOwnerItemsNames, AddItem, taggedObject, quantity, template, operation, step, error, null);
        }
      }
    }

    public override object AddItem(string name, object parentObject, params object[] optionalParams)
    {
      ITaggedObject taggedObject = parentObject as ITaggedObject;
      if (taggedObject != null)
      {
        // Each call takes a fresh Clone of the library presentation and sets the name on that
        // result. The library node itself is never added to the owner.
        Presentation presentation = (Presentation)m_libraryNode.Clone();
        presentation.Name = name;
        taggedObject.Presentations.Add(presentation);
        return presentation;
      }
      return null;
    }

    public override List<string> GetOwnerItemsNames(object parentObject)
    {
      // Returns null for a parent that is not an ITaggedObject. Returns an empty list when
      // Presentations is null or has no entries, so callers can tell a wrong parent from an owner
      // without presentations.
      ITaggedObject owner = parentObject as ITaggedObject;
      if (owner != null)
      {
        var result = new List<string>();
        var views = owner.Presentations;

        if (views != null && views.Count > 0)
        {
          foreach (IPresentation view in views)
          {
            result.Add(view.Name);
          }
        }
        return result;
      }
      return null;
    }

    public override string Category => "";

    public override string Description => "";

    public override bool IsDefault => false;

    public override string HelpTopic => m_helpTopic;

    #endregion

    private readonly Presentation m_libraryNode;
    private readonly string m_helpTopic = "tags";
  }
}
