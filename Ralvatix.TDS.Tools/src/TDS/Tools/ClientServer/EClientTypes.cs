 /*
  * Other's value 0x3 equals Client | Server bitwise, and Disconnect uses the separate bit 0x4.
  */
 using Ralvatix.TDS.Tools;

namespace Ralvatix.TDS.Tools.ClientServer
{
    public enum EClientTypes
    {
        Client = 0x1,
        Server = 0x2,
        Other = 0x3,
        Disconnect = 0x04,
    }
}
