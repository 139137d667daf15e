using System.Runtime.Serialization;

namespace Ralvatix.TDS.Tools.WebValue
{
    /// <summary>
    /// Values are quality bytes: Bad is zero, Uncertain 0x40 and Good 0xC0, so a default value
    /// reads as Bad.
    /// </summary>
    [DataContract]
    public enum WebValueEnum
    {
        [DataMember]
        Bad = 0,
        [DataMember]
        Uncertain = 0x40,
        [DataMember]
        Good = 0xC0
    }
}
