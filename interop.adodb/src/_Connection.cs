using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace interop.adodb
{
    /// <summary>
    ///   <para> A Connection object represents an open connection to a data store.</para>
    /// </summary>
    [ComImport, Guid("00000550-0000-0010-8000-00AA006D2EA4"), TypeLibType(TypeLibTypeFlags.FDispatchable|TypeLibTypeFlags.FDual), DefaultMember("ConnectionString")]
    [SuppressUnmanagedCodeSecurity]
    public interface _Connection:Connection15
    {
        /// <summary>
        ///   <para> The string that holds the information used to open the connection (default member).</para>
        /// </summary>
        [DispId(0)]
        string ConnectionString
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        ///   <para> Closes an open connection.</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(5)]
        void Close();

        /// <summary>
        ///   <para> Executes the specified query, SQL statement, stored procedure, URL, or provider-specific text.</para>
        /// </summary>
        /// <param name="CommandText">   <para> A Variant value that evaluates to the command string to execute.</para>
        /// </param>
        /// <param name="RecordsAffected">   <para> A Variant quantity to which the provider returns the number of records that the operation affected.</para>
        /// </param>
        /// <param name="Options">   <para> A Long value that indicates how the provider should evaluate the CommandText statement. Use one of the <see href="http://msdn2.microsoft.com/en-us/library/ms772413(VS.85).aspx">CommandTypeEnum</see> or <see href="http://msdn2.microsoft.com/en-us/library/ms772539(VS.85).aspx">ExecuteOptionEnum</see> values. </para>
        /// </param>
        /// <returns>
        ///   <para> An Recordset object.</para>
        /// </returns>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(6)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Recordset Execute
            ([In, MarshalAs(UnmanagedType.BStr)] string CommandText, [Optional, MarshalAs(UnmanagedType.Struct)] out object RecordsAffected, [In, Optional, DefaultParameterValue(-1)] int Options);

        /// <summary>
        ///   <para> Begins a new transaction.</para>
        /// </summary>
        /// <returns>
        ///   <para> A Long value that can be used only with adXactCommitRetaining/adXactAbortRetaining and adXactAsyncPhaseOne/adXactSyncPhaseOne (ADO 2.6 and later) to indicate the nesting level of the transaction.</para>
        /// </returns>
        /// <remarks>
        ///   <para> Some providers support nested transactions. Use the Properties collection of Connection object to determine this. You can nest new transactions within pending transactions in providers that support nested transactions. The return value indicates the nesting level of the transaction (for example, 1 for a top-level transaction, 2 for a transaction nested within a top-level transaction, and so on). </para>
        /// </remarks>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(7)]
        int BeginTrans();

        /// <summary>
        ///   <para> Saves any changes made during the current transaction and ends the transaction. May also start a new transaction.</para>
        /// </summary>
        /// <remarks>
        ///   <para> CommitTrans only needs to be called once for the Connection, regardless of how many nested <see href="http://msdn2.microsoft.com/en-us/library/ms780149(VS.85).aspx">BeginTrans</see> calls have made. The number of CommitTrans calls should be one less than the number of BeginTrans calls.</para>
        /// </remarks>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(8)]
        void CommitTrans();

        /// <summary>
        ///   <para> RollbackTrans method cancels any changes made during the current transaction and ends the transaction. May also start a new transaction.</para>
        /// </summary>
        /// <remarks>
        ///   <para> RollbackTrans only needs to be called once for the Connection, regardless of how many nested BeginTrans calls you have made. The number of RollbackTrans calls should be one less than the number of BeginTrans calls. However, after calling Connection.RollbackTrans after making multiple, nested BeginTrans calls, your Connection is restored to its original state and no longer is within a transaction.</para>
        /// </remarks>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(9)]
        void RollbackTrans();

        /// <summary>
        ///   <para> Opens a connection to data source.</para>
        /// </summary>
        /// <param name="ConnectionString">   <para> A String value containing connection information.</para>
        /// </param>
        /// <param name="UserID">   <para> A String value containing a user name to use when establishing the connection.</para>
        /// </param>
        /// <param name="Password">   <para> Optional. A String value containing a password to use when establishing the connection.</para>
        /// </param>
        /// <param name="Options">   <para> A Long value that indicates whether this method should return after the connection is established (synchronous) or immediately without waiting for the connection to complete (asynchronous). Use one of the <see cref=".interop.adodb.ConnectOptionEnum" /> values. If you set Options to adAsyncConnect, the Connection's ConnectComplete event fires when the connection has been established (or fails). If Options is not specified or is set to adConnectUnspecified, the method is synchronous.</para>
        /// </param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(10)]
        void Open
            ([In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string ConnectionString, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string UserID, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string Password, [In, Optional, DefaultParameterValue(-1)] int Options);

        /// <summary>
        ///   <para> Obtains database schema information from the provider.</para>
        /// </summary>
        /// <param name="Schema">   <para> A SchemaEnum value that specifies the type of schema query to run. Each possible value corresponds to a GUID from the OLE DB specification that defines the schema query results. Providers that implement the GUIDs can support the queries. Even so, each provider might not support all rowset values, and might provide additional values that you can use with the Schema parameter. An error occurs if the specified Schema query is not supported by the provider.</para>
        /// </param>
        /// <param name="Restrictions">   <para> An optional Variant array of query constraints that further define the schema query to run. Each array element specifies a value for a column of the specified schema. By setting schema elements in index, you can indicate all values up to and including that column, but no values for columns of greater ordinal value than the element with the greatest index set. For a list of the constraints for each OLE DB-defined Schema query, see <see href="http://msdn2.microsoft.com/en-us/library/ms806218(VS.85).aspx">ADO Programmer's Guide, and Appendix B</see>. </para>
        /// </param>
        /// <param name="SchemaID">   <para> The GUID that identifies the provider-specified schema query, when the Schema argument is set to adSchemaProviderSpecific.</para>
        /// </param>
        /// <returns>
        ///   <para> A Recordset object that contains the requested schema information. The contents, its fields, and whether it supports updates or deletions depends on the value of the Schema parameter.</para>
        /// </returns>
        /// <remarks>
        ///   <para> When you call OpenSchema on a Connection with a Shape command (one that contains a compute clause), the provider supplies all record constraint columns for the chapter columns in addition to the requested schema columns. When the Provider and the Microsoft Data Shaping Service for OLE DB are used together, the Data Shaping service performs this task by appending columns to the result.</para>
        /// </remarks>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(19)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Recordset OpenSchema
            ([In] SchemaEnum Schema, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Restrictions, [In, Optional, MarshalAs(UnmanagedType.Struct)] object SchemaID);

        /// <summary>
        ///   <para> Cancels the execution of a pending asynchronous Execute or Open operation.</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(21)]
        void Cancel();
    }
}
