#region Using directives
using System;
#endregion

namespace Ralvatix.Clients.WebServiceClient.Runtime
{
    /// <summary>
    /// Представляет собой фабрику для каналов обмена данных с сервисом.
    /// </summary>
    public interface IWebSvcClientChannelFactory : IDisposable
    {
        /// <summary>
        /// Получает уникальный идентификатор фабрики.
        /// </summary>
        Runtime.FactoryEndpoint Id { get; }
        /// <summary>
        /// Получает состояние фабрики каналов.
        /// </summary>
        WebSvcCommunicationState State { get; }
        /// <summary>
        /// Открывает фабрику каналов.
        /// </summary>
        void Open();
        /// <summary>
        /// Закрывает фабрику каналов.
        /// </summary>
        void Close();
        /// <summary>
        /// Создает и если это необходимо открывает канал заданного типа.
        /// </summary>
        object CreateChannel();
    }
}
