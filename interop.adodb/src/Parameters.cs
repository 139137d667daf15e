/*
 * Exposes the ADO parameter collection as a COM interface whose members can count, enumerate,
 * refresh, append, delete and index parameters. The declared order fixes the vtable slots, so
 * reordering these members would route calls to the wrong COM methods. GetEnumerator uses the
 * standard new-enum dispatch id, and the custom marshaler turns the COM enumerator into an
 * IEnumerator.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using interop.adodb;

#pragma warning disable SA1300 // Element should begin with upper-case letter
#pragma warning disable SA1649 // File name should match first type name
#pragma warning disable SA1402 // File may only contain a single type
namespace interop.adodb
{
	// TypeLibType: 4288
	[Guid("0000050D-0000-0010-8000-00AA006D2EA4")]
	[ComImport]
	[SuppressUnmanagedCodeSecurity]
	[TypeLibType(4288)]
	public interface Parameters : _DynaCollection
	{
		// Properties:
		[DispId(1)]
		int Count
		{
			[DispId(1)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		// Methods:
		[DispId(-4)]
		[TypeLibFunc(1)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		IEnumerator GetEnumerator();

		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Refresh();

		/// <summary>
		/// The argument is marshalled as an IDispatch pointer, so it must be a COM object such as a
		/// Parameter rather than a plain value.
		/// </summary>
		[DispId(1610809344)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Append([MarshalAs(UnmanagedType.IDispatch), In] object Object);

		/// <summary>
		/// The index is passed as a VARIANT, the same form the indexer accepts.
		/// </summary>
		[DispId(1610809345)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Delete([MarshalAs(UnmanagedType.Struct), In] object Index);

		/// <summary>
		/// The index is marshalled as a VARIANT and the result comes back as a Parameter interface
		/// pointer.
		/// </summary>
		[DispId(0)]
		Parameter this[[MarshalAs(UnmanagedType.Struct), In]  object Index]
		{
			[DispId(0)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}
}
#pragma warning restore SA1649 // File name should match first type name
#pragma warning restore SA1402 // File may only contain a single type
