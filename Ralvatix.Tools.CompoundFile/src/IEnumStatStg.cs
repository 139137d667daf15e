/*
 * Declares the COM IEnumSTATSTG enumerator, which walks the elements of a storage and returns one
 * STATSTG record per stream or sub-storage.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;


namespace Ralvatix.Tools.CompoundFile;

[ComImport]
[Guid("0000000d-0000-0000-C000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IEnumSTATSTG
{
    /// <summary>
    /// PreserveSig hands back the raw result: S_FALSE means fewer than celt entries were fetched,
    /// and celtFetched holds the count. rgelt must have at least celt slots.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint Next(
        Int32 celt,
        [Out, MarshalAs(UnmanagedType.LPArray)] System.Runtime.InteropServices.ComTypes.STATSTG[] rgelt,
        out Int32 celtFetched);

    /// <summary>
    /// Skip, Reset and Clone lack PreserveSig, so the runtime turns a failing result into an
    /// exception instead of returning it.
    /// </summary>
    void Skip(Int32 celt);
    void Reset();
    [return: MarshalAs(UnmanagedType.Interface)]
    IEnumSTATSTG? Clone();
}
