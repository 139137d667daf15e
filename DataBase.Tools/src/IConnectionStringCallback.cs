using System.Collections.Generic;

namespace DataBase.Tools
{
    /// <summary>
    /// Callback для работы со строками подключения
    /// </summary>
    public interface IConnectionStringCallback
    {
        /// <summary>
        /// Получить список из всех DMS для которых имеются реализации DMSFactory.
        /// </summary>
        List<DMSInfo> GetDMSInfo();

        /// <summary>
        /// Создать дополнительный сontrol для взаимодействия с конструктором строк соединения.
        /// </summary>
        /// <param name="dmsName">Имя DMS подключения к которой идет.</param>
        /// <returns>Если реализация возвращает не null, этот контрол будет добавлен к wizard-у.</returns>
        object CreateControlCallback(string dmsName);
    }
}
