using System;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
    /// <summary>
    /// Описывает тип для данных об ячейке в таблице
    /// </summary>
    public interface ITableItemInfo
    {
        /// <summary>
        /// Тип ячейки
        /// </summary>
        Type Type { get; }
        /// <summary>
        /// Имя ячейки
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Создает указанную ячейку
        /// </summary>
        /// <returns></returns>
        TableItem Create();
    }
}
