/*
 * Extends the field collection with _Append and Delete so fields can be added or removed. A
 * ComImport interface takes its vtable layout only from the members it declares, so every Fields15
 * member is repeated here, in the same order, ahead of the two new ones; moving or dropping one
 * would shift the later slots and call the wrong COM method.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

#pragma warning disable SA1300 // Element should begin with upper-case letter
namespace interop.adodb
{
	// TypeLibType: 4304
	[Guid("0000054D-0000-0010-8000-00AA006D2EA4")]
	[ComImport]
	[SuppressUnmanagedCodeSecurity]
	[TypeLibType(4304)]
	public interface Fields20 : Fields15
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

		[DispId(0)]
		Field this[[MarshalAs(UnmanagedType.Struct), In]  object Index]
		{
			[DispId(0)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Flagged hidden in the type library; DefinedSize crosses as a 32-bit int despite its
		/// pointer-sized alias, and omitted arguments pass 0 and adFldUnspecified.
		/// </summary>
		[DispId(1610874880)]
		[TypeLibFunc(0x40)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void _Append([MarshalAs(UnmanagedType.BStr), In] string Name, [In] DataTypeEnum Type, [ComAliasName("interop.adodb.ADO_LONGPTR"), In] int DefinedSize = 0, [In] FieldAttributeEnum Attrib = FieldAttributeEnum.adFldUnspecified);

		/// <summary>
		/// Takes the same VARIANT index form as the indexer.
		/// </summary>
		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Delete([MarshalAs(UnmanagedType.Struct), In] object Index);
	}
}
