using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.HistoryDataStorage.OPCHDA
{
  /// <summary>
  /// Определяет синхронную работу с источником с чтением данных
  /// </summary>
  public interface IHDASyncRead<T> where T : struct, ITimed
  {
    /// <summary>
    /// Производит чтение "сырых" исторических данных
    /// </summary>
    /// <param name="startTime">Начальное время</param>
    /// <param name="endTime">Конечное время</param>
    /// <param name="count">Максимальный размер вырезки</param>
    /// <param name="includeBounds">Показывает, нужно ли включать значения на границе</param>
    /// <returns>Лист данных</returns>
    IList<T> ReadRaw(DateTime startTime, DateTime endTime, int count, bool includeBounds);

    /// <summary>
    /// Производит чтение "равномерно-распределенных" исторических данных.
    /// </summary>
    /// <param name="startTime">Начальное время</param>
    /// <param name="endTime">Конечное время</param>
    /// <param name="count">Максимальный размер вырезки</param>
    /// <returns>Лист данных</returns>
    List<DateTime> GetNextIntervalStartTimeStamp(DateTime startTime, DateTime endTime, int count, bool includeBounds);
  }
}
