using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.HistoryDataStorage.HDAModifiedData
{
    /// <summary>
    /// Интрфейс определяет чтение модифицированных исторических данных.
    /// </summary>
    internal interface IModifiedDataReader
    {
        /// <summary>
        /// Производит чтение модифицированных сырых данных с начала в конец с кол-вом count.
        /// </summary>
        /// <param name="startTime">Начальное время чтения</param>
        /// <param name="endTime">Конечное время чтения</param>
        /// <param name="count">Кол-во значений</param>
        /// <returns>Лист модифицированных данных</returns>
        IList<ModifiedHistoryData> Read(DateTime startTime, DateTime endTime, int count);
    }

    /// <summary>
    /// Интерфейс для чтения и записи модифицированных исторических данных.
    /// <remarks>
    /// ВНИМАНИЕ. Все методы интерфейса должны быть синхронны.
    /// </remarks>
    /// </summary>
    internal interface IModifiedHistoryDataStorage : IDisposable
    {
        /// <summary>
        /// Открывает хранилище
        /// </summary>
        void Open();

        /// <summary>
        /// Производит чтение модифицированных сырых данных с начала в конец с кол-вом count.
        /// </summary>
        /// <param name="startTime">Начальное время чтения</param>
        /// <param name="endTime">Конечное время чтения</param>
        /// <param name="count">Кол-во значений</param>
        /// <returns>Лист модифицированных данных</returns>
        IList<ModifiedHistoryData> Read(DateTime startTime, DateTime endTime, int count);

        /// <summary>
        /// Производит запись модифицированных данных
        /// </summary>
        /// <param name="modifiedData">Лист модифицированных данных</param>
        void Write(IList<ModifiedHistoryData> modifiedData);

        /// <summary>
        /// Очистить модифицированные данные
        /// </summary>
        void Clear();

        /// <summary>
        /// Проверяет закрыто ли хранилище.
        /// </summary>
        bool IsClosed { get; }
    }
}
