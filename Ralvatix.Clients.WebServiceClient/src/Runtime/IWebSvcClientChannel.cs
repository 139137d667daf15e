#region Using directives
using Ralvatix.Clients.WebServiceClient.SharedClient;
using System;
#endregion

namespace Ralvatix.Clients.WebServiceClient.Runtime
{
    /// <summary>
    /// Представляет клиентскую сторону канала передачи данных с сервисом, который предоставляет SOAP-операции.
    /// </summary>
    public interface IWebSvcClientChannel : IClientChannelExecuteSync, IClientChannelExecuteAsync, IDisposable
    {
        #region Common properties
        /// <summary>
        /// Фабрика данного канала.
        /// </summary>
        IWebSvcClientChannelFactory Factory { get; }

        /// <summary>
        /// Текущее состоянии канала.
        /// </summary>
        WebSvcCommunicationState State { get; }
        #endregion

        #region Common methods
        /// <summary>
        /// Открывает клиентский канал для обмена сообщениями.
        /// </summary>
        void Open();

        /// <summary>
        /// Закрывает канал с сервисом, оставляя возможными завершение всех текущих
        /// обрабатываемых сообщений.
        /// </summary>
        void Close();

        /// <summary>
        /// Закрывает сеанс обмена сообщениями мгновенно.
        /// </summary>
        void Abort();
        /// <summary>
        /// Определяет доступна ли данная SOAP-операция.
        /// </summary>
        /// <param name="operation">Имя SOAP-операции.</param>
        bool IsMethodExists(string operation);
        #endregion

    }
}
