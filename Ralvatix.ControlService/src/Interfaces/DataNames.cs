using Ralvatix.WT.Tools;

namespace Ralvatix.ControlService.Interfaces
{
    /// <summary>
    /// Имена тэгов настроек протоколов (идентификаторы пространства имен WT)
    /// </summary>
    internal static class DataTag
    {
        public const int ProtocolInformation = EDefault.NetworkManager;
    }

    /// <summary>
    /// Имена атрибутов настроек протоколов
    /// </summary>
    internal static class DataAttribute
    {
        public const int IP_Addres = EDefault.Port;
        public const int Name = EDefault.Name;
        public const int UserDeny = EDefault.UserDeny;
        public const int SystemDeny = EDefault.SysDeny;
    }
}
