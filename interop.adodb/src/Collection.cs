using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace interop.adodb
{
    /// <summary>
    ///   <para><see cref=".interop.adodb._Collection" /> Interface.</para>
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDispatchable|TypeLibTypeFlags.FNonExtensible|TypeLibTypeFlags.FDual),Guid("00000512-0000-0010-8000-00AA006D2EA4"), SuppressUnmanagedCodeSecurity]
    [ComImport]
    public interface _Collection:System.Collections.IEnumerable
    {
        /// <summary>
        ///   <para> Indicates the number of objects in the <see cref=".interop.adodb.Collection" />.</para>
        /// </summary>
        [DispId(1)]
        int Count
        {
            // The DispId on the getter must match the DispId on the property (1). Late-bound
            // callers resolve Count by that number.
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1)]
            get;
        }

        /// <summary>
        /// DispId -4 is the standard COM new-enum slot. The custom marshaler wraps the returned COM
        /// enumerator as a .NET IEnumerator, which is what lets foreach work over a collection. The
        /// marshaler assembly is named with a fixed strong name, so loading fails if that assembly
        /// cannot be resolved.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), TypeLibFunc(TypeLibFuncFlags.FRestricted), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        /// <summary>
        ///   <para> Updates the objects in a <see cref=".interop.adodb.Collection" />.</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(2)]
        void Refresh();
    }
	
    /// <summary>
    ///   <para> A <see cref=".interop.adodb.DynaCollection" /> contains dynamically appendable and removable references to ADO objects.</para>
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDispatchable|TypeLibTypeFlags.FNonExtensible|TypeLibTypeFlags.FDual),Guid("00000513-0000-0010-8000-00AA006D2EA4"), SuppressUnmanagedCodeSecurity]
    [ComImport]
    public interface _DynaCollection:_Collection
    {
        /// <summary>
        ///   <para> Indicates the number of objects in the <see cref=".interop.adodb.DynaCollection" />.</para>
        /// </summary>
        [DispId(1)]
        int Count
        {
            // These members repeat _Collection's members because a COM interface in .NET must list
            // its whole vtable in order. Removing the repeats would shift every following slot, so
            // Append and Delete would call the wrong methods.
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1)]
            get;
        }

        /// <summary>
        /// This member is redeclared with new so that it takes its place in this interface's
        /// vtable; the same DispId -4 enumerator rules apply here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), TypeLibFunc(TypeLibFuncFlags.FRestricted), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        /// <summary>
        ///   <para> Updates the objects in a <see cref=".interop.adodb.DynaCollection" />.</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(2)]
        void Refresh();

        /// <summary>
        ///   <para> Adds an object to a <see cref=".interop.adodb.DynaCollection" />.</para>
        /// </summary>
        /// <param name="Object">   <para> A Variant value containing an object to be appended to the DynaCollection.</para>
        /// </param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1610809344)]
        void Append
            ([In, MarshalAs(UnmanagedType.IDispatch)] object Object);

        /// <summary>
        ///   <para> Removes an object from a <see cref=".interop.adodb.DynaCollection" />.</para>
        /// </summary>
        /// <param name="Index">   <para> A Variant value containing the Name or ordinal Index of the object to delete.</para>
        /// </param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1610809345)]
        void Delete
            ([In, MarshalAs(UnmanagedType.Struct)] object Index);
    }
}
