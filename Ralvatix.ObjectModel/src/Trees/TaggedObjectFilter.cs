namespace Ralvatix.ObjectModel.Trees
{
  using Ralvatix.ObjectModel.ProjectManaging;
  using Ralvatix.Tools;
  using Ralvatix.Tools.ViewControllers;
  using Resources;
  
  /// <summary>
  /// Represents filter used in the Objects ViewController.
  /// </summary>
  [ToolBarOrder(5)]
  [SupportedProject(ProjectTypes.All)]
  public class TaggedObjectFilter : Filter
  {
    /// <summary>
    /// Object Constructor
    /// </summary>
    public TaggedObjectFilter()
      : base(0, Resources.Strings.Objects, Resources.Strings.TaggedObjectFilterTooltipText, LR.GetIcon("TaggedObjectFilter.ico"))
    {
    }
  }
}
