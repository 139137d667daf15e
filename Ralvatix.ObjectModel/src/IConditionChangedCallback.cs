/*
 * Callback raised when a tag's condition state changes, with a change mask, or when its saved
 * condition changes.
 */
using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel
{
  public interface IConditionChangedCallback
  {
    void OnConditionStateChanged( ITaggedObjectConditionsAccess sender, string tag, string condition, ChangeMask changeMask );
    void OnSavedConditionStateChanged( ITaggedObjectConditionsAccess sender, string tag );
  }
}
