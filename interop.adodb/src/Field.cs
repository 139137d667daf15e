/*
 * Declares the managed view of the ADO field COM interface, so .NET code reads and writes one
 * column of a record through a runtime-generated wrapper instead of managed bodies. Each member is
 * a call into the COM object: DispId fixes its late-bound identity, and declaration order fixes
 * the slot used for early-bound calls. It repeats every member of Field20 in the same order and
 * adds Status, because COM interop does not inherit base interface slots for a derived ComImport
 * interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Reflection;

namespace interop.adodb
{
[ComImport]
[DefaultMember("Value")]
[System.Security.SuppressUnmanagedCodeSecurity]
[Guid("00000569-0000-0010-8000-00AA006D2EA4")]
[System.Runtime.InteropServices.TypeLibType((System.Int16)4288)]
public interface Field : Field20
{
  [DispId(500)]
  Properties Properties
  {
    [DispId(500)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    get;
  }
  /// <summary>
  /// Though aliased to ADO_LONGPTR in the type library, the size is marshaled here as a 32-bit int.
  /// </summary>
  [ComAliasName("interop.adodb.ADO_LONGPTR")]
  [DispId(1109)]
  int ActualSize
  {
    [DispId(1109)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: ComAliasName("interop.adodb.ADO_LONGPTR")]
    get;
  }
  /// <summary>
  /// Attributes is a plain int holding FieldAttributeEnum flags, so a flag test needs a cast, e.g.
  /// (Attributes &amp; (int)FieldAttributeEnum.adFldUpdatable) != 0.
  /// </summary>
  [DispId(1114)]
  int Attributes
  {
    [DispId(1114)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    get;
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1114)]
    [param: In]
    set;
  }
  [ComAliasName("interop.adodb.ADO_LONGPTR")]
  [DispId(1103)]
  int DefinedSize
  {
    [DispId(1103)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: ComAliasName("interop.adodb.ADO_LONGPTR")]
    get;
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1103)]
    [param: In]
    [param: ComAliasName("interop.adodb.ADO_LONGPTR")]
    set;
  }
  [DispId(1100)]
  string Name
  {
    [DispId(1100)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    get;
  }
  [DispId(1102)]
  DataTypeEnum Type
  {
    [DispId(1102)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    get;
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1102)]
    [param: In]
    set;
  }
  /// <summary>
  /// MarshalAs Struct carries the value as a VARIANT, so the boxed type that comes back depends on
  /// the column's data type.
  /// </summary>
  [DispId(0)]
  object Value
  {
    [DispId(0)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Struct)]
    get;
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0)]
    [param: In]
    [param: MarshalAs(UnmanagedType.Struct)]
    set;
  }
  [DispId(1112)]
  byte Precision
  {
    [DispId(1112)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    get;
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1112)]
    [param: In]
    set;
  }
  [DispId(1113)]
  byte NumericScale
  {
    [DispId(1113)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    get;
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1113)]
    [param: In]
    set;
  }
  /// <summary>
  /// AppendChunk and GetChunk pass data piece by piece as VARIANTs rather than as one Value.
  /// </summary>
  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(1107)]
  void AppendChunk([In][MarshalAs(UnmanagedType.Struct)] object Data);
  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(1108)]
  [return: MarshalAs(UnmanagedType.Struct)]
  object GetChunk([In] int Length);
  /// <summary>
  /// OriginalValue and UnderlyingValue are read-only, letting a caller compare the value before
  /// pending edits with the one the data source now holds.
  /// </summary>
  [DispId(1104)]
  object OriginalValue
  {
    [DispId(1104)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Struct)]
    get;
  }
  [DispId(1105)]
  object UnderlyingValue
  {
    [DispId(1105)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Struct)]
    get;
  }
  [DispId(1115)]
  object DataFormat
  {
    [DispId(1115)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.IUnknown)]
    get;
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1115)]
    [param: In]
    [param: MarshalAs(UnmanagedType.IUnknown)]
    set;
  }
  /// <summary>
  /// Status is the one member not in Field20; it comes back as an int, so comparing it with a
  /// FieldStatusEnum value needs a cast.
  /// </summary>
  [DispId(1116)]
  int Status
  {
    [DispId(1116)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    get;
  }
}
}
