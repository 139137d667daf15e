/*
 * Binds the ADO Record coclass as a class whose extern methods forward straight to the COM object,
 * with Fields as its default member. The methods cover attaching a connection, opening a source,
 * moving, copying and deleting records, listing children as a Recordset, and closing or
 * cancelling.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

#pragma warning disable SA1300 // Element should begin with upper-case letter
namespace interop.adodb
{
	// TypeLibType: 6
	[Guid("00000560-0000-0010-8000-00AA006D2EA4")]
	[DefaultMember("Fields")]
	[ComImport]
	[TypeLibType(6)]
	[SuppressUnmanagedCodeSecurity]
	[ClassInterface(ClassInterfaceType.None)]
	public class RecordClass : _Record, Record
	{
		// Methods
		[DispId(1)]
		[SpecialName]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object get_ActiveConnection();

		/// <summary>
		/// let_ and set_ share DispId 1 with the getter: let_ passes a connection string as a BSTR,
		/// while set_ passes a Connection object reference, matching the COM split between property
		/// put and put-by-reference.
		/// </summary>
		[DispId(1)]
		[SpecialName]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void let_ActiveConnection([MarshalAs(UnmanagedType.BStr), In] string pvar);

		[DispId(1)]
		[SpecialName]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void set_ActiveConnection([MarshalAs(UnmanagedType.Interface), In] Connection pvar);
		/// <summary>
		/// Source is write-only in this class, since only its let_ accessor is declared.
		/// </summary>
		[DispId(3)]
		[SpecialName]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void let_Source([MarshalAs(UnmanagedType.BStr), In] string pvar);

		/// <summary>
		/// Every string argument defaults to empty and Options to adMoveUnspecified, so an omitted
		/// argument reaches COM as that value; the returned BSTR comes back as a string.
		/// </summary>
		[DispId(6)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string MoveRecord([MarshalAs(UnmanagedType.BStr), In] string Source = "", [MarshalAs(UnmanagedType.BStr), In] string Destination = "", [MarshalAs(UnmanagedType.BStr), In] string UserName = "", [MarshalAs(UnmanagedType.BStr), In] string Password = "", [In] MoveRecordOptionsEnum Options = MoveRecordOptionsEnum.adMoveUnspecified, [In] bool Async = false);

		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string CopyRecord([MarshalAs(UnmanagedType.BStr), In] string Source = "", [MarshalAs(UnmanagedType.BStr), In] string Destination = "", [MarshalAs(UnmanagedType.BStr), In] string UserName = "", [MarshalAs(UnmanagedType.BStr), In] string Password = "", [In] CopyRecordOptionsEnum Options = CopyRecordOptionsEnum.adCopyUnspecified, [In] bool Async = false);
		[DispId(8)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void DeleteRecord([MarshalAs(UnmanagedType.BStr), In] string Source = "", [In] bool Async = false);

		/// <summary>
		/// Source and ActiveConnection are Optional objects, so omitting them passes Type.Missing;
		/// CreateOptions defaults to adFailIfNotExists and Options to adOpenRecordUnspecified, both
		/// -1.
		/// </summary>
		[DispId(9)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void Open([MarshalAs(UnmanagedType.Struct), In, Optional] object Source, [MarshalAs(UnmanagedType.Struct), In, Optional] object ActiveConnection, [In] ConnectModeEnum Mode = ConnectModeEnum.adModeUnknown, [In] RecordCreateOptionsEnum CreateOptions = RecordCreateOptionsEnum.adFailIfNotExists, [In] RecordOpenOptionsEnum Options = RecordOpenOptionsEnum.adOpenRecordUnspecified, [MarshalAs(UnmanagedType.BStr), In] string UserName = "", [MarshalAs(UnmanagedType.BStr), In] string Password = "");

		[DispId(10)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void Close();

		/// <summary>
		/// The children come back as a Recordset interface pointer.
		/// </summary>
		[DispId(12)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern Recordset GetChildren();

		[DispId(13)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void Cancel();
	}
}
