/*
 * Project notification: a named object that can be enabled or disabled, copies settings from
 * another notification through CloneData, and reacts to alarm condition changes in OnNotify.
 */
using System;

using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Scripting;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.NotificationManaging.NotificationEmail;


namespace Ralvatix.ObjectModel.NotificationManaging
{
  /// <summary>
  /// Интерфейс проектного уведомления
  /// </summary>
  public interface INotification : IProjectItemBoundObject, INamed, IServiceProvider, IArgumentHolder2, IArgumentHolder, IReadOnlyState
  {
    event System.ComponentModel.PropertyChangedEventHandler NameChanged;
    event EventHandler PropertyChanged;

    bool Enabled
    {
      set;
      get;
    }

    void CloneData(INotification notification);
    /// <summary>
    /// Receives the condition, the full name of the changed object, the tag and condition names,
    /// and the change mask.
    /// </summary>
    void OnNotify( IAlarmCondition alarmCondition,  string changedObjectFullName, string tag, string condition, ChangeMask changeMask );
  }
}
