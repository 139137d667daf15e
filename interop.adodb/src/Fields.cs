/*
 * Declares the ADO fields collection COM interface: it counts, enumerates and looks up Field
 * objects, and adds, deletes, saves, refreshes or discards changes to them. Every member forwards
 * to the COM object through its DispId and its declaration slot.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Collections;

namespace interop.adodb
{
[Guid("00000564-0000-0010-8000-00AA006D2EA4")]
[ComImport]
[System.Security.SuppressUnmanagedCodeSecurity]
[System.Runtime.InteropServices.TypeLibType((System.Int16)4288)]
public interface Fields : Fields20
{
  [DispId(1)]
  int Count
  {
    [DispId(1)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    get;
  }
  /// <summary>
  /// DispId -4 marks the enumerator, and the custom marshaler wraps the COM enumerator as an
  /// IEnumerator so foreach can walk the fields.
  /// </summary>
  [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
  [TypeLibFunc((short)1)]
  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(-4)]
  IEnumerator GetEnumerator();
  [DispId(2)]
  [MethodImpl(MethodImplOptions.InternalCall)]
  void Refresh();
  /// <summary>
  /// Index is a VARIANT, so a name string or a numeric position can be passed; the result is the
  /// Field interface.
  /// </summary>
  [DispId(0)]
  Field this[
    [In]
    [MarshalAs(UnmanagedType.Struct)] 
    object Index] {
    [DispId(0)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    get;
  }
  /// <summary>
  /// This variant of Append uses C# default values and lacks the FieldValue parameter.
  /// </summary>
  [TypeLibFunc((short)64)]
  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(1610874880)]
  void _Append(
    [In][MarshalAs(UnmanagedType.BStr)] string Name, 
    [In] DataTypeEnum Type, 
    [In][ComAliasName("interop.adodb.ADO_LONGPTR")] int DefinedSize = 0, 
    [In] FieldAttributeEnum Attrib = FieldAttributeEnum.adFldUnspecified);
  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(4)]
  void Delete([In][MarshalAs(UnmanagedType.Struct)] object Index);
  /// <summary>
  /// Optional with DefaultParameterValue lets callers omit DefinedSize and Attrib, which then pass
  /// 0 and adFldUnspecified; FieldValue has no default value.
  /// </summary>
  [DispId(3)]
  [MethodImpl(MethodImplOptions.InternalCall)]
  void Append(
    [In][MarshalAs(UnmanagedType.BStr)] string Name, 
    [In] DataTypeEnum Type, 
    [Optional][DefaultParameterValue(0)][In][ComAliasName("interop.adodb.ADO_LONGPTR")] int DefinedSize, 
    [Optional][DefaultParameterValue(FieldAttributeEnum.adFldUnspecified)][In] FieldAttributeEnum Attrib, 
    [In][Optional][MarshalAs(UnmanagedType.Struct)] object FieldValue);
  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(5)]
  void Update();
  /// <summary>
  /// Resync called with no argument uses adResyncAllValues.
  /// </summary>
  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(6)]
  void Resync([In] ResyncEnum ResyncValues = ResyncEnum.adResyncAllValues);
  [DispId(7)]
  [MethodImpl(MethodImplOptions.InternalCall)]
  void CancelUpdate();
}
}
