/*
 * Adds a task verb that starts tag rebinding for tagged objects. IsVerbEnabled offers it only when
 * the controller's model item is an ITaggedObjectTreeNode that is not read-only, and the
 * UpdateTasksCommandVerbs overloads use that check to fill the list. Running the verb opens a
 * RebindTagsWizard over the selected tagged objects, or over the controller's own model item when
 * no selection is obtained.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.ViewControllers
{
  internal class TaggedObjectsRebindViewControllerExtension: ViewControllerExtension
  {
    public static readonly Guid RebindingObjectsId = new Guid("{A9E3258C-A59C-4086-B8AD-53D9D816B4D9}");

    /// <summary>
    /// One shared Verb instance, carrying an icon, is added to every list this extension fills.
    /// </summary>
    private static readonly Verb _rebindVerb = new Verb(RebindingObjectsId, Strings.RebindingObjects, Strings.RebindingObjectsDescription, LR.GetIcon("TagBinded.ico"));

    public override bool DoVerb(ViewController controllerToExtend, Guid id)
    {
      if(id == RebindingObjectsId)
        return RebindObjects(controllerToExtend); 
      return base.DoVerb(controllerToExtend, id);
    }

    private static bool RebindObjects(ViewController controllerToExtend)
    {
      List<object> result;
      // Falls back to a one-item list holding the controller's own model item when the selection
      // lookup fails.
      if(MultiSelectionHelper.GetSeletedItems(out result, typeof (TaggedObject)) == false)
        result = new List<object> { controllerToExtend.ModelItem };
      
      // Items that are not ITaggedObjectTreeNode become null entries in the list rather than being
      // dropped.
      RebindTagsWizard wizard = new RebindTagsWizard(result.ConvertAll(selectedObject =>
        selectedObject as ITaggedObjectTreeNode));

      wizard.Show();

      return true;
    }

    public override bool IsVerbEnabled(ViewController controllerToExtend, Verb verb)
    {
      if (verb.Id == RebindingObjectsId)
      {
        // Only tagged objects allowed
        ITaggedObjectTreeNode taggedObject = controllerToExtend.ModelItem as ITaggedObjectTreeNode;

        if (taggedObject == null)
          return false;

        return taggedObject.IsReadOnly == false;
      }
      return base.IsVerbEnabled(controllerToExtend, verb);
    }

    public override void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs)
    {
      if (IsVerbEnabled(controllerToExtend, _rebindVerb))
        verbs.Add(_rebindVerb);

      base.UpdateTasksCommandVerbs(controllerToExtend, verbs);
    }

    public override void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs, bool isChecked)
    {
      // Only the true case filters by IsVerbEnabled; when isChecked is false the verb is always
      // added.
      if (isChecked)
      {
        if (IsVerbEnabled(controllerToExtend, _rebindVerb))
          verbs.Add(_rebindVerb);
      }
      else
      {
        verbs.Add(_rebindVerb);
      }

      base.UpdateTasksCommandVerbs(controllerToExtend, verbs, isChecked);
    }
  }
}
