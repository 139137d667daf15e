/*
 * Declares the ADO field COM interface that Field extends, covering metadata, the value and
 * chunked access for a single column. Compared with Field15 it adds setters for Attributes,
 * DefinedSize, Type, Precision and NumericScale and adds DataFormat, keeping the same DispIds.
 * Field redeclares these members in the same order, so adding, removing or reordering one here
 * must be mirrored there, or its early-bound calls land in the wrong slot.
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
[Guid("0000054C-0000-0010-8000-00AA006D2EA4")]
[DefaultMember("Value")]
[System.Security.SuppressUnmanagedCodeSecurity]
[System.Runtime.InteropServices.TypeLibType((System.Int16)4304)]
public interface Field20 : _ADO
{
  [DispId(500)]
  Properties Properties
  {
    [DispId(500)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    get;
  }
  [DispId(1109)]
  [ComAliasName("interop.adodb.ADO_LONGPTR")]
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
    // Attribute order on an accessor does not matter; only member order inside the interface
    // affects slots.
    [MethodImpl(MethodImplOptions.InternalCall)]
    [param: ComAliasName("interop.adodb.ADO_LONGPTR")]
    [param: In]
    [DispId(1103)]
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
  /// <summary>
  /// Setting Type passes a DataTypeEnum, which the interop layer sends as its underlying integer.
  /// </summary>
  [DispId(1102)]
  DataTypeEnum Type
  {
    [DispId(1102)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    get;
    [MethodImpl(MethodImplOptions.InternalCall)]
    [param: In]
    [DispId(1102)]
    set;
  }
  [DispId(0)]
  object Value
  {
    [DispId(0)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Struct)]
    get;
    [MethodImpl(MethodImplOptions.InternalCall)]
    [param: MarshalAs(UnmanagedType.Struct)]
    [param: In]
    [DispId(0)]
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
  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(1107)]
  void AppendChunk([In][MarshalAs(UnmanagedType.Struct)] object Data);
  /// <summary>
  /// Length is a 32-bit int, so one GetChunk call cannot ask for more than int.MaxValue units.
  /// </summary>
  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(1108)]
  [return: MarshalAs(UnmanagedType.Struct)]
  object GetChunk([In] int Length);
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
  /// <summary>
  /// DataFormat travels as a raw IUnknown, so the getter yields an untyped COM object the caller
  /// must cast to the interface it expects.
  /// </summary>
  [DispId(1115)]
  object DataFormat
  {
    [DispId(1115)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.IUnknown)]
    get;
    [MethodImpl(MethodImplOptions.InternalCall)]
    [param: In]
    [param: MarshalAs(UnmanagedType.IUnknown)]
    [DispId(1115)]
    set;
  }
}
}
