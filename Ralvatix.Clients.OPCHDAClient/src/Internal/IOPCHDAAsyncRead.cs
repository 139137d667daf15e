/*
 * Managed view of the COM asynchronous HDA read interface. Each request takes a caller-chosen
 * transaction id and server item handles, and returns a cancel id plus an unmanaged per-item error
 * array. Results arrive later through the data callback, tagged with that transaction id.
 * Declaration order fixes the vtable slots, so methods must not be reordered, inserted or removed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Ralvatix.Clients.OPCHDAClient.Internal
{
	/// <summary>
	/// IID used by QueryInterface. InterfaceType 1 is ComInterfaceType.InterfaceIsIUnknown, so no
	/// IDispatch slots come before these methods.
	/// </summary>
	[Guid("1F1217B5-DEE0-11d2-A5E5-000086339399")]
	[InterfaceType(1)]
	[ComImport]
	public interface IOPCHDAAsyncRead
	{
		/// <summary>
		/// Without PreserveSig a failing HRESULT is thrown as an exception. startTime and endTime
		/// are pointers to native memory the caller prepares, and serverIds must hold numberOfItems
		/// handles.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ReadRaw([In] uint transactionId, [In] IntPtr startTime, [In] IntPtr endTime, [In] uint numberOfValues, [In] int bounds, [In] uint numberOfItems, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] serverIds, out uint cancelId, out IntPtr errors);

		/// <summary>
		/// The advise variants take their update or resample interval as a FILETIME value rather
		/// than a pointer, and have no end time.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void AdviseRaw([In] uint transactionId, [In] IntPtr startTime, [In] System.Runtime.InteropServices.ComTypes.FILETIME updateInterval, [In] uint numberOfItems, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] serverIds, out uint cancelId, out IntPtr errors);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void ReadProcessed([In] uint transactionId, [In] IntPtr startTime, [In] IntPtr endTime, [In] System.Runtime.InteropServices.ComTypes.FILETIME resampleInterval, [In] uint numberOfItems, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] serverIds, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4)] uint[] aggregates, out uint cancelId, out IntPtr errors);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void AdviseProcessed([In] uint transactionId, [In] IntPtr startTime, [In] System.Runtime.InteropServices.ComTypes.FILETIME resampleInterval, [In] uint numberOfItems, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] serverIds, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4)] uint[] aggregates, [In] uint numberOfIntervals, out uint cancelId, out IntPtr errors);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void ReadAtTime([In] uint transactionId, [In] uint numberOfTimeStamps, [In] IntPtr timeStamps, [In] uint numberOfItems, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] serverIds, out uint cancelId, out IntPtr errors);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void ReadModified([In] uint transactionId, [In] IntPtr startTime, [In] IntPtr endTime, [In] uint numberOfValues, [In] uint numberOfItems, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] serverIds, out uint cancelId, out IntPtr errors);

		/// <summary>
		/// PreserveSig returns the HRESULT as a uint instead of throwing, so callers must check it
		/// themselves. This call targets a single serverId with numberOfAttributes attribute ids.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		uint ReadAttribute([In] uint transactionId, [In] IntPtr startTime, [In] IntPtr endTime, [In] int serverId, [In] uint numberOfAttributes, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] attributeIds, out uint cancelId, out IntPtr errors);

		/// <summary>
		/// Takes a cancelId returned by one of the requests above.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Cancel([In] uint cancelId);
	}
}
