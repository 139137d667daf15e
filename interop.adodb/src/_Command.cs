using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace interop.adodb
{
    /// <summary>
    ///   <para> A Command object is a definition of a specific command that you intend to execute against a data source.</para>
    /// </summary>
    [ComImport, Guid("B08400BD-F9D1-4D02-B856-71D5DBA123E9"), TypeLibType(TypeLibTypeFlags.FDispatchable|TypeLibTypeFlags.FNonExtensible|TypeLibTypeFlags.FDual), DefaultMember("Parameters")]
    [SuppressUnmanagedCodeSecurity]
    public interface _Command:Command25
    {
        /// <summary>
        /// The let_ prefix and SpecialName mark a COM property put-by-value, which is different
        /// from a put-by-reference set. Because the argument is marshaled as a VARIANT, either a
        /// connection string or a Connection object can be passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1), SpecialName]
        void let_ActiveConnection
            ([In, MarshalAs(UnmanagedType.Struct)] object ppvObject);
        
        /// <summary>
        ///   <para> Executes the query, SQL statement, stored procedure, or provider-specific text in the CommandText property.</para>
        /// </summary>
        /// <param name="RecordsAffected">   <para> A long value to which the provider returns the number of records that the operation affected.</para>
        /// </param>
        /// <param name="Parameters">   <para> A Variant array of parameter values passed with an SQL statement. Used only if the Command object has not appended any Parameter objects. </para>
        /// </param>
        /// <param name="Options">   <para> A Long value that indicates how the provider should evaluate the CommandText property of the Command object.</para>
        /// </param>
        /// <returns>
        ///   <para> An Recordset object that represents the results of the query.</para>
        /// </returns>
        /// <remarks>
        ///   <para> If the command has any Parameter objects appended to it, the Parameters array overrides . If you supply no Parameters in either array, the provider uses the previously set values of the Parameter objects.</para>
        /// </remarks>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Recordset Execute
            ([Optional, MarshalAs(UnmanagedType.Struct)] out object RecordsAffected, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Parameters, [In, Optional, DefaultParameterValue(-1)] int Options);

        /// <summary>
        ///   <para> Creates a new <see cref=".interop.adodb.Parameter" /> object with the specified properties.</para>
        /// </summary>
        /// <param name="Name">   <para> A string name used to identify the <see cref=".interop.adodb.Parameter" />.</para>
        /// </param>
        /// <param name="Type">   <para> A <see cref=".interop.adodb.DataTypeEnum" /> that specifies the intended data type of the Parameter object.</para>
        /// </param>
        /// <param name="Direction">   <para> A <see cref=".interop.adodb.ParameterDirectionEnum" /> value that specifies the intended use of the Parameter object. </para>
        /// </param>
        /// <param name="Size">   <para> A long value indicating the maximum length for the parameter value in either characters or bytes. This argument only applies to character or byte type parameters.</para>
        /// </param>
        /// <param name="Value">   <para> Specifies the Parameter object's value.</para>
        /// </param>
        /// <returns>
        ///   <para> An Parameter object that represents the new parameter.</para>
        /// </returns>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(6)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Parameter CreateParameter
            ([In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string Name, [In, Optional, DefaultParameterValue(DataTypeEnum.adEmpty)] DataTypeEnum Type, [In, Optional, DefaultParameterValue(ParameterDirectionEnum.adParamInput)] ParameterDirectionEnum Direction, [In, Optional, DefaultParameterValue(0), ComAliasName("interop.adodb.ADO_LONGPTR")] int Size, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Value);

        /// <summary>
        ///   <para> Cancels execution of a pending, asynchronous, Execute method call.</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(10)]
        void Cancel();
    }
}
