/*
 * Declares the ADO Stream as a COM interop interface, so managed code can read, write, load, save
 * and copy binary or text data through the ADO stream object. The methods have no managed bodies:
 * MethodImpl InternalCall with the Runtime code type leaves each call to the runtime's COM interop
 * layer, which marshals the arguments and passes the call on to the COM object. Stream adds
 * nothing to _Stream but the CoClass link, so writing new Stream() in C# creates a StreamClass and
 * hands it back typed as Stream. Optional parameters carry their defaults, so callers may leave
 * them out.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace interop.adodb
{
    /// <summary>
    ///   <para> A Stream object represents a stream of binary data or text. The members and DispIds are those of StreamClass, which implements it.</para>
    /// </summary>
    [ComImport, Guid("00000565-0000-0010-8000-00AA006D2EA4"), TypeLibType(TypeLibTypeFlags.FDispatchable|TypeLibTypeFlags.FDual)]
    [SuppressUnmanagedCodeSecurity]
    public interface _Stream
    {
        /// <summary>
        /// The result is marshalled from a VARIANT and comes back as object; the default of -1,
        /// ADO's adReadAll, reads to the end of the stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(9)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object Read([In, Optional, DefaultParameterValue(-1)] int NumBytes);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(10)]
        void Open
            ([In, Optional, MarshalAs(UnmanagedType.Struct)] object Source, [In, Optional, DefaultParameterValue(ConnectModeEnum.adModeUnknown)] ConnectModeEnum Mode, [In, Optional, DefaultParameterValue(StreamOpenOptionsEnum.adOpenStreamUnspecified)] StreamOpenOptionsEnum Options, [In, Optional, MarshalAs(UnmanagedType.BStr), DefaultParameterValue("")] string UserName, [In, Optional, MarshalAs(UnmanagedType.BStr), DefaultParameterValue("")] string Password);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(11)]
        void Close();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(12)]
        void SkipLine();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(13)]
        void Write
            ([In, MarshalAs(UnmanagedType.Struct)] object Buffer);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(14)]
        void SetEOS();

        /// <summary>
        /// The default, unchecked((int)4294967295U), is 0xFFFFFFFF reinterpreted as a signed int,
        /// which gives -1; the unchecked cast is needed because the constant does not fit in int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(15)]
        void CopyTo
            ([In, MarshalAs(UnmanagedType.Interface)] Stream DestStream, [In, Optional, ComAliasName("interop.adodb.ADO_LONGPTR"), DefaultParameterValue(unchecked((int)4294967295U))] int CharNumber);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(16)]
        void Flush();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(17)]
        void SaveToFile
            ([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In, Optional, DefaultParameterValue(SaveOptionsEnum.adSaveCreateNotExist)] SaveOptionsEnum Options);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(18)]
        void LoadFromFile
            ([In, MarshalAs(UnmanagedType.BStr)] string FileName);

        /// <summary>
        /// Text comes back as a BSTR; as in Read, the -1 default asks for all remaining characters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(19)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ReadText
            ([In, Optional, DefaultParameterValue(-1)] int NumChars);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(20)]
        void WriteText
            ([In, MarshalAs(UnmanagedType.BStr)] string Data, [In, Optional, DefaultParameterValue(StreamWriteEnum.adWriteChar)] StreamWriteEnum Options);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(21)]
        void Cancel();
    }

    /// <summary>
    ///   <para> The stream as the coclass interface: _Stream, created as StreamClass.</para>
    /// </summary>
    [ComImport, Guid("00000565-0000-0010-8000-00AA006D2EA4"), CoClass(typeof(StreamClass))]
    [SuppressUnmanagedCodeSecurity]
    public interface Stream:_Stream
    {
    }
}
