using System;

namespace Ralvatix.ObjectModel.NotificationManaging.NotificationSms
{
  /// <summary>
  /// One SMS settings group that an SMS notification sends through, named after the group in the
  /// SMS notification service's settings.
  /// </summary>
  [Serializable]
  public class SettingsInfo
  {
    public SettingsInfo(string settingsGroupName)
    {
      SettingsGroupName = settingsGroupName;
    }

    /// <summary>
    /// Name of the settings group of the SMS notification service.
    /// </summary>
    public string SettingsGroupName { get; set; }
  }
}
