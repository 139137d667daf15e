namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
    /// <summary>
    /// Опции экспорта журнала
    /// </summary>
    public interface IEventsProtocolFileExportOptions
    {
        /// <summary>
        /// Имя опции экспорта
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Описание опции экспорта
        /// </summary>
        string Description { get; set; }

        // экспорт

        /// <summary>
        /// Каталог в котором последние файлы экспорта журнала
        /// </summary>
        string ExportFolder { get; set; }
        /// <summary>
        /// Формат выходного файла журнала
        /// </summary>
        ExportFileFormats OutputFormat { get; set; }
        /// <summary>
        /// Шаблон для формирования имени выходного файла
        /// </summary>
        string FileNameTemplate { get; set; }
        /// <summary>
        /// Печатать заголовок на новых страницах
        /// </summary>
        bool PrintHeaderOnPages { get; set; }
        /// <summary>
        /// Использовать подсветку для событий
        /// </summary>
        bool IsColoringEvents { get; set; }
        /// <summary>
        /// Настройки отображения полей событий
        /// </summary>
        ColumnPrintSettings[] ColumnsSettings { get; set; }
    }
}
