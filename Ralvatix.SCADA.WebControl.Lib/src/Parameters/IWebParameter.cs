using System;
using System.Data;

namespace Ralvatix.SCADA.WebControl.Lib.Parameters
{
    /// <summary>
    /// Описывает необходимые методы для задания параметра
    /// </summary>
    public interface IWebParameter
    {
        /// <summary>
        /// Имя параметра
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Отображаемое имя параметра
        /// </summary>
        string VisibleName { get; }
        /// <summary>
        /// Идентификатор параметра
        /// </summary>
        Guid Id { get; }
        /// <summary>
        /// Параметр имеет множественный ввод
        /// </summary>
        bool IsMultivalue { get; }
        /// <summary>
        /// Допустимые значения
        /// </summary>
        DataTable AvailableValue { get; }
        /// <summary>
        /// Значение по умолчанию
        /// </summary>
        object DefaultValue { get; }
        /// <summary>
        /// Текущее значение
        /// </summary>
        object Value { get; set; }
        /// <summary>
        /// Тип параметра
        /// </summary>
        Type DataType { get; }
        /// <summary>
        /// Параметр не должен отображатьсяв прве параметров
        /// </summary>
        bool Hidden { get; }
        /// <summary>
        /// Задает состояние - привязан тег к атрибуту реального компонента или нет
        /// </summary>
        bool IsBinded { get; }
    }
}
