using Ralvatix.ControlService;
using Ralvatix.Tools;
using Ralvatix.TDS.Tools.CSManager;

namespace DataBase.Tools.WT
{
    /// <summary>
    /// Интерфейс управления данными БД
    /// </summary>
    public interface IDBDataManager
    {
        /// <summary>
        /// Функция для посылки сообщения
        /// </summary>
        SendMessageDelegate SendMessageFunction { get; set; }

        /// <summary>
        /// Строка параметров соединения
        /// </summary>
        string ConnectionString { get; set; }

        /// <summary>
        /// Отправка БД в файл
        /// </summary>
        /// <param name="fileName">имя файла</param>
        /// <param name="clearDB">признак очистки БД</param>
        /// <returns>Результат работы</returns>
        bool WriteDB(string fileName, bool clearDB);

        /// <summary>
        /// Отправка БД в XML файл
        /// </summary>
        /// <param name="fileName">имя файла</param>
        /// <param name="exportEvent">Экспортировать архив событий</param>
        /// <returns>Результат работы</returns>
        bool WriteXML(string fileName, bool exportEvent);
    }
}
