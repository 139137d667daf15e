/*
 * Managed view of the COM synchronous HDA read interface. Each call returns its values and
 * per-item errors directly as unmanaged pointers, and counts are declared as signed ints.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ralvatix.Clients.OPCHDAClient.Internal
{
	[ComImport]
	[InterfaceType(1)]
	[Guid("1F1217B2-DEE0-11d2-A5E5-000086339399")]
	public interface IOPCHDASyncRead
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ReadRaw([In] IntPtr startTime, [In] IntPtr endTime, [In] int numberOfValues, [In] int bounds, [In] int numberOfItems, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] serverIds, out IntPtr itemValues, out IntPtr errors);

		/// <summary>
		/// The resample interval is passed as a long, where the asynchronous interface uses a
		/// FILETIME struct.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ReadProcessed([In] IntPtr startTime, [In] IntPtr endTime, [In] long resampleInterval, [In] int numberOfItems, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] serverIds, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] aggregate, out IntPtr itemValues, out IntPtr errors);

		/// <summary>
		/// Timestamps are passed as a managed long[] marshaled as 64-bit values, not as a pointer.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ReadAtTime([In] int numberOfTimeStamps, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I8)] long[] timeStamps, [In] int numberOfItems, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] serverIds, out IntPtr itemValues, out IntPtr errors);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void ReadModified([In] IntPtr startTime, [In] IntPtr endTime, [In] int numberOfValues, [In] int numberOfItems, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] serverIds, out IntPtr itemValues, out IntPtr errors);

		/// <summary>
		/// With PreserveSig the HRESULT is returned as a uint rather than thrown, so callers must
		/// check it.
		/// </summary>
		[PreserveSig]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		uint ReadAttribute([In] IntPtr startTime, [In] IntPtr endTime, [In] int serverId, [In] int numberOfAttributes, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] attributeIDs, out IntPtr attributeValues, out IntPtr errors);
	}
}
