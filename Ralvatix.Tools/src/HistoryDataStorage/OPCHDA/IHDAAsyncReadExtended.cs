using System;
using System.Collections.Generic;
using Ralvatix.Tools.HistoryDataStorage.HDAModifiedData;

namespace Ralvatix.Tools.HistoryDataStorage.OPCHDA
{
    /// <summary>
    /// Определяет асинхронную работу с источником с чтением модифицированных исторических данных
    /// </summary>
    public interface IHDAAsyncReadExtended
    {
        /// <summary>
        /// Начинает асинхронную работу с источником с чтением модифицированных исторических данных
        /// </summary>
        /// <param name="startTime">Начальное время периода времени</param>
        /// <param name="endTime">Конечнео время периода времени</param>
        /// <param name="count">Максимальный размер списка</param>
        /// <param name="callback">Метод</param>
        /// <param name="state">Состояние</param>
        /// <returns>Результат асинхронного выполнения метода</returns>
        IAsyncResult BeginReadModified(DateTime startTime, DateTime endTime, int count, AsyncCallback callback, object state);

        /// <summary>
        /// Завершает асинхронную работу с источником с чтением модифицированных исторических данных
        /// </summary>
        /// <remarks>
        /// Завершает асинхронное выполнение операции, которая была запущена под объектом, 
        /// интерфейс IAsyncResult которого передается в качестве входного параметраю
        /// </remarks>
        /// <param name="result">Объект асинхронного результата, полученный при запуске методаBeginReadModified</param>       
        /// <returns>Лист модифицированных данных</returns>
        IList<ModifiedHistoryData> EndReadModified(IAsyncResult result);
    }
}
