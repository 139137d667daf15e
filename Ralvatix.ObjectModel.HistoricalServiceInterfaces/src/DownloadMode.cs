namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  public enum DownloadMode
  {
    /// <summary>
    /// The values are explicit; persisted settings may depend on them.
    /// </summary>
    OneDay = 0,   // 24 часа
    AllDays = 1,  // За все время проекта
    Points = 2     // Заданное количество точек
  }
}
