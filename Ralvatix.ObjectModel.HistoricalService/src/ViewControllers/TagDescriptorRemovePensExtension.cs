using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalService.Design;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UndoServices;


namespace Ralvatix.ObjectModel.HistoricalService.ViewControllers
{
  /// <summary>
  /// Tags descriptor view controller extension.
  /// </summary>
  internal class TagDescriptorRemovePensExtension : ViewControllerExtension
  {
    #region Public and internal members

    /// <summary>
    /// Remove history sources for tags descriptor verb Id.
    /// </summary>
    public static readonly Guid TagDescriptorRemovePensId = new Guid("{8EAB9123-7C53-45c1-A91E-035D70265CE5}");

    /// <seealso cref="Ralvatix.Tools.ViewControllers.ViewControllerExtension.DoVerb(Ralvatix.Tools.ViewControllers.ViewController, Guid)"/>
    public override bool DoVerb(ViewController controllerToExtend, Guid id)
    {
      // The remove-pens verb reports true once its handling is done.
      if (id == TagDescriptorRemovePensId)
      {
        return RemoveTagPens(controllerToExtend);
      }
      // Delete first offers to remove the tag's pens, then falls through to base handling. If the
      // dialog is cancelled, OperationCanceledException escapes and the base delete does not run.
      if(id==ViewController.DeleteVerbId)
      {
        RemoveTagPens(controllerToExtend);
      }
      return base.DoVerb(controllerToExtend, id);
    }

    /// <seealso cref="Ralvatix.Tools.ViewControllers.ViewControllerExtension.IsVerbEnabled(Ralvatix.Tools.ViewControllers.ViewController, Ralvatix.Tools.Verb)"/>
    public override bool IsVerbEnabled(ViewController controllerToExtend, Verb verb)
    {
      // Enabled only for tags whose owner's owner is a primary tagged-object node, with a writable
      // manager that already has at least one pen for the tag.
      if (verb.Id == TagDescriptorRemovePensId)
      {
        var tag = (TagDescriptor)controllerToExtend.ModelItem;
        if (!(tag.Owner.Owner is TaggedObjectPrimaryTreeNode))
        {
          return false;
        }
        var histMgr = tag.GetService(typeof(IHistoricalManager)) as IHistoricalManager;

        // A manager that does not implement IReadOnlyState disables the verb.
        var readOnlyState = histMgr as IReadOnlyState;

        //Finds the association pens for current tag.
        var showRemovePus = false;
        if (readOnlyState != null && !readOnlyState.IsReadOnly)
        {
          var foundPens = FindPensHelper.FindTagPens(tag, histMgr.HistorySources, histMgr.HistorySettingsGroups);
          if (foundPens.Count != 0)
          {
            showRemovePus = true;
          }
        }

        return readOnlyState != null && !readOnlyState.IsReadOnly && showRemovePus;
      }
      return base.IsVerbEnabled(controllerToExtend, verb);
    }

    /// <seealso cref="Ralvatix.Tools.ViewControllers.ViewControllerExtension.UpdateTasksCommandVerbs(Ralvatix.Tools.ViewControllers.ViewController, IList{Ralvatix.Tools.Verb})"/>
    public override void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs)
    {
      // The verb is added only when enabled, so the menu never offers a verb that would do
      // nothing.
      if (IsVerbEnabled(controllerToExtend, s_tagDescRemovePensVerb))
      {
        verbs.Add(s_tagDescRemovePensVerb);
      }
      base.UpdateTasksCommandVerbs(controllerToExtend, verbs);
    }

