/*
 * Kind of a single project item: normal or library.
 */
namespace Ralvatix.ObjectModel.ProjectManaging
{
  public enum ProjectItemType
  {
    Normal = 0,
    Library = 1
  }
}
