/*
 * Declares the COM IStream interface for reading, writing, seeking, resizing and copying one
 * stream inside a compound file. Every method keeps PreserveSig, so each returns the HRESULT as a
 * uint and reports counts and positions through ref parameters.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

using NativeConstants = Ralvatix.Tools.CompoundFile.NativeConstants;


namespace Ralvatix.Tools.CompoundFile;

[ComImport]
[Guid("0000000c-0000-0000-C000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IStream
{
    /// <summary>
    /// SizeParamIndex = 1 tells the marshaller to size buffer by count. read receives the number of
    /// bytes actually read, which can be less than count near the end of the stream.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint Read(
        [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] buffer,
        int count,
        ref int read);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint Write(
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] buffer,
        int count,
        ref int written);

    /// <summary>
    /// position is relative to origin, so Seek(0, STREAM_SEEK.END, ref p) leaves the stream length
    /// in p.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint Seek(
        long position,
        NativeConstants.STREAM_SEEK origin,
        ref long newPosition);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint SetSize(long newSize);

    /// <summary>
    /// count bounds the bytes copied. read and written report how many bytes left this stream and
    /// how many arrived in destinationStream.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint CopyTo(
        [In] IStream destinationStream,
        long count,
        ref long read,
        ref long written);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint Commit(NativeConstants.STGC flags);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint Revert();

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint LockRegion(long offset, long count, int lockType);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint UnlockRegion(long offset, long count, int lockType);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint Stat(
        ref System.Runtime.InteropServices.ComTypes.STATSTG info,
        NativeConstants.STATFLAG flag);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint Clone(out IStream? newStream);
}
