using System;

namespace DataBase.Tools.WT
{
    /// <summary>
    /// Инструменты работы с хранилищем WatchTower.
    /// </summary>
    public interface IWTStorageTools
    {
        /// <summary>
        /// Преобразование дата-время в формат WatchTower.
        /// </summary>
        /// <param name="dateTime">Дата для преобразования.</param>
        /// <returns>Строка-представление даты в формате WatchTower.</returns>
        string ConvertDateTimeToString(DateTime dateTime);
    }
}