    /// <seealso cref="Ralvatix.Tools.ViewControllers.ViewControllerExtension.UpdateTasksCommandVerbs(Ralvatix.Tools.ViewControllers.ViewController, IList{Ralvatix.Tools.Verb}, bool)"/>
    public override void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs, bool isChecked)
    {
      // When isChecked is false the verb is always added, whatever its enabled state.
      if (isChecked)
      {
        if (IsVerbEnabled(controllerToExtend, s_tagDescRemovePensVerb))
        {
          verbs.Add(s_tagDescRemovePensVerb);
        }
      }
      else
      {
        verbs.Add(s_tagDescRemovePensVerb);
      }
      base.UpdateTasksCommandVerbs(controllerToExtend, verbs);
    }
    #endregion

    #region Non public and non internal members
    private static readonly Verb s_tagDescRemovePensVerb = new Verb(TagDescriptorRemovePensId, Strings.RemoveTagPens,
        Strings.RemoveTagPensDescription, LR.GetIcon("DelPens.ico"));

    /// <summary>
    /// Removes the association between history sources and current or selected tags.
    /// </summary>
    /// <param name="controllerToExtend">The host tag descriptor view controller for current history source.</param>
    private static bool RemoveTagPens(ViewController controllerToExtend)
    { 
      // With more than one selected tag the multi-tag path runs; with zero or one, only the
      // controller's own tag is used.
      List<object> selTags;
      MultiSelectionHelper.GetSeletedItems(out selTags, typeof(TagDescriptor));
      if (selTags != null && selTags.Count > 1)
      {
        RemovePensFromTags(selTags);
      }
      else
      {
        RemovePensFromOneTag(controllerToExtend);
      }
      return true;
    }

    /// <summary>
    /// Returns without action when the item is not a tag or has no manager. Throws
    /// OperationCanceledException when the user cancels the dialog.
    /// </summary>
    private static void RemovePensFromOneTag(ViewController controllerToExtend)
    {
      var tag = controllerToExtend.ModelItem as TagDescriptor;
      if (tag == null)
      {
        return;
      }
      var histMgr = tag.GetService(typeof(IHistoricalManager)) as IHistoricalManager;
      if (histMgr == null)
      {
        return;
      }
      //Requests at first the related history source collection of the host
      //TagDescriptorHolderTreeNode.
      var historySources = histMgr.HistorySources;
      //initializes the new IHistorySourceOwner bearing the possible modification.
      var modSourceOwner = new HistorySourceReplication(historySources);
      //Finds the association pens for current tag.
      var foundPens = FindPensHelper.FindTagPens(tag, historySources, histMgr.HistorySettingsGroups);

      //If the pen is found then applies the selection dialog.
      if (foundPens.Count != 0)
      {
        using (var dialog = new RemoveHistorySourcesDialog(foundPens, histMgr.HistorySettingsGroups, null))
        {
          //Shows the HistorySourceSelectionForm in order to let the consumer 
          //select the pens for surppression.
          if (dialog.ShowDialog() == DialogResult.OK)
          {

            // No undo transaction is opened when undo is unavailable, and the rollback and commit
            // calls then receive null.
            var undoDescr = tag.UndoPolicy.CanUndo() ? tag.UndoPolicy.BeginTransactionSequence(Strings.RemoveTagPensUndoDescription) : null;
            try
            {
              //Removes the selected pens from modify source owner.
              foreach (var builder in dialog.SelectedHistorySources)
              {
                modSourceOwner.Builders.Remove(builder);
              }

              //Synchronize certain history source owner that 
              //processes the bunch of HistorySourceBuilders.
              var errs = modSourceOwner.Synchronize(histMgr);

              // Synchronization errors are only logged; the transaction is still committed.
              if (errs.Count > 0)
              {
                foreach (var err in errs)
                {
                  Log.TraceError(HistoricalServiceLog.Trace, err);
                }
              }
            }
            catch
            {
              // When a problem occurs then rollbacks the changes.
              tag.UndoPolicy.RollbackTransactionSequence(undoDescr);
              // The transaction is rolled back before the exception is rethrown, so partial
              // removals are undone.
              throw;
            }
            tag.UndoPolicy.CommitTransactionSequence(undoDescr);
          }
          else
          {
            throw new OperationCanceledException();
          }
        }
      }
    }

    /// <summary>
    /// The manager is taken from the first selected tag, so all selected tags are assumed to share
    /// one manager.
    /// </summary>
    private static void RemovePensFromTags(List<object> selTags)
    {
      // Non-tag items become null after the conversion.
      var selectedTags = selTags.ConvertAll(obj => obj as TagDescriptor);
      if (selectedTags.Count > 1)
      {
        var histMgr = selectedTags[0].GetService(typeof(IHistoricalManager)) as IHistoricalManager;
        if (histMgr == null)
        {
          return;
        }
        //Requests at first the related history source collection of the host
        //TagDescriptorHolderTreeNode.
        var historySources = histMgr.HistorySources;
        //initializes the new IHistorySourceOwner bearing the possible modification.
        var modSourceOwner = new HistorySourceReplication(historySources);
        //Finds the association pens for current tag.
        var foundPens = new List<HistorySourceBuilder>();
        foreach (var tag in selectedTags)
        {
          // Pens are gathered from all selected tags into one list and offered in a single dialog;
          // a pen matching several tags can appear more than once.
          foundPens.AddRange(FindPensHelper.FindTagPens(tag, historySources, histMgr.HistorySettingsGroups));
        }

        //If the pen is found then applies the selection dialog.
        if (foundPens.Count != 0)
        {
          using (var dialog = new RemoveHistorySourcesDialog(foundPens, histMgr.HistorySettingsGroups, null))
          {
            if (dialog.ShowDialog() == DialogResult.OK)
            {
              using (var sequence = TransactionSequence.Create(UndoPolicy.Current, Strings.RemoveTagPensUndoDescription))
              {
                try
                {
                  //Removes the selected pens from modify source owner.
                  foreach (var builder in dialog.SelectedHistorySources)
                  {
                    modSourceOwner.Builders.Remove(builder);
                  }

                  //Synchronize certain history source owner that 
                  //processes the bunch of HistorySourceBuilders.
                  var synchronizationErrors = modSourceOwner.Synchronize(histMgr);
                  if (synchronizationErrors.Count > 0)
                  {
                    foreach (var err in synchronizationErrors)
                    {
                      Log.TraceError(HistoricalServiceLog.Trace, err);
                    }
                  }
                }
                catch
                {
                  // When a problem occurs then rollbacks the changes.
                  if (sequence != null)
                  {
                    // Disposing without Commit abandons the sequence, which undoes the partial
                    // changes.
                    sequence.Dispose();
                  }
                  throw;
                }
                if (sequence != null)
                {
                  sequence.Commit();
                }
                // The return skips the cancellation throw below after a successful apply.
                return;
              }
            }
            throw new OperationCanceledException();
          }
        }
      }
    }
    #endregion
  }
}
