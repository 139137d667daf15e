using System.Collections.Generic;

namespace Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource
{
    /// <summary>
    /// Интерфейс узла иерархической модели: имя, родитель и дочерние узлы.
    /// </summary>
    public interface IHierarchyModelItem<T>
    {
        /// <summary>
        /// Имя узла.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Родительский узел (null у корня).
        /// </summary>
        T Parent { get; }

        /// <summary>
        /// Дочерние узлы.
        /// </summary>
        List<T> Childs { get; }
    }
}
