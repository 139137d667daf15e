using System;
using System.Diagnostics;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Runtime.Transaction
{
    /// <summary>
    /// Контекст вызова метода операции
    /// </summary>
    internal class WebSvcTransaction
    {
        /// <summary> Конструктор класса </summary>
        /// <param name="operation">Операция</param>
        /// <param name="transactionId">Id транзакции</param>
        /// <param name="userState">Произвольный объект, ассоциированный с транзакцией, пользовательские данные при отмене запроса</param>
        public WebSvcTransaction(IWebSvcRuntimeOperation operation, int transactionId, object userState) : this(operation, transactionId, userState, false)
        {
        }

        /// <summary> Конструктор класса </summary>
        /// <param name="operation">Операция</param>
        /// <param name="transactionId">Id транзакции</param>
        /// <param name="userState">Произвольный объект, ассоциированный с транзакцией, пользовательские данные при отмене запроса</param>
        /// <param name="isSync">Признак того, что транзакция привязана к синхронному запросу</param>
        public WebSvcTransaction(IWebSvcRuntimeOperation operation, int transactionId, object userState, bool isSync)
        {
            // The check happens before the cast. A non-null operation that is not a
            // WebSvcRuntimeOperation throws InvalidCastException.
            Constraints.CheckNotNull(operation, "operation");
            Operation = (WebSvcRuntimeOperation)operation;
            TransactionId = transactionId;
            // userState is stored as Cookie without being copied or checked, and it may be null.
            Cookie = userState;
            // IsSync decides whether the trace entries name the native method or the Begin/End
            // methods.
            IsSync = isSync;
        }

        /// <summary>
        /// Операция к которой относится транзакция
        /// </summary>
        public WebSvcRuntimeOperation Operation { get; private set; }

        /// <summary>
        /// Id транзакции
        /// </summary>
        public int TransactionId { get; private set; }

        /// <summary>
        /// Произвольный объект, ассоциированный с транзакцией, пользовательские данные при отмене запроса
        /// </summary>
        public object Cookie { get; private set; }

        /// <summary>
        /// Признак того, что транзакция привязана к синхронному запросу.
        /// </summary>
        public bool IsSync { get; private set; }

        /// <summary>
        /// Запрос отменен
        /// </summary>
        public bool Canceled { get; internal set; }

        /// <summary>
        /// Ошибка
        /// </summary>
        public Exception Error { get; internal set; }

        /// <summary>
        /// Секундомер для замера времени выполнения транзакций
        /// </summary>
        public Stopwatch Watch { get; internal set; }
    }
}
