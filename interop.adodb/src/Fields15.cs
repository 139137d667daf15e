/*
 * Exposes the ADO field collection as a COM interface whose members are runtime-implemented calls
 * forwarded to the COM object. GetEnumerator carries the standard new-enum dispatch id, and its
 * custom marshaler wraps the COM IEnumVARIANT as an IEnumerator so foreach works.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

#pragma warning disable SA1300 // Element should begin with upper-case letter
namespace interop.adodb
{
	// TypeLibType: 4304
	[Guid("00000506-0000-0010-8000-00AA006D2EA4")]
	[ComImport]
	[SuppressUnmanagedCodeSecurity]
	[TypeLibType(4304)]
	public interface Fields15 : _Collection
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
		System.Collections.IEnumerator GetEnumerator();

		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Refresh();

		/// <summary>
		/// DispId 0 makes the indexer the default member; the index travels as a VARIANT, so the
		/// COM side decides which kinds of key it accepts.
		/// </summary>
		[DispId(0)]
		Field this[[MarshalAs(UnmanagedType.Struct), In]  object Index]
		{
			[DispId(0)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}
}
