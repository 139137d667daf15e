/*
 * Returns true or false for a tag name and condition name pair.
 */
namespace Ralvatix.ObjectModel.ConditionManaging
{
  public delegate bool CheckConditionAccess( string tag, string condition );
}
