using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Security;
using System;

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
    /// <summary>
    /// Опции фильтра
    /// </summary>
    public interface IEventsProtocolFilterOptions: ICloneable
    {
        /// <summary>
        /// Имя фильтра
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Идентификатор фильтра
        /// </summary>
        Guid Id { get; set; }
        /// <summary>
        /// Описание фильтра
        /// </summary>
        string Description { get; set; }
        /// <summary>
        /// Фильтр доступен только на чтение
        /// </summary>
        bool IsReadOnly { get; set; }
        /// <summary>
        /// Возвращает true если фильтр содержит параметры требующие диалогов взаимодействия
        /// </summary>
        bool Interactive { get;  }
        /// <summary>
        /// Объеденять ли одинаковые условия этого фильтра с использованием ИЛИ
        /// например собитие
        /// Attribute = 'TagA' && Attribute = 'TagB'
        /// 
        /// можно переписать как 
        /// Attribute = 'TagA' || 'TagB'
        /// </summary>
        bool Unification { get; set; }
        /// <summary>
        /// Режим конструктора
        /// Если этот режим установить то параметры фильтра не сбрасываются
        /// </summary>
        bool DesignMode { get; set; }
        /// <summary>
        /// Условия фильтрации событий
        /// </summary>
        ReorderingCollection<IFilterCondition> Conditions { get; set; }
        /// <summary>
        /// Список объектов безопасности принятых в импорте
        /// </summary>
        SecurityObjectCollection SecurityCollection { get; set; }
        /// <summary>
        /// Параметры фильтра 
        /// </summary>
        FilterParametersInfo Parameters { get; set; }
        /// <summary>
        /// Устанавливает значения параметров фильтра
        /// </summary>
        /// <param name="parameterValues">Значения параметров</param>
        void SetParameterValues(ParameterValue[] parameterValues);
    }
}
