/*
 * Script hook that receives a tag attribute's old and new values together with the alarm condition
 * to check.
 */
using Ralvatix.Tools;


namespace Ralvatix.ObjectModel.ConditionManaging.ConditionScriptHandlers
{
  #region IConditionScript

  public interface IConditionScript
  {
    void CheckConditionState( ITaggedObjectDataAccess dataAccess, string tag, string attributeName, AttributeValue oldValue, AttributeValue newValue, AlarmCondition condition );
  }
  #endregion
}
