namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers
{
    using System;
    using System.Collections.Generic;
    using Ralvatix.SCADA.WebControl.Lib.Events;

    /// <summary>Расширение для <see cref="EventFilterDescriptor"/>.</summary>
    internal static class EventFilterDescriptorExtensions
    {
        #region Methods

        /// <summary>Выполнение класса для каждого объекта.</summary>
        /// <param name="items">Коллекция фильтров описания событий.</param>
        /// <param name="action">Делегат связанный с выполняемой функцией.</param>
        public static void ForEach(this IEnumerable<EventFilterDescriptor> items, Action<EventFilterDescriptor> action)
        {
            new List<EventFilterDescriptor>(items).ForEach(action);
        }

        #endregion
    }
}
