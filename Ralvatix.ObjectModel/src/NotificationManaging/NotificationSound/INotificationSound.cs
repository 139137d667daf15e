namespace Ralvatix.ObjectModel.NotificationManaging.NotificationSound
{
  public interface INotificationSound :INotification
  {
    /// <summary>
    /// Время проигрывания звука
    /// </summary>
    int PlayTime
    {
      // How long the sound plays.
      get;
      set;
    }

    /// <summary>
    /// Из словаря востребования
    /// </summary>
    bool FromSeverityDictionary
    {
      get;
      set;
    }

    /// <summary>
    /// Имя файла со звуком
    /// </summary>
    string FileNameSound
    {
      get;
      set;
    }
  }
}
