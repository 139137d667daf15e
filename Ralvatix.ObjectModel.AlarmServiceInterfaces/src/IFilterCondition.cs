using Ralvatix.Tools.Parameters;
using System;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
    /// <summary>
    /// Интерфейс описывает фильтры по событиям
    /// </summary>
    public interface IFilterCondition : IEventNotificationFilter, ICloneable
    {
        /// <summary>
        /// Название поля
        /// </summary>
        string Attribute { get; }
        /// <summary>
        /// Идентификатор условия фильтра
        /// </summary>
        Guid Id { get; set; }
        /// <summary>
        /// Описание
        /// </summary>
        string Description { get; }
        /// <summary>
        /// Идентификаторы параметров которые используются условием фильтра
        /// </summary>
        Guid[] ParameterIDs { get; set; }
        /// <summary>
        /// Возвращает true если условие фильтра содержит параметры
        /// </summary>
        bool IsParametrized { get; }
        /// <summary>
        /// Возвращает текстовое описание условия фильтра
        /// </summary>
        /// <param name="parameters">Параметры условия</param>
        /// <returns>Текстовое описание условия фильтра</returns>
        string GetDescription(IParameterDescriptor[] parameters);
        /// <summary>
        /// Возвращает тип условия фильтра
        /// </summary>
        /// <returns>Тип условия фильтра</returns>
        ColumnType GetFilterConditionType();
        /// <summary>
        /// Возвращает true если условие фильтра является интерактивным
        /// </summary>
        /// <returns>true если условие фильтра является интерактивным</returns>
        bool IsInteractive();
        /// <summary>
        /// Формирует Control для определения значения условия фильтра параметров события
        /// </summary>
        /// <param name="manager">Интерфейс к менеджеру журнала событий</param>
        /// <param name="controlWidth">Ширина контрола</param>
        /// <param name="parameters">Список используемых параметров</param>
        /// <returns>Control для определения значения условия фильтра</returns>
        Control GetFilterConditionControl(IAlarmManager manager, int controlWidth, IParameterDescriptor[] parameters);
        /// <summary>
        /// Устанавливает значения параметров условия фильтра
        /// </summary>
        /// <param name="parameterValues">Список параметров и их значения</param>
        void SetValueParameters(ParameterValue[] parameterValues);
        /// <summary>
        /// Возвращает тип параметра объекта в неконтекстном виде
        /// </summary>
        /// <returns>Тип значения параметра</returns>
        Type GetStandardParameterValueType();
    }
}
