/*
 * Project item lifecycle states, numbered from Stopping = 0 to Runtime = 7.
 */
namespace Ralvatix.ObjectModel.ProjectManaging
{
  public enum ProjectItemState : int
  {
    Stopping = 0,
    Clearing,
    DesignTime,
    BeforeCreating,
    Creating,
    Binding,
    Starting,
    Runtime
  }
}
