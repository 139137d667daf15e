using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace interop.adodb
{
    /// <summary>
    ///   <para> Represents a parameter or argument associated with a Command object based on a parameterized query or stored procedure.</para>
    /// </summary>
    [ComImport, Guid("0000050C-0000-0010-8000-00AA006D2EA4"), TypeLibType(TypeLibTypeFlags.FDispatchable|TypeLibTypeFlags.FNonExtensible|TypeLibTypeFlags.FDual), DefaultMember("Value")]
    [SuppressUnmanagedCodeSecurity]
    public interface _Parameter:_ADO
    {
        /// <summary>
        ///   <para> The AppendChunk method appends data to a large binary or character Parameter object.</para>
        /// </summary>
        /// <param name="Val">   <para> A Variant value that contains the data you want to append to the Parameter object.</para>
        /// </param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(7)]
        void AppendChunk
            ([In, MarshalAs(UnmanagedType.Struct)] object Val);
    }
}
