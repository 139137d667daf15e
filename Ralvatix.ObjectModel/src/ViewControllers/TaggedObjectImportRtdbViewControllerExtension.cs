/*
 * Adds import and export of RTDB tags as task verbs to view controllers. IsVerbEnabled offers both
 * verbs only when the controller's model item is a TaggedObjectPrimaryTreeNode that is not
 * read-only, and the two UpdateTasksCommandVerbs overloads use it to fill the verb list. DoVerb
 * matches the verb id and runs the matching static handler. The handler works on the current
 * multi-selection rather than on the controller passed in, runs the transfer inside a
 * LongProcessUI2, and then shows a completion message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.ViewControllers;


namespace Ralvatix.ObjectModel.ViewControllers
{


  internal sealed class TaggedObjectImportRtdbViewControllerExtension : ViewControllerExtension
  {

	  #region Public Fields
	  /// <summary>
	  /// Fixed verb identifiers. IsVerbEnabled and DoVerb compare against these to recognize the
	  /// two verbs, and the shared Verb instances below are built from them.
	  /// </summary>
	  public static readonly Guid ImportRtdbVerbId = new Guid("{02E08055-EA70-41e7-A98C-1B43BEAEFCF0}");
    public static readonly Guid ExportRtdbVerbId = new Guid("{3036AD02-22A2-4881-9533-4ABC7B5C914F}");
	  #endregion

    public override bool IsVerbEnabled(ViewController controllerToExtend, Verb verb)
    {
      // Both verbs share one rule; any other verb is left to the base extension.
      if (verb.Id == ImportRtdbVerbId || verb.Id == ExportRtdbVerbId)
      {
        var tagNode = controllerToExtend.ModelItem as TaggedObjectPrimaryTreeNode;
        if (tagNode == null)
          return false;
        return !tagNode.IsReadOnly;
      }
      return base.IsVerbEnabled(controllerToExtend, verb);
    }

    /// <summary>
    /// Single shared Verb instances: the same objects are added to every verb list this extension
    /// fills.
    /// </summary>
    private static readonly Verb _importVerb = new Verb(ImportRtdbVerbId, Strings.ImportRtdbTags,
                                                        String.Empty,
                                                        null);

    private static readonly Verb _exportVerb = new Verb(ExportRtdbVerbId, Strings.ExportRtdbTags,
                                                  String.Empty,
                                                  null);

    public override void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs)
    {
      if (IsVerbEnabled(controllerToExtend, _importVerb))
        verbs.Add(_importVerb);
      if (IsVerbEnabled(controllerToExtend, _exportVerb))
        verbs.Add(_exportVerb);
      
      base.UpdateTasksCommandVerbs(controllerToExtend, verbs);
    }

    public override void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs, bool isChecked)
    {
      // When isChecked is false both verbs are added without consulting IsVerbEnabled; only the
      // true case filters them.
      if(isChecked == false)
      {
        verbs.Add(_importVerb);
        verbs.Add(_exportVerb);
      }
      else
      {
        if (IsVerbEnabled(controllerToExtend, _importVerb))
          verbs.Add(_importVerb);
        if (IsVerbEnabled(controllerToExtend, _exportVerb))
          verbs.Add(_exportVerb);
      }
      base.UpdateTasksCommandVerbs(controllerToExtend,verbs, isChecked);
    }

    public override bool DoVerb(ViewController controllerToExtend, Guid id)
    {
      // Neither handler receives controllerToExtend; each reads the selection itself.
      if (id == ImportRtdbVerbId)
        return DoImportRtdb();
      if (id == ExportRtdbVerbId)
        return DoExportRtdb();
      return base.DoVerb(controllerToExtend, id);
    }

    private static bool DoImportRtdb()
    {
      List<TaggedObjectPrimaryTreeNode> selObjects;
      // If no selection is obtained, nothing is imported and no message is shown, but the method
      // still returns true.
      if (MultiSelectionHelper.GetSelectedItems(out selObjects) == false)
        return true;
      using (LongProcessUI2 ui = new LongProcessUI2(delegate
      {
        // All selected node ids go into one call, paired with the project item of the first
        // selected node, which must be a LocalProjectItem or the cast throws.
        Utilities.ImportRtdb((LocalProjectItem)selObjects[0].ProjectItem, selObjects.Select(selObj => selObj.Id));
      }))
      {
        ui.Execute();
      }


      // Shown after ui.Execute returns and the using block has disposed the progress UI.
      MessageBox.Show(Strings.ImportRtdbTagsCompleted, HostConfiguration.Instance.Name, MessageBoxButtons.OK,
                      MessageBoxIcon.Asterisk);
      return true;
    }

    private static bool DoExportRtdb()
    {
      List<TaggedObjectPrimaryTreeNode> selObjects;
      if (MultiSelectionHelper.GetSelectedItems(out selObjects) == false)
        return true;
      using (LongProcessUI2 ui = new LongProcessUI2(delegate
      {
        // Mirrors the import: the ids of every selected node, with the first node's project item.
        Utilities.ExportRtdb((LocalProjectItem)selObjects[0].ProjectItem, selObjects.Select(selObj => selObj.Id));
      }))
      {
        ui.Execute();
      }

      MessageBox.Show(Strings.ExportRtdbTagsCompleted, HostConfiguration.Instance.Name, MessageBoxButtons.OK,
                      MessageBoxIcon.Asterisk);
      return true;
    }
  }
}
