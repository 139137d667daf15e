/*
 * Serializable 16-bit codes naming value kinds; the numbering skips 4, 5, 8, 10 and 12, so the
 * codes are not contiguous.
 */
using System;

namespace Ralvatix.TDS.Tools
{
    [Serializable]
    public enum ETypeCode : short
    {
        Empty = 0,
        Object = 1,
        Struct = 2,
        Boolean = 3,
        Byte = 6,
        Int16 = 7,
        Int32 = 9,
        Int64 = 11,
        Single = 13,
        Double = 14,
        Decimal = 15,
        DateTime = 16,
        Guid = 17,
        String = 18
    }   
}
