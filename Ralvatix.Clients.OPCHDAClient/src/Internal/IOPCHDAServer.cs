/*
 * Managed view of the main COM HDA server interface. It covers discovery of attributes and
 * aggregates, historian status, and mapping item ids to the server handles that the read
 * interfaces take. It also creates a browser. Out IntPtr results are unmanaged arrays that the
 * caller reads with Marshal.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ralvatix.Clients.OPCHDAClient.Internal
{
	[Guid("1F1217B0-DEE0-11d2-A5E5-000086339399")]
	[InterfaceType(1)]
	[ComImport]
	internal interface IOPCHDAServer
	{
		/// <summary>
		/// The four pointers are parallel arrays of count entries.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetItemAttributes(out uint count, out IntPtr attributeIds, out IntPtr attributeNames, out IntPtr attributeDescriptions, out IntPtr attributeTypes);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetAggregates(out uint count, out IntPtr aggregateIds, out IntPtr aggregateNames, out IntPtr aggregateDescriptions);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetHistorianStatus(out OPCHDAServerStatus status, out IntPtr currentTime, out IntPtr startTime, out short majorVersion, out short minorVersion, out short buildNumber, out uint maxReturnValues, [MarshalAs(UnmanagedType.LPWStr)] out string statusString, [MarshalAs(UnmanagedType.LPWStr)] out string vendorInfo);

		/// <summary>
		/// itemIds and clientIds are parallel arrays of count entries. serverIds and errors come
		/// back as unmanaged arrays of the same length.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetItemHandles([In] uint count, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] itemIds, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] clientIds, out IntPtr serverIds, out IntPtr errors);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void ReleaseItemHandles([In] uint count, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] serverIds, out IntPtr errors);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void ValidateItemIDs([In] uint count, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] itemIds, out IntPtr errors);

		/// <summary>
		/// Filters are marshaled as VARIANTs through ArraySubType Struct. The browser comes back as
		/// a plain IUnknown object that must be cast to IOPCHDABrowser.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void CreateBrowse([In] uint count, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] attributeIds, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] OPCHDAOperatorCodes[] operatorCodes, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct)] object[] filters, [MarshalAs(UnmanagedType.IUnknown)] out object browser, out IntPtr errors);
	}
}
