namespace Ralvatix.SCADA.WebControl.Lib.Alarms
{
    /// <summary>
    /// Тип узла тревоги
    /// </summary>
    public enum AlarmNodeType
    {
        /// <summary>
        /// Проект
        /// </summary>
        Project,

        /// <summary>
        /// Элемент проекта (Компонент, Тег и прочее)
        /// </summary>
        ProjectItem,

        /// <summary>
        /// Узел объектного дерева (для тегов)
        /// </summary>
        ObjectTreeNode,

        /// <summary>
        /// Аварийный тег
        /// </summary>
        Tag,

        /// <summary>
        /// Условие аварии
        /// </summary>
        Alarm
    }
}
