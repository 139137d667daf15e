using System;

namespace Ralvatix.InterfaceProvider {
    using Ralvatix.Tools.PropertyGridCustomize;
    using Ralvatix.Tools.UndoServices;

    /// <summary>
    /// Минимальный интерфейс который должен поддерживать редактор для взаимодействия с флагами,
    /// параметрами, объектами и Undo/Redo.
    /// </summary>
    public interface IEditor {
        /// <summary>
        /// Событие вызываемое тогда, когда объекты в редакторе начинают выбираться.
        /// </summary>
        event EventHandler SelectedItemChanging;

        /// <summary>
        /// Событие вызываемое тогда, когда объекты в редакторе закончили выбираться.
        /// </summary>
        event EventHandler SelectedItemChanged;

        /// <summary>
        /// Метод позволяющий получить выбранный объект.
        /// </summary>
        /// <returns>выбранный в текущий момент объект.</returns>
        object GetSelectedItem(object context);

        /// <summary>
        /// Метод позволяющий получить выбранные объекты.
        /// </summary>
        ComplexObject[] GetSelectedItems(object context);

        /// <summary>
        /// Свойство позволяющее редактору указать предпочтительную политику при выполнении команд/ Undo/Redo.
        /// </summary>
        UndoPolicy SpecialUndoPolicy { get; }

        /// <summary>
        /// Сохраняет последние изменения в редакторе.
        /// </summary>
        void Save();
    }
}
