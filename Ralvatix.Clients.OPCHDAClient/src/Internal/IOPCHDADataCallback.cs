/*
 * COM callback interface the server invokes to deliver results of asynchronous reads, advises,
 * annotation and update operations, and cancellations. Each call is tagged with the transaction id
 * given in the request. Every method uses PreserveSig, so the implementation hands an HRESULT back
 * to the server as a uint rather than throwing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Ralvatix.Clients.OPCHDAClient.Internal
{
	[Guid("1F1217B9-DEE0-11d2-A5E5-000086339399")]
	[ComImport]
	[InterfaceType(1)]
	internal interface IOPCHDADataCallback
	{
		/// <summary>
		/// SizeParamIndex 2 sizes the errors array from the zero-based third parameter,
		/// numberOfItems. itemValues stays a raw pointer so it can be unmarshaled by hand.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		uint OnDataChange([In] uint transactionId, [In] uint status, [In] uint numberOfItems, [In] IntPtr itemValues, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 2)] int[] errors);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		uint OnReadComplete([In] uint transactionId, [In] uint status, [In] uint numberOfItems, [In] IntPtr itemValues, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 2)] int[] errors);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		uint OnReadModifiedComplete([In] uint transactionId, [In] uint status, [In] uint numberOfItems, [In] IntPtr itemValues, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 2)] int[] errors);

		/// <summary>
		/// The extra clientId parameter moves the count to index 3, so SizeParamIndex is 3 here.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		uint OnReadAttributeComplete([In] uint transactionId, [In] uint status, [In] uint clientId, [In] uint numberOfItems, [In] IntPtr attributeValues, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 3)] int[] errors);

		/// <summary>
		/// numberOfItems is signed here, unlike the uint counts in the other methods.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		uint OnReadAnnotations([In] uint transactionId, [In] uint status, [In] int numberOfItems, [In] IntPtr annotationValues, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 2)] int[] errors);

		/// <summary>
		/// Both clientIds and errors take their length from count.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		uint OnInsertAnnotations([In] uint transactionId, [In] uint status, [In] uint count, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 2)] int[] clientIds, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 2)] int[] errors);

		/// <summary>
		/// itemValues is passed by reference here, unlike in the other data methods.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		uint OnPlayback([In] uint transactionId, [In] uint status, [In] uint numberOfItems, [In] ref IntPtr itemValues, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 2)] int[] errors);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		uint OnUpdateComplete([In] uint transactionId, [In] uint status, [In] uint count, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 2)] int[] clientIds, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 2)] int[] errors);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		uint OnCancelComplete([In] uint cancelId);
	}
}
