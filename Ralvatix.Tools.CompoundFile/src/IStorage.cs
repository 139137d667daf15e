/*
 * Declares the COM IStorage interface, which creates, opens, enumerates, copies, renames and
 * deletes streams and sub-storages inside a compound file. Every method carries PreserveSig, so
 * each returns the raw HRESULT as a uint instead of throwing. Those codes are compared against
 * NativeConstants, and Utilities.ThrowExceptionForError turns failing ones into exceptions.
 * ComImport binds the methods by their declared vtable order, so reordering or inserting members
 * would send calls to the wrong native slot.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

using NativeConstants = Ralvatix.Tools.CompoundFile.NativeConstants;


namespace Ralvatix.Tools.CompoundFile;

[ComImport]
[Guid("0000000b-0000-0000-c000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IStorage
{
    /// <summary>
    /// The reserved arguments must be zero, and stream is only meaningful when the returned code is
    /// S_OK.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint CreateStream(
        [MarshalAs(UnmanagedType.LPWStr)] string name,
        NativeConstants.STGM mode,
        int reserved1,
        int reserved2,
        [MarshalAs(UnmanagedType.Interface)] out IStream? stream);

    /// <summary>
    /// Structured storage requires streams to be opened with a share-exclusive flag in mode, and
    /// the reserved arguments must be zero.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint OpenStream(
        [MarshalAs(UnmanagedType.LPWStr)] string name,
        int reserved1,
        NativeConstants.STGM mode,
        int reserved2,
        [MarshalAs(UnmanagedType.Interface)] out IStream? stream);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint CreateStorage(
        [MarshalAs(UnmanagedType.LPWStr)] string name,
        NativeConstants.STGM mode,
        int reserved1,
        int reserved2,
        [MarshalAs(UnmanagedType.Interface)] out IStorage? storage);

    /// <summary>
    /// Unlike the other methods, snbExclude is a raw pointer here, so passing IntPtr.Zero excludes
    /// no elements.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint OpenStorage(
        [MarshalAs(UnmanagedType.LPWStr)] string? name,
        IStorage? priority,
        NativeConstants.STGM mode,
        IntPtr snbExclude,
        int reserved,
        [MarshalAs(UnmanagedType.Interface)] out IStorage? storage);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint CopyTo(
        int idExclude,
        IntPtr guidExclude,
        int snbExclude,
        [In] IStorage destinationStorage);

    /// <summary>
    /// MoveElementTo takes the destination interface directly; a null newName is allowed by this declaration.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint MoveElementTo(
        [MarshalAs(UnmanagedType.LPWStr)] string name,
        [In] IStorage destinationStorage,
        [MarshalAs(UnmanagedType.LPWStr)] string? newName,
        NativeConstants.STGMOVE flags);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint Commit(NativeConstants.STGC flags);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint Revert();

    /// <summary>
    /// The reserved arguments must be zero. The returned enumerator yields one STATSTG for each
    /// direct child element.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint EnumElements(
        int reserved1,
        int reserved2,
        int reserved3,
        [MarshalAs(UnmanagedType.Interface)] out IEnumSTATSTG enumerator);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint DestroyElement([MarshalAs(UnmanagedType.LPWStr)] string name);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint RenameElement(
        [MarshalAs(UnmanagedType.LPWStr)] string oldName,
        [MarshalAs(UnmanagedType.LPWStr)] string newName);

    /// <summary>
    /// Each time is a 64-bit FILETIME passed by reference, matching the native pointer parameters.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint SetElementTimes(
        [MarshalAs(UnmanagedType.LPWStr)] string name,
        [In] ref long ctime,
        [In] ref long atime,
        [In] ref long mtime);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint SetClass([In] ref Guid id);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint SetStateBits(int stateBits, int mask);

    /// <summary>
    /// With STATFLAG.NONAME the name field is left unset, which skips allocating the element name.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint Stat(
        out System.Runtime.InteropServices.ComTypes.STATSTG info,
        NativeConstants.STATFLAG flag);
}
