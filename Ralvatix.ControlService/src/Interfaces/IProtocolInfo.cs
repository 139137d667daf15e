namespace Ralvatix.ControlService.Interfaces
{
    /// <summary>
    /// Интерфейс представляющий информацию о протоколе
    /// </summary>
    public interface IProtocolInfo
    {
        /// <summary>
        /// Информация об объекте
        /// </summary>
        string ObjectInfo { get; set; }
        /// <summary>
        /// Номер сетевого порта
        /// </summary>
        int IPPort { get; set; }
        /// <summary>
        /// User and system use are separate flags, so a port can be marked for both at once.
        /// </summary>
        bool IsUserUse { get; set; }
        bool IsSystemUse { get; set; }

    }
}
