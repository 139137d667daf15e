using System.Drawing.Printing;

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
    /// <summary>
    /// Параметры печати журнала
    /// </summary>
    public interface IEventsProtocolPrintOptions
    {
        /// <summary>
        /// Имя опции печати
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Описание опции печати
        /// </summary>
        string Description { get; set; }

        // печать
        /// <summary>
        /// Настройки принтера
        /// </summary>
        PrinterSettings PrinterSettings { get; set; }
        /// <summary>
        /// Настройки страницы
        /// </summary>
        PageSettings PageSettings { get; set; }
        /// <summary>
        /// Печатать заголовок на новой странице
        /// </summary>
        bool PrintHeaderOnPages { get; set; }
        /// <summary>
        /// Печатать номер страниц
        /// </summary>
        bool PrintPageNumbers { get; set; }
        /// <summary>
        /// Печатать в чере-белом варианте
        /// </summary>
        bool PrintInGrayScale { get; set; }
        /// <summary>
        /// Настройки отображения полей событий
        /// </summary>
        ColumnPrintSettings[] ColumnsSettings { get; set; }
    }
}
