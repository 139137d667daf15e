/*
 * Exposes an ADO property collection that callers can count, enumerate, refresh and index, while
 * declaring no member to add or remove entries. GetEnumerator uses the standard new-enum dispatch
 * id, and the custom marshaler turns the COM IEnumVARIANT into an IEnumerator for foreach.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

#pragma warning disable SA1300 // Element should begin with upper-case letter
#pragma warning disable SA1649 // File name should match first type name
#pragma warning disable SA1402 // File may only contain a single type
namespace interop.adodb
{
	// TypeLibType: 4288
	[Guid("00000504-0000-0010-8000-00AA006D2EA4")]
	[ComImport]
	[SuppressUnmanagedCodeSecurity]
	[TypeLibType(4288)]
	public interface Properties : _Collection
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
		/// DispId 0 marks the indexer as the collection's default member; the VARIANT index leaves
		/// the accepted key types to the COM object.
		/// </summary>
		[DispId(0)]
		Property this[[MarshalAs(UnmanagedType.Struct), In]  object Index]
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
