using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using interop.adodb;

#pragma warning disable SA1300 // Element should begin with upper-case letter
namespace interop.adodb
{
	// TypeLibType: 6
	[Guid("0000050B-0000-0010-8000-00AA006D2EA4")]
	[ComImport]
	[SuppressUnmanagedCodeSecurity]
	[DefaultMember("Value")]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(6)]
	public class ParameterClass : _Parameter, Parameter
	{
		// Methods
		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void AppendChunk([MarshalAs(UnmanagedType.Struct), In] object Val);
	}
}
