using System;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources.Design
{
    /// <summary>
    /// Параметры события "Изменилось имя группы настроек в библиотеке"
    /// </summary>
    class GTTLibrarySettingsGroupNameChangedEventArgs: EventArgs
    {
        /// <summary>
        /// Создать объект.
        /// </summary>
        public GTTLibrarySettingsGroupNameChangedEventArgs(CollectionChangeAction action, string oldName, string newName)
        {
            Action = action;
            OldName = oldName;
            NewName = newName;
        }

        /// <summary>
        /// One event type covers adding, removing and renaming groups, so OldName or NewName may be
        /// meaningless depending on this action.
        /// </summary>
        public readonly CollectionChangeAction Action;
        public readonly string OldName;
        public readonly string NewName;
    }
}
