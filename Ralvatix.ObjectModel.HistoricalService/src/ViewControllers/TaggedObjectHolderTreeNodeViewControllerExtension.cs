/*
 * Adds an edit-history-sources verb to tagged object tree nodes, reusing the
 * register-in-history-service text and the Pen icon. IsVerbEnabled admits only primary tree nodes
 * whose stored object exists and whose type, base types included, carries no
 * CustomHistorySourceAttribute, and only while the historical manager service is not read-only.
 * Running the verb opens EditHistorySourcesForTaggedObjectsDialog for either the selected nodes or
 * the controller's own node. Its dialog result is not examined here.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.HistoricalService.Design;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.HistoricalService.ViewControllers
{
  internal class TaggedObjectHolderTreeNodeViewControllerExtension : ViewControllerExtension
  {
    #region Public and internal members

    /// <summary>
    /// Register or edit in history service verb Id.
    /// </summary>
    public static readonly Guid EditHistorySourcesId = new Guid("{9BB7F2DB-A1A1-4e0c-8468-2B4430C85725}");

    /// <seealso cref="Ralvatix.Tools.ViewControllers.ViewControllerExtension.DoVerb(Ralvatix.Tools.ViewControllers.ViewController, Guid)"/>
    public override bool DoVerb(ViewController controllerToExtend, Guid id)
    {
      if (id == EditHistorySourcesId)
      {
        return EditHistorySources(controllerToExtend);
      }
      return base.DoVerb(controllerToExtend, id);
    }

    /// <seealso cref="Ralvatix.Tools.ViewControllers.ViewControllerExtension.IsVerbEnabled(Ralvatix.Tools.ViewControllers.ViewController, Ralvatix.Tools.Verb)"/>
    public override bool IsVerbEnabled(ViewController controllerToExtend, Verb verb)
    {
      if (verb.Id == EditHistorySourcesId)
      {
        var node = (ObjectTreeNode)controllerToExtend.ModelItem;

        // The hard cast to ObjectTreeNode comes first, so a model item of any other type throws
        // before this check.
        if (!(node is TaggedObjectPrimaryTreeNode))
        {
          return false;
        }
        var storedObj = ((ITaggedObjectTreeNode)node).StoredObject;
        if (storedObj == null)
        {
          return false;
        }

        // Passing true also finds the attribute on base classes; objects whose type carries it do
        // not get this verb.
        if (storedObj.GetType().GetCustomAttributes(typeof(CustomHistorySourceAttribute), true).Length != 0)
        {
          return false;
        }

        var readOnlyState = node.GetService(typeof(IHistoricalManager)) as IReadOnlyState;
        // Enabled only when the service exists, implements IReadOnlyState and is not read-only.
        return (readOnlyState != null && !readOnlyState.IsReadOnly);
      }
      return base.IsVerbEnabled(controllerToExtend, verb);
    }

    /// <seealso cref="Ralvatix.Tools.ViewControllers.ViewControllerExtension.UpdateTasksCommandVerbs(Ralvatix.Tools.ViewControllers.ViewController, IList{Ralvatix.Tools.Verb})"/>
    public override void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs)
    {
      if (IsVerbEnabled(controllerToExtend, s_editHistorySourcesVerb))
      {
        verbs.Add(s_editHistorySourcesVerb);
      }

      base.UpdateTasksCommandVerbs(controllerToExtend, verbs);
    }

    /// <seealso cref="Ralvatix.Tools.ViewControllers.ViewControllerExtension.UpdateTasksCommandVerbs(Ralvatix.Tools.ViewControllers.ViewController, IList{Ralvatix.Tools.Verb}, bool)"/>
    public override void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs, bool isChecked)
    {
      // With isChecked true the verb is listed only when enabled; with false it is listed whether
      // or not it is enabled.
      if (isChecked)
      {
        if (IsVerbEnabled(controllerToExtend, s_editHistorySourcesVerb))
        {
          verbs.Add(s_editHistorySourcesVerb);
        }
      }
      else
      {
        verbs.Add(s_editHistorySourcesVerb);
      }
      base.UpdateTasksCommandVerbs(controllerToExtend, verbs);
    }
    #endregion

    #region Non public and non internal members
    private static Verb s_editHistorySourcesVerb = new Verb(EditHistorySourcesId, Strings.RegisterInHistoryService,
      Strings.RegisterInHistoryServiceDescription, LR.GetIcon("Pen.ico"));

    /// <summary>
    /// Edit history sources.
    /// </summary>
    /// <param name="controllerToExtend">The object bearing EditHistorySourcesId verb.</param>
    /// <returns>Returns true.</returns>
    private static bool EditHistorySources(ViewController controllerToExtend)
    {
      List<object> selNodes;
      // The selection is queried for TaggedObject items, but only entries that are ObjectTreeNode
      // instances are kept below.
      MultiSelectionHelper.GetSeletedItems(out selNodes, typeof(TaggedObject));
      if (selNodes != null && selNodes.Count > 1)
      {
        var objs = new List<ObjectTreeNode>();
        foreach (var node in selNodes)
        {
          var result = node as ObjectTreeNode;
          if (result != null)
          {
            objs.Add(result);
          }
        }
        // If fewer than two entries survive the filter, no dialog is shown, even though the
        // selection held several items.
        if (objs.Count > 1)
        {
          // Both paths pass the same constructor flags and ignore the dialog result.
          using (var dialog = new EditHistorySourcesForTaggedObjectsDialog(objs, false, true))
          {
            dialog.ShowDialog();
          }
        }
      }
      else
      {
        // Without a multi-selection, the controller's own node is wrapped in a one-element list; a
        // model item that is not an ObjectTreeNode throws InvalidCastException.
        var node = (ObjectTreeNode)controllerToExtend.ModelItem;
        List<ObjectTreeNode> objs = new List<ObjectTreeNode>();
        objs.Add(node);
        using (var dialog = new EditHistorySourcesForTaggedObjectsDialog(objs, false, true))
        {
          dialog.ShowDialog();
        }
      }

      // Always true, whatever the dialog returned.
      return true;
    }
    #endregion
    
  }
}
