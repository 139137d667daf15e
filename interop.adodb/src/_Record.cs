using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace interop.adodb
{
    /// <summary>
    ///   <para> The <see href="http://msdn2.microsoft.com/en-us/library/ms775805(VS.85).aspx">Record</see> object represents a row in a Recordset, a row result from an SQL query, or a file or directory on a file system.</para>
    /// </summary>
    [ComImport, Guid("00000562-0000-0010-8000-00AA006D2EA4"), TypeLibType(TypeLibTypeFlags.FDispatchable|TypeLibTypeFlags.FDual|TypeLibTypeFlags.FHidden), DefaultMember("Fields")]
    [SuppressUnmanagedCodeSecurity]
    public interface _Record:_ADO
    {
        /// <summary>
        ///   <para> Indicates the Connection object that the Record object belongs to.</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1), SpecialName]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_ActiveConnection();

        /// <summary>
        ///   <para> Indicates the Connection object that the Record object belongs to.</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1), SpecialName]
        void let_ActiveConnection
            ([In, MarshalAs(UnmanagedType.BStr)] string pvar);

        /// <summary>
        ///   <para> Indicates the Connection object that the Record object belongs to.</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1), SpecialName]
        void set_ActiveConnection
            ([In, MarshalAs(UnmanagedType.Interface)] Connection pvar);

        /// <summary>
        ///   <para> Returns or sets a String value that indicates the URL or absolute path to the Record. Use this method to return or set the name of source for tree traversal. After Source is set, other methods and properties operate using the location specified in Source. In OLE DB terminology, Source is the combination of the root URL (also named root object) and the relative URL for the Record.</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(3), SpecialName]
        void let_Source
            ([In, MarshalAs(UnmanagedType.BStr)] string pvar);

        /// <summary>
        ///   <para> Moves a file or directory and its contents mapped by the source URL to a new location specified by the destination URL. This method returns representing the new location of the source record.</para>
        /// </summary>
        /// <param name="Source">   <para> A String value that indicates the URL of the file or directory to move. Default value for this parameter is the URL of the current instance.</para>
        /// </param>
        /// <param name="Destination">   <para> A String value that indicates the destination URL for the file or directory. Default value for this parameter is equal to Source.</para>
        /// </param>
        /// <param name="UserName">   <para> The user name to use for access. If this argument is empty, the access is in the context of the logon process.</para>
        /// </param>
        /// <param name="Password">   <para> The user's password for access, and used if a Web based password is needed.</para>
        /// </param>
        /// <param name="Options">   <para> A <see cref=".interop.adodb.MoveRecordOptionsEnum" /> value that specifies whether to overwrite an existing file or directory (if one exists) when moving the source file or directory to the designated destination.</para>
        /// </param>
        /// <param name="Async">   <para> Indicate whether the method is asynchronous or not. If Async is 'true', MoveRecord method is asynchronous, if Async is 'false' or parameter is empty, MoveRecord method is synchronous.</para>
        /// </param>
        /// <returns>
        ///   <para> A BSTR that specifies the location of the resource copy that MoveRecord moved to. This string is the destination URL of record as a BSTR.</para>
        /// </returns>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(6)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string MoveRecord
            ([In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string Source, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string Destination, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string UserName, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string Password, [In, Optional, DefaultParameterValue(MoveRecordOptionsEnum.adMoveUnspecified)] MoveRecordOptionsEnum Options, [In, Optional, DefaultParameterValue(false)] bool Async);

        /// <summary>
        ///   <para> Copies a file or directory and its contents mapped by the source URL to a new location specified by the destination URL. This method returns  representing the new location of the source record.</para>
        /// </summary>
        /// <param name="Source">   <para> A String value that indicates the URL of the file or directory to copy. Default value for this parameter is the URL of the current instance.</para>
        /// </param>
        /// <param name="Destination">   <para> A String value that indicates the destination URL for the file or directory. Default value for this parameter is equal to Source.</para>
        /// </param>
        /// <param name="UserName">   <para> The user name to use for access. If this argument is empty, the access is in the context of the logon process.</para>
        /// </param>
        /// <param name="Password">   <para> The user's password for access, and used if a Web based password is needed.</para>
        /// </param>
        /// <param name="Options">   <para> A <see cref=".interop.adodb.CopyRecordOptionsEnum" /> value that specifies whether to overwrite an existing file or directory (if one exists) when copying the source file or directory to the designated destination.</para>
        /// </param>
        /// <param name="Async">   <para> Should always be 'false'.</para>
        /// </param>
        /// <returns>
        ///   <para> A BSTR that specifies the location of the resource copy that CopyRecord copied to. This string is the destination URL of record as a BSTR.</para>
        /// </returns>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(7)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string CopyRecord
            ([In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string Source, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string Destination, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string UserName, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string Password, [In, Optional, DefaultParameterValue(CopyRecordOptionsEnum.adCopyUnspecified)] CopyRecordOptionsEnum Options, [In, Optional, DefaultParameterValue(false)] bool Async);

        /// <summary>
        ///   <para> Removes the row identified by the current Record object from the Recordset.</para>
        /// </summary>
        /// <param name="Source">   <para> A String value that indicates the URL to the resource to be deleted.</para>
        /// </param>
        /// <param name="Async">   <para> A Boolean value that indicates whether the method is asynchronous or not.</para>
        /// </param>
        /// <remarks>
        ///   <para> DeleteRecord is similar to the Delete method on Recordset, but the semantics are different.</para>
        ///   <para> You can delete files and directories using this method. If you want to delete a file or a directory you must open the Record object using the Source parameter to Open or by setting it by the Source property. After the specified file or directory is deleted, the Record object represents the object that the URL used to map to.</para>
        ///   <para> For recordsets that have children records, the children are deleted when you call DeleteRecord. For example, if you call DeleteRecord on recordset that has files, all of those files will also be deleted from the file system.</para>
        /// </remarks>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(8)]
        void DeleteRecord
            ([In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string Source, [In, Optional, DefaultParameterValue(false)] bool Async);

        /// <summary>
        ///   <para> Opens an existing Record or creates a new file or directory.</para>
        /// </summary>
        /// <param name="Source">   <para> The source of a record. Can be a URL, Command object, or source code depending on the value that's passed in ActiveConnection and Mode . Source is optional if you are opening an existing file or directory using a URI or absolute URL. Use Mode to specify READ, WRITE, or READ/WRITE. If you omit this optional parameter, via another method, the Open operation uses current value of property.</para>
        /// </param>
        /// <param name="ActiveConnection">   <para> Optional if Source is an absolute URL. The variant that represents either the Connection object on which to open an existing record or a String value that specifies connection parameters. If the Record is not part of a collection, the Source and ActiveConnection arguments must contain these values. If you omit this optional parameter, the Open operation uses the value of <see href="http://msdn2.microsoft.com/en-us/library/ms779337(VS.85).aspx">Record</see>.ActiveConnection . If you pass a Command object that has a Connection in its ActiveConnection property or pass a Command object with a null ActiveConnection property, the runtime throws an error. For more information about Variant as a return type or as a parameter, see <see href="http://msdn2.microsoft.com/en-us/library/ms773796(VS.85).aspx">Remarks</see> .</para>
        /// </param>
        /// <param name="Mode">   <para> A <see cref=".interop.adodb.ConnectModeEnum" /> value that specifies the read-access and write-access privileges that are to be given to the record. If you omit this optional parameter, the Open operation uses adModeUnknown by default, but APIs such as MDAC 2.8 will override this value according to Source and ActiveConnection . If you explicitly specify the Mode for an open Record object, you override these implicit values. The mode remains this explicit value for the entire life of the Record object.</para>
        /// </param>
        /// <param name="CreateOptions">   <para> A RecordCreateOptionsEnum value. Read The optional CreateOptions parameter specifies one of the RecordCreateOptionsEnum values. It also specifies whether to create a new file or directory or fail if the file or directory does not exist. If you omit this optional parameter, the Open operation waits for the asynchronous creation of the file or directory to complete before returning. Note that asynchronous file creation could take a significant amount of time.</para>
        /// </param>
        /// <param name="Options">   <para> A RecordOpenOptionsEnum value specifies options for opening the record. If you omit this optional parameter, the Open operation defaults to a record open that helps you navigate the additional properties, streams, and collections available from HTTP.</para>
        /// </param>
        /// <param name="UserName">   <para> A String value that specifies the user name on the Web. If this optional parameter is not used, the process context is used.</para>
        /// </param>
        /// <param name="Password">   <para> A String value that specifies the sender's logon password. If this optional parameter is not used, the process context is used.</para>
        /// </param>
        /// <remarks>
        ///   <para> If you want to open a Record object that is not part of a Record collection, the <see cref=".interop.adodb.Stream" />, Source, or <see href="http://msdn2.microsoft.com/en-us/library/ms779337(VS.85).aspx">Record.ActiveConnection</see> properties must be valid. However, if the Record object is not associated with a collection or a parent collection, the Record.Source and Record.ActiveConnection properties are also specified. Specifying source in properties after the fact causes an error. Passing a variant second argument at runtime causes an error because the runtime expects a Connection object as the second parameter.</para>
        ///   <para> If the ActiveConnection parameter is specified along with the Source parameter and both Connection and Source parameters are valid the Source parameter indicates the record that must be opened.</para>
        /// </remarks>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(9)]
        void Open
            ([In, Optional, MarshalAs(UnmanagedType.Struct)] object Source, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ActiveConnection, [In, Optional, DefaultParameterValue(ConnectModeEnum.adModeUnknown)] ConnectModeEnum Mode, [In, Optional, DefaultParameterValue(RecordCreateOptionsEnum.adFailIfNotExists)] RecordCreateOptionsEnum CreateOptions, [In, Optional, DefaultParameterValue(RecordOpenOptionsEnum.adOpenRecordUnspecified)] RecordOpenOptionsEnum Options, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string UserName, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string Password);

        /// <summary>
        ///   <para> Closes a Record object. Closing a Record object does not remove it from the Recordset; it releases any underlying connection to the data source.</para>
        /// </summary>
        /// <remarks>
        ///   <para> The difference between using the Close method and setting the Record object to Nothing is that Close does not release resources as long as a Fields collection object belonging to the Record object still exists. Therefore, you must return the results of the GetChildren method and write Set rstChild = Nothing, or use Close on the Fields collection returned by the GetChildren method. Otherwise, the memory is not released until your application ends.</para>
        ///   <para> You won't get an error if you invoke the Close method on a closed Record object, but you will get an error if there is a pending transmission from that Record. If there is a pending transmission when you close the Record, the call to the Close method will block until the completion of the transmission. You can call the Cancel method to determine if there is a pending asynchronous transmission.</para>
        ///   <para> Not all properties on a closed Record object are available. For example, you cannot check the State property to determine the state of a closed Record.</para>
        /// </remarks>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(10)]
        void Close();

        /// <summary>
        ///   <para> Returns a Recordset object containing the files in a folder.</para>
        /// </summary>
        /// <returns>
        ///   <para> A Recordset object.</para>
        /// </returns>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(12)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Recordset GetChildren();

        /// <summary>
        ///   <para> Cancels execution of a pending, asynchronous, Open method call.</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(13)]
        void Cancel();
    }
}
