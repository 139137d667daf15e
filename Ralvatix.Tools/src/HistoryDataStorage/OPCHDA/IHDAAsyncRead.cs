using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.HistoryDataStorage.OPCHDA
{
  /// <summary>
  /// Определяет асинхронную работу с источником с чтением
  /// </summary>
  public interface IHDAAsyncRead<T> where T : struct, ITimed
  {
    /// <summary>
    /// Начинает асинхронную работу с источником с чтением
    /// </summary>
    /// <param name="startTime">Начальное время</param>
    /// <param name="endTime">Конечнео время</param>
    /// <param name="count">Максимальный размер списка</param>
    /// <param name="includeBounds">Показывает, нужно ли включать значения на границе</param>
    /// <param name="callback">Метод</param>
    /// <param name="state">Состояние</param>
    /// <returns>Результат асинхронного выполнения метода</returns>
    IAsyncResult BeginReadRaw(DateTime startTime, DateTime endTime, int count, 
                          bool includeBounds, AsyncCallback callback, object state);

    /// <summary>
    /// Завершает асинхронную работу с источником с чтением данных
    /// </summary>
    /// <remarks>
    /// Завершает асинхронное выполнение операции, которая была запущена под объектом, 
    /// интерфейс IAsyncResult которого передается в качестве входного параметраю
    /// </remarks>
    /// <param name="result">Объект асинхронного результата, полученный при запуске методаBeginReadRaw</param>       
    /// <returns>Коллекция "сырых" данных</returns>
    IList<T> EndReadRaw(IAsyncResult result);
  }
}
