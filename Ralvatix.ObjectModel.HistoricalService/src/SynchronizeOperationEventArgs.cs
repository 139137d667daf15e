using System;

namespace Ralvatix.ObjectModel.HistoricalService
{
    /// <summary>
    /// Данные о событии синхронизации трендов
    /// </summary>
    public class SynchronizeOperationEventArgs : EventArgs
    {
        /// <summary>
        /// Данные о событии синхронизации трендов
        /// Инициализирует свойства значениями параметров.
        /// </summary>
        /// <param name="operationName">имя операции синхронизации</param>
        public SynchronizeOperationEventArgs(string operationName)
        {
            // Carries the operation name that synchronization event handlers receive; null is
            // stored unchanged because no check is made here.
            OperationName = operationName;
        }
        /// <summary>
        /// Gets/sets имя операции синхронизации
        /// </summary>
        public string OperationName
        {
            get;set;
        }
    }
}
