/*
 * Presents a history source in the tree view and maps its verbs to actions on the historical
 * manager that owns it. ModelItemOwner finds that manager through the current project and the
 * source node's project item. The enablement checks and each verb handler look the manager up
 * again on every call instead of storing it. Delete goes through the IHistoricalManager interface,
 * while Clear and manual loading need the concrete HistoricalManager in design mode and open a
 * confirmation box or a modal preview form.
 */
namespace Ralvatix.ObjectModel.HistoricalService.ViewControllers
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Windows.Forms;

  using Ralvatix.ObjectModel.HistoricalService.Resources;
  using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
  using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;
  using Ralvatix.ObjectModel.ProjectManaging;
  using Ralvatix.Tools;
  using Ralvatix.Tools.ViewControllers;
  using Ralvatix.Tools.Logging;

  /// <summary>
  /// View controller for history source object.
  /// </summary>
  internal class HistorySourceViewController : ViewController
  {
    #region Public and internal members

    /// <summary>
    /// Edit verb Id.
    /// </summary>
    public static readonly Guid EditVerbId = new Guid("{7B83AAC9-86F2-484E-9BCD-6E3897B4BAF3}");

    /// <summary>
    /// Show verb Id.
    /// </summary>
    public static readonly Guid ShowVerbId = new Guid("{9F00EB55-982C-4C5A-A81B-1A299DE7AD3E}");

    /// <summary>
    /// Clear verb Id.
    /// </summary>
    private static readonly Guid ClearVerbId = new Guid(" {88F511E3-5286-490b-BBBE-B2055E687FC9}");

    /// <summary>
    /// Manually load history data verb Id.
    /// </summary>
    private static readonly Guid ManuallyLoadHistoryVerbId = new Guid("{9BA0F867-1D5D-4418-B510-B2A7A472979D}");

    /// <summary>
    /// Gets default Guid of verb.
    /// </summary>
    public override Guid DefaultVerb
    {
      // Edit is the default verb, but DoVerbImpl has no branch for it, so running it is left to
      // the base controller.
      get { return EditVerbId; }
    }

    /// <summary>
    /// Gets history source.
    /// </summary>
    public HistorySource HistorySource
    {
      get { return (HistorySource)this.ModelItem; }
    }

    /// <summary>
    /// Gets or sets friendly name for history source object.
    /// </summary>
    public override string Name
    {
      get
      {
        // Built from the node's saved hint path, tag and attribute; for example, hint path
        // Plant/Line1, tag T1 and attribute Value give Plant/Line1:T1.Value.
        return string.Format("{0}:{1}.{2}", HistorySource.Node.SavedHintPath, this.HistorySource.Tag,
          this.HistorySource.Attribute);
      }
      // The name is always derived from the source, so any assigned value is discarded.
      set { }
    }

    /// <summary>
    /// Gets parent history source holder model.
    /// </summary>
    public override object ModelItemOwner
    {
      get
      {
        // Returns null when no project is open or the project has no item under the node's
        // ProjectItemId; otherwise it returns whatever the item supplies as its IHistoricalManager
        // service.
        Project project = Project.Instance;
        if (project == null)
        {
          return null;
        }
        IProjectItem projItem = project.ProjectItems[HistorySource.Node.ProjectItemId];
        if (projItem == null)
        {
          return null;
        }
        return projItem.GetService(typeof(IHistoricalManager));
      }
    }

    #endregion

    #region Non public and non internal members

    /// <seealso cref="Ralvatix.Tools.ViewControllers.ViewController.IsVerbEnabledImpl(Ralvatix.Tools.Verb)"/>
    protected override bool IsVerbEnabledImpl(Verb verb)
    {
      if (verb == null)
      {
        throw new ArgumentNullException("verb", Strings.ArgumentNull);
      }
      // Edit and Delete depend only on whether the model item is read-only.
      if (verb.Id == EditVerbId || verb.Id == DeleteVerbId)
      {
        return !this.IsModelItemReadOnly;
      }
      if (verb.Id == ClearVerbId)
      {
        // Clear needs the owner to be the concrete HistoricalManager in design mode; any other
        // owner, including null, disables it.
        var history = this.ModelItemOwner as HistoricalManager;
        return !IsModelItemReadOnly && (history != null && history.IsDesignMode);
      }
      if (verb.Id == ManuallyLoadHistoryVerbId)
      {
        // Same rule as Clear, so both task verbs are enabled or disabled together.
        var history = this.ModelItemOwner as HistoricalManager;
        return !IsModelItemReadOnly && (history != null && history.IsDesignMode);
      }
      if (verb.Id == CopyToBufferVerbId)
      {
        // Copying this item to the buffer is always disabled.
        return false;
      }
      return base.IsVerbEnabledImpl(verb);
    }

    /// <seealso cref="Ralvatix.Tools.ViewControllers.ViewController.DoVerbImpl(Guid)"/>
    protected override void DoVerbImpl(Guid verbId)
    {
      // Delete, Clear and manual load are handled here and return early; every other verb id, Edit
      // included, goes to the base implementation.
      if (verbId == DeleteVerbId)
      {
        this.DoDeleteHistorySourceVerb();
        return;
      }
      if (verbId == ClearVerbId)
      {
        this.DoClearVerb();
        return;
      }

      if (verbId == ManuallyLoadHistoryVerbId)
      {
        this.DoManuallyLoadHistoryVerb();
        return;
      }
      base.DoVerbImpl(verbId);
    }

    /// <seealso cref="Ralvatix.Tools.ViewControllers.ViewController.InitializePrototype()"/>
    protected override void InitializePrototype()
    {
      this.DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon("Pen.ico"));

      // Both task verbs are created without icons and added in this order, manual load before
      // clear.
      this.OriginalTasksCommandVerbs.Add(new Verb(ManuallyLoadHistoryVerbId, Strings.ManuallyLoadHistoryVerb,
        Strings.ManuallyLoadHistoryVerbDescription, null));
      
      this.OriginalTasksCommandVerbs.Add(new Verb(ClearVerbId, Strings.ClearVerb,
        Strings.ClearVerbDescription, null));
    }

    /// <summary>
    /// Removes of the history source object from history source holder.
    /// </summary>
    private void DoDeleteHistorySourceVerb()
    {
      // If no owning manager can be resolved, an InvalidOperationException is raised rather than
      // the delete being skipped silently.
      IHistoricalManager histMgr = ModelItemOwner as IHistoricalManager;
      if (histMgr == null)
      {
        throw new InvalidOperationException(Strings.Item_cannot_remove);
      }
      histMgr.HistorySources.Remove(HistorySource);
    }

    /// <summary>
    /// Called clear verb.
    /// </summary>
    private void DoClearVerb()
    {
      HistoricalManager histMgr = ModelItemOwner as HistoricalManager;
      if (histMgr == null)
      {
        throw new InvalidOperationException(Strings.PenCannotClear);
      }
      // Data is cleared only after the user answers Yes; No leaves everything unchanged and raises
      // nothing.
      if (MessageBox.Show(Strings.ClearDataQuestion, Strings.ClearVerb, MessageBoxButtons.YesNo,
        MessageBoxIcon.Question) == DialogResult.Yes)
      {
        // The manager clears a batch of sources, so this one source is wrapped in a one-element
        // list.
        histMgr.ClearDataHistorySources(new List<IHistorySource> { this.HistorySource });
      }
    }

    /// <summary>
    /// Manually loads history data.
    /// </summary>
    private void DoManuallyLoadHistoryVerb()
    {
      var histMgr = ModelItemOwner as HistoricalManager;
      if (histMgr == null)
      {
        throw new InvalidOperationException(Strings.PenCannotGetData);
      }
      // The load and delete helpers are both bound to this source and the same manager, and the
      // preview form works through them.
      var loadHelper = new HistorySourceLoadHistoryHelper(this.HistorySource, histMgr);
      IPointDeleteFromHistoryHelper deleteHelper = new HistorySourcePointDeleteHistoryHelper(this.HistorySource, histMgr);

      // The form is shown modally and disposed by the using block once it closes; its dialog
      // result is not examined.
      using (var ex = new PreviewHistoryFormExReserve(loadHelper, deleteHelper, false))
      {
        ex.ShowDialog();
      }
    }

    #endregion
  }
}
