/*
 * Translates OldTypeCode values into COM variant type codes from
 * System.Runtime.InteropServices.VarEnum, with one case per supported code.
 */
using System;

namespace Ralvatix.TDS.Tools
{
    public class TypeUtilities
    {
        /// <summary>
        /// Integer codes map to variants of matching size: Int16 to VT_I2, Int32 to VT_I4, and Byte
        /// to the unsigned VT_UI1. Single and Double map to VT_R4 and VT_R8. Any code not listed,
        /// including values outside the enum, returns VT_VOID instead of throwing.
        /// </summary>
        public static System.Runtime.InteropServices.VarEnum ConvertEOldTypeCodeToVarEnum(OldTypeCode type)
        {
            switch (type)
            {
                case OldTypeCode.String: return System.Runtime.InteropServices.VarEnum.VT_BSTR;
                case OldTypeCode.Struct: return System.Runtime.InteropServices.VarEnum.VT_RECORD;
                case OldTypeCode.Object: return System.Runtime.InteropServices.VarEnum.VT_BLOB_OBJECT;
                case OldTypeCode.Boolean: return System.Runtime.InteropServices.VarEnum.VT_BOOL;
                case OldTypeCode.Byte: return System.Runtime.InteropServices.VarEnum.VT_UI1;
                case OldTypeCode.Int16: return System.Runtime.InteropServices.VarEnum.VT_I2;
                case OldTypeCode.Int32: return System.Runtime.InteropServices.VarEnum.VT_I4;
                case OldTypeCode.Int64: return System.Runtime.InteropServices.VarEnum.VT_I8;
                case OldTypeCode.Single: return System.Runtime.InteropServices.VarEnum.VT_R4;
                case OldTypeCode.Double: return System.Runtime.InteropServices.VarEnum.VT_R8;
                case OldTypeCode.DateTime: return System.Runtime.InteropServices.VarEnum.VT_DATE;
                case OldTypeCode.Decimal: return System.Runtime.InteropServices.VarEnum.VT_DECIMAL;
                default: return System.Runtime.InteropServices.VarEnum.VT_VOID;
            }
        }
    }
}
