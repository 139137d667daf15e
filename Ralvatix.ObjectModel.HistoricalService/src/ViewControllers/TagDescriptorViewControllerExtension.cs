/*
 * Adds a register-in-history-service verb to tag descriptors and runs it by building
 * TagHistorySourceBuilder objects, which a dialog edits and TagHistorySourceBuilder.ApplyChanges
 * commits to the historical manager. The verb is enabled only for tags whose owner's owner is a
 * TaggedObjectPrimaryTreeNode and whose IHistoricalManager service exists and is not read-only.
 * When more than one TagDescriptor is selected, all selected tags are edited in one multi-tag
 * dialog; otherwise only the controller's own tag is edited. Nothing is applied unless the dialog
 * returns OK.
 */
namespace Ralvatix.ObjectModel.HistoricalService.ViewControllers
{
  using System;
  using System.Collections.Generic;

  using Ralvatix.ObjectModel.HistoricalService.Design;
  using Ralvatix.ObjectModel.HistoricalService.Resources;
  using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
  using Ralvatix.ObjectModel.TagManaging;
  using Ralvatix.ObjectModel.Trees;
  using Ralvatix.Tools;
  using Ralvatix.Tools.ViewControllers;
  using Ralvatix.Tools.UIBlocks;

  /// <summary>
  /// Tags descriptor view controller extension.
  /// </summary>
  internal class TagDescriptorViewControllerExtension : ViewControllerExtension
  {
    #region Public and internal members

    /// <summary>
    /// Register in history service verb Id.
    /// </summary>
    public static readonly Guid RegisterInHistoryServiceId = new Guid("{8B447872-C642-43fc-8FCE-AAEE518481DD}");

    /// <seealso cref="Ralvatix.Tools.ViewControllers.ViewControllerExtension.DoVerb(Ralvatix.Tools.ViewControllers.ViewController, Guid)"/>
    public override bool DoVerb(ViewController controllerToExtend, Guid id)
    {
      if (id == RegisterInHistoryServiceId)
      {
        // Returns the handler's result, which is always true; any other id goes to the base
        // extension.
        return RegisterInHistroryService(controllerToExtend);
      }
      return base.DoVerb(controllerToExtend, id);
    }

    /// <seealso cref="Ralvatix.Tools.ViewControllers.ViewControllerExtension.IsVerbEnabled(Ralvatix.Tools.ViewControllers.ViewController, Ralvatix.Tools.Verb)"/>
    public override bool IsVerbEnabled(ViewController controllerToExtend, Verb verb)
    {
      if (verb.Id == RegisterInHistoryServiceId)
      {
        // A hard cast: the controller's model item must be a TagDescriptor, or an
        // InvalidCastException is thrown.
        var tag = (TagDescriptor)controllerToExtend.ModelItem;
        if (!(tag.Owner.Owner is TaggedObjectPrimaryTreeNode))
        {
          return false;
        }
        // The service must implement IReadOnlyState for the verb to be enabled; a missing service,
        // or one without read-only state, disables it.
        var readOnlyState = tag.GetService(typeof(IHistoricalManager)) as IReadOnlyState;
        return (readOnlyState != null && !readOnlyState.IsReadOnly);
      }
      return base.IsVerbEnabled(controllerToExtend, verb);
    }

    /// <seealso cref="Ralvatix.Tools.ViewControllers.ViewControllerExtension.UpdateTasksCommandVerbs(Ralvatix.Tools.ViewControllers.ViewController, IList{Ralvatix.Tools.Verb})"/>
    public override void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs)
    {
      if (IsVerbEnabled(controllerToExtend, s_registerInHistoryServiceVerb))
      {
        verbs.Add(s_registerInHistoryServiceVerb);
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
        if (IsVerbEnabled(controllerToExtend, s_registerInHistoryServiceVerb))
        {
          verbs.Add(s_registerInHistoryServiceVerb);
        }
      }
      else
      {
        verbs.Add(s_registerInHistoryServiceVerb);
      }
      base.UpdateTasksCommandVerbs(controllerToExtend, verbs);
    }
    #endregion

    #region Non public and non internal members
    /// <summary>
    /// A single static verb instance is shared by every controller this extension serves; its Id is
    /// the one tested in DoVerb and IsVerbEnabled.
    /// </summary>
    private static readonly Verb s_registerInHistoryServiceVerb = new Verb(RegisterInHistoryServiceId, Strings.RegisterInHistoryService,
        Strings.RegisterInHistoryServiceDescription, LR.GetIcon("Pen.ico"));

    /// <summary>
    /// Handles the execution of the verb that lets the consumer
    /// register the handled tag in the history server.
    /// </summary>
    /// <param name="controllerToExtend">The host of the verb bearing parent TagHolder.</param>
    /// <returns>Returns true if it completes.</returns>
    private static bool RegisterInHistroryService(ViewController controllerToExtend)
    {
      List<object> selTags;
      MultiSelectionHelper.GetSeletedItems(out selTags, typeof(TagDescriptor));
      // A selection of two or more tags takes the multi-tag path; no selection or a single one
      // falls back to the controller's own model item.
      if (selTags != null && selTags.Count > 1)
      {
        var tags = selTags.ConvertAll(obj => obj as TagDescriptor);
        if (tags.Count > 1)
        {
          // The manager is taken from the first selected tag and used for every builder and for
          // ApplyChanges.
          var histMgr = tags[0].GetService(typeof(IHistoricalManager)) as IHistoricalManager;
          // Each builder is keyed by its position in the selection (0, 1, 2 and so on) and created
          // from the tag's owner node and name.
          IList<KeyValuePair<int, TagHistorySourceBuilder>> builders = new List<KeyValuePair<int, TagHistorySourceBuilder>>(tags.Count);

          int number = 0;
          foreach (var tag in tags)
          {
            builders.Add(new KeyValuePair<int, TagHistorySourceBuilder>(number,
              new TagHistorySourceBuilder(histMgr, (ITaggedObjectTreeNode)tag.Owner.Owner, tag.Name)));
            number++;
          }
          using (var dialog = new EditHistorySourcesForTagDialog(builders))
          {
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
              using (new AutoWaitCursor())
              {
                // What gets applied is read back from the dialog's Builders, in the dialog's
                // order, not from the list passed in.
                var bs = new TagHistorySourceBuilder[dialog.Builders.Count];

                for (int i = 0; i < bs.Length; i++)
                {
                  bs[i] = dialog.Builders[i].Value;
                }

                // All builders are committed in one ApplyChanges call, under a wait cursor on this
                // path.
                TagHistorySourceBuilder.ApplyChanges(histMgr, bs);
              }
            }
          }
       }
      }
      else
      {
        var tag = (TagDescriptor)controllerToExtend.ModelItem;
        var histMgr = tag.GetService(typeof(IHistoricalManager)) as IHistoricalManager;
        // The single-tag path builds one builder directly and applies it without a wait cursor.
        using (var dialog = new EditHistorySourcesForTagDialog(new TagHistorySourceBuilder(histMgr, (ITaggedObjectTreeNode)tag.Owner.Owner, tag.Name)))
        {
          if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
          {
            var bs = new TagHistorySourceBuilder[dialog.Builders.Count];
            for (int i = 0; i < bs.Length; i++)
            {
              bs[i] = dialog.Builders[i].Value;
            }
            TagHistorySourceBuilder.ApplyChanges(histMgr, bs);
          }
        }
      }

      // True is returned on every path, including when the dialog is cancelled.
      return true;
    }
    #endregion
  }
}
