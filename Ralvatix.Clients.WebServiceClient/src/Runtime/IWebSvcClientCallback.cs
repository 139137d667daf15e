#region Using directives
#endregion

namespace Ralvatix.Clients.WebServiceClient.Runtime
{
    /// <summary>
    /// Представляет средство для работы с объектом, вызываемым платформой WCF
    /// при окончании выполнения асинхронной операции.
    /// </summary>
    public interface IWebSvcClientCallback
    {
        /// <summary>
        /// Асинхронный контракт для каждой операции использует функцию обратного вызова.
        /// Для всех сгенерированных операций в данной функции только происходит сохранение результатов.
        /// </summary>
        /// <param name="transactionId">Дескриптор завершения этой операции.</param>
        /// <param name="parameters">Выходные параметры операции.</param>
        /// <param name="result">Результат выполнения.</param>
        int OnAsyncRunSyncMethodComplete(int transactionId, object[] parameters, object result);
        /// <summary>
        /// Асинхронный контракт для каждой операции использует функцию обратного вызова.
        /// Для всех сгенерированных операций в данной функции происходит завершалка.
        /// </summary>
        /// <param name="transactionId">Дескриптор завершения этой операции.</param>
        /// <param name="outputParameters">Выходные параметры операции.</param>
        /// <param name="result">Результат выполнения.</param>
        int OnAsyncRunAsyncMethodComplete(int transactionId, object[] outputParameters, object result);
    }
}
