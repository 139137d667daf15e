namespace Ralvatix.ObjectModel.Binding
{
  /// <summary>
  /// Marks the binders whose value lives at project item level rather than in an object.
  /// </summary>
  public interface IProjectItemBinder
  {
  }
}
