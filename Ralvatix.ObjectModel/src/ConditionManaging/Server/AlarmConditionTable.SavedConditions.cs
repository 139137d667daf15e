using System;
using System.Collections.Generic;

using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel.ConditionManaging.Server
{
  /// <summary>
  /// Saved (inactive, unacknowledged) conditions are kept in the server's runtime store by
  /// TaggedObjectRuntime; a client's table keeps none and saves none.
  /// </summary>
  internal partial class AlarmConditionTable
  {
    #region IDirectConditionsAccess (saved conditions)

    public void SaveLastCondition(string tag, IAlarmLogItem сonditionLogItem)
    {
      throw new NotSupportedException(Strings.NotSupportedInRemoteMode);
    }

    public void SaveLastConditionFromMaster(string tag, IAlarmLogItem сonditionLogItem)
    {
      throw new NotSupportedException(Strings.NotSupportedInRemoteMode);
    }

    public List<IAlarmLogItem> GetSavedConditions()
    {
      return new List<IAlarmLogItem>();
    }

    public IAlarmLogItem GetSavedConditionById(Guid alarmLogItemId)
    {
      return null;
    }

    #endregion
  }
}
