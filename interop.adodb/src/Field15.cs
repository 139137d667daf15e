/*
 * Declares an older, narrower ADO field COM interface. It shares its DispIds with Field20, but
 * Attributes, DefinedSize, Type, Precision and NumericScale are read-only here, DataFormat is
 * absent, and only Value has a setter. Because slots follow declaration order, members must stay
 * in this order to match the COM interface.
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
[Guid("00000505-0000-0010-8000-00AA006D2EA4")]
[DefaultMember("Value")]
[System.Security.SuppressUnmanagedCodeSecurity]
[System.Runtime.InteropServices.TypeLibType((System.Int16)4304)]
public interface Field15 : _ADO
{
  /// <summary>
  /// Properties is returned as an interface pointer wrapped in the managed Properties type.
  /// </summary>
  [DispId(500)]
  Properties Properties
  {
    [DispId(500)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    get;
  }
  [ComAliasName("interop.adodb.ADO_LONGPTR")]
  [DispId(1109)]
  int ActualSize
  {
    [DispId(1109)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: ComAliasName("interop.adodb.ADO_LONGPTR")]
    get;
  }
  [DispId(1114)]
  int Attributes
  {
    [DispId(1114)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    get;
  }
  [DispId(1103)]
  [ComAliasName("interop.adodb.ADO_LONGPTR")]
  int DefinedSize
  {
    [DispId(1103)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: ComAliasName("interop.adodb.ADO_LONGPTR")]
    get;
  }
  [DispId(1100)]
  string Name
  {
    [DispId(1100)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    get;
  }
  /// <summary>
  /// Type can be read here but not changed, unlike in Field20 and Field.
  /// </summary>
  [DispId(1102)]
  DataTypeEnum Type
  {
    [DispId(1102)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    get;
  }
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
  }
  [DispId(1113)]
  byte NumericScale
  {
    [DispId(1113)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    get;
  }
  /// <summary>
  /// AppendChunk is the one write path besides the Value setter.
  /// </summary>
  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(1107)]
  void AppendChunk([In][MarshalAs(UnmanagedType.Struct)] object Data);
  [DispId(1108)]
  [MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.Struct)]
  object GetChunk([In] int Length);
  /// <summary>
  /// Neither OriginalValue nor UnderlyingValue has a setter; both return VARIANTs marshaled to
  /// object.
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
}
}
