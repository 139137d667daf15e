#region Using directives
#endregion

namespace Ralvatix.Clients.WebServiceClient.Runtime
{
    /// <summary>
    /// Определяет коммуникационное состояние для канала.
    /// </summary>
    public enum WebSvcCommunicationState
    {
        /// <summary>
        /// Канал создан, но в данный момент не открыт.
        /// </summary>
        Created = 0,
        /// <summary>
        /// Канал открыт и сообщения могут передаваться по нему.
        /// </summary>
        Opened = 1,
        /// <summary>
        /// Канал закрыт и сообщения более не могут передаваться по нему.
        /// </summary>
        Closed = 2,
        /// <summary>
        /// Канал более не пригоден к передаче информации и не может быть восстановлен.
        /// </summary>
        Faulted = 3,
    }
}
