using Ralvatix.ControlService;


namespace Ralvatix.ControlService.Interfaces
{
    /// <summary>
    /// Интерфейс для манагера сетевых объектов
    /// </summary>
    public interface INetworkManager
    {
        /// <summary>
        /// Информация о протоколе TCP
        /// </summary>
        SProtocolInfo TCPProtocol { get; set; }
        /// <summary>
        /// Информация о протоколе HTTP
        /// </summary>
        SProtocolInfo HTTPProtocol { get; set; }
    }
}
