using Ralvatix.SCADA.WebControl.Lib.Alarms;

namespace Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource
{
    /// <summary>
    /// Интерфейс, описывающий стандартные методы элемента тревог
    /// </summary>    
    internal interface IAlarmModelItem<T> : IHierarchyModelItem<T>
    {
        /// <summary>
        /// Задает или возвращает тип используемого источника
        /// </summary>
        AlarmNodeType NodeType { get; set; }
        
        /// <summary>
        /// Задает или возвращает информацию об используемом источнике
        /// </summary>
        AlarmNodeInfo NodeInfo { get; set; }
    }
}
