/*
 * Describes one ADO property as a COM interface: a VARIANT Value that is readable, writable and
 * the default member, a read-only name and data type, and an Attributes bit mask that can also be
 * written.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

#pragma warning disable SA1300 // Element should begin with upper-case letter
namespace interop.adodb
{
	// TypeLibType: 4288
	[Guid("00000503-0000-0010-8000-00AA006D2EA4")]
	[ComImport]
	[SuppressUnmanagedCodeSecurity]
	[DefaultMember("Value")]
	[TypeLibType(4288)]
	public interface Property
	{
		// Properties:
		[DispId(0)]
		object Value
		{
			[DispId(0)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
			// The setter also marshals as a VARIANT, so any value can be assigned and the COM
			// object decides whether to accept it.
			[DispId(0)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Struct)]
			set;
		}

		[DispId(1610743810)]
		string Name
		{
			[DispId(1610743810)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(1610743811)]
		DataTypeEnum Type
		{
			[DispId(1610743811)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		/// <summary>
		/// Attributes is a plain int; test its bits against PropertyAttributesEnum, so 1536 holds
		/// both adPropRead and adPropWrite.
		/// </summary>
		[DispId(1610743812)]
		int Attributes
		{
			[DispId(1610743812)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
			[DispId(1610743812)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In]
			set;
		}
	}
}
