using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage
{
  /// <summary>
  /// Режим доступа к данным хранилища истории
  /// </summary>
  public enum AccessMode
  {
    /// <summary>
    /// None (0) grants no access. Read and Write are separate bits, so ReadWrite is 1 | 2 = 3. A
    /// mode allows reading when (mode &amp; Read) != 0 and writing when (mode &amp; Write) != 0.
    /// The enum has no Flags attribute, but ReadWrite is defined, so the combined value 3 still
    /// prints as ReadWrite. ITrendStorageContainer.Open takes this mode.
    /// </summary>
    None = 0,
    /// <summary>
    /// Только чтение данных.
    /// </summary>
    Read = 1,
    /// <summary>
    /// Только запись данных.
    /// </summary>
    Write = 2,
    /// <summary>
    /// Чтение и записть данных.
    /// </summary>
    ReadWrite = Read | Write
  }

  /// <summary>
  /// Интерфейс определяющий методы доступа к данным хранилища истории
  /// </summary>
  public interface IHistoryDataStorage<T> : IDisposable where T : struct, ITimed
  {
    /// <summary>
    /// Производит запись данных в хранилище.
    /// </summary>
    /// <param name="points">Данные для записи</param>
    void AppendRange(IList<T> points);

    /// <summary>
    /// Производит вставку данных в хранилище.
    /// </summary>
    /// <param name="points">Данные для записи</param>
    void InsertRange(IList<T> points);

    /// <summary>
    /// Производит перезапись данных в хранилище.
    /// </summary>
    /// <param name="points">Данные для перезаписи</param>
    void ReplaceRange(IList<T> points);

    /// <summary>
    /// Производит вставих и перезапись данных в хранилище.
    /// </summary>
    /// <param name="points">Данные для записи</param>
    void InsertReplaceRange(IList<T> points);

    /// <summary>
    /// Производит удаления данных в хранилище.
    /// </summary>
    void RemoveRange(DateTime startTime, DateTime endTime);

    /// <summary>
    /// Производит чтение сырых данных из хранилища.
    /// </summary>
    /// <param name="startTime">Начальное время данных</param>
    /// <param name="endTime">Конечное время данных</param>
    /// <param name="count">Кол-во считываемых данных</param>
    /// <param name="includeBounds">Включать ли значения на границе</param>
    /// <returns>Лист данных</returns>
    IList<T> ReadRaw(DateTime startTime, DateTime endTime, int count, bool includeBounds);

    /// <summary>
    /// Показывает закрыто ли хранилище.
    /// </summary>
    bool IsClosed { get; }

    /// <summary>
    /// Открывает хранилище.
    /// </summary>
    void Open();

    /// <summary>
    /// Очистить хранилище.
    /// </summary>
    void Clear(); 
  
    /// <summary>
    /// Получить идентификатор тренда
    /// </summary>
    string ID { get; }
    
    /// <summary>
    /// Контейнер, в котором хранится данное хранилище истории
    /// </summary>
    ITrendStorageContainer Container { get; }

    /// <summary>
    /// Производит чтение "равномерно-распределенных" исторических данных.
    /// </summary>
    /// <param name="startTime">Начальное время</param>
    /// <param name="endTime">Конечное время</param>
    /// <param name="count">Максимальный размер вырезки</param>
    /// <returns>Лист меток времени</returns>
    List<DateTime> GetNextIntervalStartTimeStamp(DateTime startTime, DateTime endTime, int count, bool includeBounds);
  }
}
