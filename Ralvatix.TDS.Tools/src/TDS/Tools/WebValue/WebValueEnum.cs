/*
 * Value quality levels, serialized by member name through DataContract and EnumMember; Bad is the
 * default.
 */
using System.Runtime.Serialization;

namespace Ralvatix.TDS.Tools.WebValue
{
    [DataContract]
    public enum WebValueEnum
    {
        [EnumMember]
        Bad = 0,
        [EnumMember]
        Uncertain = 0x40,
        [EnumMember]
        Good = 0xC0
    }
}
