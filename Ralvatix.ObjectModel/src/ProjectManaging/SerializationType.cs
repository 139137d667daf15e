/*
 * Serialization target: the project itself, or anything else.
 */
namespace Ralvatix.ObjectModel.ProjectManaging
{
  public enum SerializationType
  {
    Project,
    Other
  }
}
