using System;
using System.Collections.Generic;
using Ralvatix.Tools.HistoryDataStorage.HDAModifiedData;

namespace Ralvatix.Tools.HistoryDataStorage.OPCHDA
{
    /// <summary>
    /// Определяет синхронную работу с источником с чтением модифицированных исторических данных
    /// </summary>
    public interface IHDASyncReadExtended
    {      
        /// <summary>
        /// Производит чтение модифицированных "сырых" исторических данных
        /// </summary>
        /// <param name="startTime">Начальное время</param>
        /// <param name="endTime">Конечное время</param>
        /// <param name="count">Максимальный размер вырезки</param>
        /// <returns>Лист данных</returns>
        IList<ModifiedHistoryData> ReadModified(DateTime startTime, DateTime endTime, int count);
    }
}
