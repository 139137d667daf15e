using System;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources.Design
{
    /// <summary>
    /// Параметры события "Выделенные атрибуты изменились"
    /// </summary>
    class GTTSelectedAttributesChangedEventArgs: EventArgs
    {
        /// <summary>
        /// Создать объект.
        /// </summary>
        public GTTSelectedAttributesChangedEventArgs( bool isSelected)
        {
            // Only the selection flag travels with the event; handlers must find which attributes
            // changed from the sender.
            IsSelected = isSelected;
        }

        /// <summary>
        /// Атрибут "выделен"
        /// </summary>
        public readonly bool IsSelected;
    }
}
