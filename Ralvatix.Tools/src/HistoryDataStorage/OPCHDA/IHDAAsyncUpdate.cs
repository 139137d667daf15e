using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.HistoryDataStorage.OPCHDA
{
  /// <summary>
  /// Определяет асинхронная модификация данных  с источником
  /// </summary>
  public interface IHDAAsyncUpdate<T> where T :struct, ITimed
  {
    #region Insert(Append) methodes...
    /// <summary>
    /// Начинает асинхронную вставку данных
    /// </summary>
    /// <param name="points">Записываемые данные</param>    
    /// <param name="callback">Метод</param>
    /// <param name="state">Состояние</param>
    /// <returns>Результат асинхронного выполнения метода</returns>
    IAsyncResult BeginInsertRange(IList<T> points, AsyncCallback callback, object state);

    /// <summary>
    /// Завершает асинхронную работу с источником с вставкой данных
    /// </summary>
    /// <remarks>
    /// Завершает асинхронное выполнение операции, которая была запущена под объектом, 
    /// интерфейс IAsyncResult которого передается в качестве входного параметраю
    /// </remarks>
    /// <param name="result">Объект асинхронного результата, полученный при запуске методаBeginInsert</param>       
    void EndInsertRange(IAsyncResult result);
    #endregion

    #region Replace methodes...
    /// <summary>
    /// Начинает асинхронную перезапись данных
    /// </summary>
    /// <param name="points">Записываемые данные</param>
    /// <param name="callback">Метод</param>
    /// <param name="state">Состояние</param>
    /// <returns>Результат асинхронного выполнения метода</returns>
    IAsyncResult BeginReplaceRange(IList<T> points, AsyncCallback callback, object state);

    /// <summary>
    /// Завершает асинхронную работу с источником с перезаписью данных
    /// </summary>
    /// <remarks>
    /// Завершает асинхронное выполнение операции, которая была запущена под объектом, 
    /// интерфейс IAsyncResult которого передается в качестве входного параметраю
    /// </remarks>
    /// <param name="result">Объект асинхронного результата, полученный при запуске методаBeginReplace</param>       
    void EndReplaceRange(IAsyncResult result);
    #endregion

    #region InsertReplace methodes...
    /// <summary>
    /// Начинает асинхронную вставку + перезапись данных
    /// </summary>
    /// <param name="points">Записываемые данные</param>
    /// <param name="callback">Метод</param>
    /// <param name="state">Состояние</param>
    /// <returns>Результат асинхронного выполнения метода</returns>
    IAsyncResult BeginInsertReplaceRange(IList<T> points, AsyncCallback callback, object state);

    /// <summary>
    /// Завершает асинхронную работу с источником с вставкой + перезаписью данных
    /// </summary>
    /// <remarks>
    /// Завершает асинхронное выполнение операции, которая была запущена под объектом, 
    /// интерфейс IAsyncResult которого передается в качестве входного параметраю
    /// </remarks>
    /// <param name="result">Объект асинхронного результата, полученный при запуске методаBeginInsertReplace</param>       
    void EndInsertReplaceRange(IAsyncResult result);
    #endregion

    #region Remove methodes...
    /// <summary>
    /// Начинает асинхронное удаление данных
    /// </summary>
    /// <param name="startTime">Время начала удаления</param>
    /// <param name="endTime">Время конца удаления</param>
    /// <param name="callback">Метод</param>
    /// <param name="state">Состояние</param>
    /// <returns>Результат асинхронного выполнения метода</returns>
    IAsyncResult BeginRemoveRange(DateTime startTime, DateTime endTime, AsyncCallback callback, object state);

    /// <summary>
    /// Завершает асинхронную работу с источником с удалением данных
    /// </summary>
    /// <remarks>
    /// Завершает асинхронное выполнение операции, которая была запущена под объектом, 
    /// интерфейс IAsyncResult которого передается в качестве входного параметраю
    /// </remarks>
    /// <param name="result">Объект асинхронного результата, полученный при запуске методаBeginRemove</param>       
    void EndRemoveRange(IAsyncResult result);
    #endregion

  }
}
