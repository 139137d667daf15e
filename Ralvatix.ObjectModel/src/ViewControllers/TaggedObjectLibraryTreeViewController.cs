using System;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.ViewControllers
{
  /// <summary>
  /// Defines a view controller for objects.
  /// </summary>
  public class TaggedObjectLibraryTreeViewController : TaggedObjectHolderTreeNodeViewController
  {
    #region Public Overriden fields

    #region Owner

    /// <summary>
    /// Gets the model items owner.
    /// </summary>
    public override object ModelItemOwner
    {
      // Throws InvalidCastException if the model item does not implement IProjectItemBoundObject.
      get { return ((IProjectItemBoundObject) ModelItem).ProjectItem; }
    }

    #endregion

    #region SmallIconIndex

    /// <summary>
    /// Gets the small icon index relative to the value returned by the <link ObjectViewController.GetSmallIcons method, SmallIcons> method.
    /// </summary>
    /// <value>A zero=based index into a container of small icons. Default value is -1, representing the controller has not small icon assigned.</value>
    public override int SmallIconIndex
    {
      get
      {
        return DefaultSmallIconIndex;
      }
    }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>Name of the controller.</value>
    public override string Name
    {
      get { return Strings.Objects; }
      // The name is fixed; assignments are ignored.
      set { }
    }

    #endregion

    protected override ObjectTreeNode ModelItemAsObjectTreeNode
    {
      // The model item is the whole tree, so node operations work on its root.
      get { return ((ObjectTree)ModelItem).RootNode; }
    }
    #endregion

    #region protected methods

    /// <summary>
    /// Gets a value indicating whether IsVerbEnabled returns true.
    /// </summary>
    /// <param name="verb">The verb to query.</param>
    /// <returns><b>true</b> if IsVerbEnabledImpl is enabled;<b>false</b> otherwise.</returns>
    protected override bool IsVerbEnabledImpl(Verb verb)
    {
      if(verb == null)
        throw new ArgumentNullException("verb", Strings.ArgumentNull);

      // The library root cannot be deleted, whatever the base controller allows.
      if(verb.Id == DeleteVerbId)
        return false;

      return base.IsVerbEnabledImpl(verb);
    }

    protected override void InitializePrototype()
    {
      // Registers the icon before the base prototype setup runs.
      DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon("Folder.ico"));
      base.InitializePrototype();
    }
    #endregion
  }
}
