using System;

namespace Ralvatix.Tools.HistoryDataStorage.TrendProcessing.Tasks
{
  /// <summary>
  /// A task is itself an IAsyncResult, so it can be returned from a Begin method and passed to the
  /// matching End.
  /// </summary>
  public interface IStorageTask : IAsyncResult
  {
    /// <summary>
    /// Возвращает ID хранилища, который выполняет задачу
    /// </summary>
    string StorageID { get;  }

    /// <summary>
    /// Возвращает или устанавливает метод, который будет вызван при нотификации о выполнении мгновеннойзаписи
    /// </summary>
    AsyncCallback CallbackMethod { get; set; }

    /// <summary>
    /// Выполняет задачу
    /// </summary>
    void Execute();

    /// <summary>
    /// Количество переданных точке задаче
    /// </summary>
    int PointsCount { get; }
  }
}
