/*
 * Marks a persistence pass as loading, value 0, or saving, value 1.
 */
namespace Ralvatix.ObjectModel.ProjectManaging
{
  public enum PersistenceProcessType
  {
    Loading=0,
    Saving
  }
}
