using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace interop.adodb
{
    /// <summary>
    /// This class has no managed body: the runtime creates the COM coclass from the Guid, and every
    /// extern method is dispatched through the interface, with each DispId fixed to the slot the
    /// type library expects. Reordering or renumbering a DispId breaks late-bound callers, so new
    /// members must keep the existing numbers. Because the class carries the FLicensed flag,
    /// creation can fail on a machine where the component is not registered for licensed use.
    /// </summary>
    [ComImport, Guid("00000566-0000-0010-8000-00AA006D2EA4")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate|TypeLibTypeFlags.FLicensed)]
    [ClassInterface(ClassInterfaceType.None), SuppressUnmanagedCodeSecurity]
    public class StreamClass : _Stream, Stream
    {
        /// <summary>
        ///   <para> Reads binary data of the number of Bytes from the <see cref=".interop.adodb.Stream" />.</para>
        /// </summary>
        /// <param name="NumBytes">   <para> A long value specifying the number of Bytes to read.</para>
        /// </param>
        /// <returns>
        ///   <para> A Variant value containing the data that was read from the Stream.</para>
        /// </returns>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(9)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object Read([In, Optional, DefaultParameterValue(-1)] int NumBytes);

        /// <summary>
        ///   <para> Opens a Stream object containing a <see href="http://msdn2.microsoft.com/en-us/library/ms771739(VS.85).aspx">Resource object</see>, an object that has a <see href="http://msdn2.microsoft.com/en-us/library/ms768823(VS.85).aspx">Binding object</see>, or an absolute URL .</para>
        /// </summary>
        /// <param name="Source">   <para> A Variant value containing a String with an absolute URL, or an object containing a Resource object or Binding object. </para>
        /// </param>
        /// <param name="Mode">   <para> A <see cref=".interop.adodb.ConnectModeEnum" /> value that indicates the access mode. </para>
        /// </param>
        /// <param name="Options">   <para> A <see cref=".interop.adodb.StreamOpenOptionsEnum" /> value that indicates the options for the open. </para>
        /// </param>
        /// <param name="UserName">   <para> If the Source parameter identifies a Resource object, this parameter identifies the user. If UserName is empty, the OLE DB Provider for Internet Publishing uses the context of the process.</para>
        /// </param>
        /// <param name="Password">   <para> If the Source parameter identifies the Resource object and the UserName parameter is not empty, this parameter is used as the Web password for the user.</para>
        /// </param>
        /// <remarks>
        ///   <para> The following considerations are product-specific and vary across versions:</para>
        ///   <para> In ADO 2.5 and earlier, Open was a method on the <see href="http://msdn2.microsoft.com/en-us/library/ms773760(VS.85).aspx">Recordset</see> object. In ADO 2.6 and later, the Open method is available only from Stream objects.</para>
        /// </remarks>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(10)]
        public virtual extern void Open
            ([In, Optional, MarshalAs(UnmanagedType.Struct)] object Source, [In, Optional, DefaultParameterValue(ConnectModeEnum.adModeUnknown)] ConnectModeEnum Mode, [In, Optional, DefaultParameterValue(StreamOpenOptionsEnum.adOpenStreamUnspecified)] StreamOpenOptionsEnum Options, [In, Optional, MarshalAs(UnmanagedType.BStr), DefaultParameterValue("")] string UserName, [In, Optional, MarshalAs(UnmanagedType.BStr), DefaultParameterValue("")] string Password);

        /// <summary>
        ///   <para> Closes the Stream object.</para>
        /// </summary>
        /// <remarks>
        ///   <para> The following considerations are product-specific and vary across versions:</para>
        ///   <para> In ADO 2.5 and earlier, Close was a method on the <see href="http://msdn2.microsoft.com/en-us/library/ms773760(VS.85).aspx">Recordset</see> object. In ADO 2.6 and later, the Close method is available only from Stream objects.</para>
        ///   <para> Important: Closing an object by writing Set object = Nothing only releases the last reference to that object that your program holds and does not guarantee that the object itself is closed and destroyed. This example does not close any child objects that might be referenced by the object being closed. An object can have more than one reference at any time and references held by other objects are not released. In some scenarios, for example when there is a circular reference, the object cannot be destroyed. You should always explicitly release each object when the program no longer needs it and before leaving the procedure that contains your code. Do not rely on implicitly disposing an object by setting object variables to Nothing .</para>
        /// </remarks>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(11)]
        public virtual extern void Close();

        /// <summary>
        ///   <para> Skips the line at the current position of the character Stream object using a TextStream object.</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(12)]
        public virtual extern void SkipLine();

        /// <summary>
        ///   <para> Writes a binary data value to a Stream object. If <see href="http://msdn2.microsoft.com/en-us/library/ms771572(VS.85).aspx">Stream object</see> was created by Record.Source or Record.GetChildren and <see href="http://msdn2.microsoft.com/en-us/library/ms771537(VS.85).aspx">Connection object</see> that was used to create Record is <see href="http://msdn2.microsoft.com/en-us/library/ms774250(VS.85).aspx">Connection.</see> used to close Stream flushed automatically before connection close.</para>
        /// </summary>
        /// <param name="Buffer">   <para> A Variant value containing data to be written to the Stream.</para>
        /// </param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(13)]
        public virtual extern void Write
            ([In, MarshalAs(UnmanagedType.Struct)] object Buffer);

        /// <summary>
        ///   <para> Places the end-of-stream marker after the current position in a <see cref=".interop.adodb.Stream" />.</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(14)]
        public virtual extern void SetEOS();

        /// <summary>
        ///   <para> Copies entire capacity of a <see href="http://msdn2.microsoft.com/en-us/library/ms780571(VS.85).aspx">Stream  object</see> binding to parameter object.</para>
        /// </summary>
        /// <param name="DestStream">   <para> A Stream object to which the current Stream is copied.</para>
        /// </param>
        /// <param name="CharNumber">   <para> A long value that designates number of characters or Bytes to copy. The default value, -1, copies the entire Stream.</para>
        /// </param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(15)]
        public virtual extern void CopyTo
            ([In, MarshalAs(UnmanagedType.Interface)] Stream DestStream, [In, Optional, ComAliasName("interop.adodb.ADO_LONGPTR"), DefaultParameterValue(unchecked((int)4294967295U))] int CharNumber);

        /// <summary>
        ///   <para> Forces the contents of the stream's buffer to be written to the underlying object. If the stream comes from the OLE DB Provider for Internet Publishing, all data on the Stream object is written to the Resource object. If you access an object that has a Binding object, all data on the Stream object is written to the <see href="http://msdn2.microsoft.com/en-us/library/ms773776(VS.85).aspx">Stream</see> object.</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(16)]
        public virtual extern void Flush();

        /// <summary>
        ///   <para> Saves the binary contents of a Stream object to a file.</para>
        /// </summary>
        /// <param name="FileName">   <para> A String value that contains the full file name, including path, of the file to be created. If a file with the specified name does not exist, a new file is created. If a file with the specified name does exist, the options specified in the Options parameter apply.</para>
        /// </param>
        /// <param name="Options">   <para> A <see cref=".interop.adodb.SaveOptionsEnum" /> value that specifies whether or not a new file is created.</para>
        /// </param>
        /// <remarks>
        ///   <para> The following considerations are product-specific and vary across versions:</para>
        ///   <para> In ADO 2.5 and earlier, SaveToFile was a method on the <see href="http://msdn2.microsoft.com/en-us/library/ms773760(VS.85).aspx">Recordset</see> object. In ADO 2.6 and later, the SaveToFile method is available only from Stream objects.</para>
        /// </remarks>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(17)]
        public virtual extern void SaveToFile
            ([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In, Optional, DefaultParameterValue(SaveOptionsEnum.adSaveCreateNotExist)] SaveOptionsEnum Options);

        /// <summary>
        ///   <para> Loads the contents of a file into an open <see cref=".interop.adodb.Stream" /> object.</para>
        /// </summary>
        /// <param name="FileName">   <para> A String value that contains the absolute path of the file to be opened.</para>
        /// </param>
        /// <remarks>
        ///   <para> Note: If an open Stream contains a previous file, loading a new file discards the previous file contents.</para>
        /// </remarks>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(18)]
        public virtual extern void LoadFromFile
            ([In, MarshalAs(UnmanagedType.BStr)] string FileName);

        /// <summary>
        ///   <para> Reads a String value from an open Stream.</para>
        /// </summary>
        /// <param name="NumChars">   <para> A long value specifying the number of characters that will be read.</para>
        /// </param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(19)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string ReadText
            ([In, Optional, DefaultParameterValue(-1)] int NumChars);

        /// <summary>
        ///   <para> Writes character data to a Stream object.</para>
        /// </summary>
        /// <param name="Data">   <para> A Variant value containing the character data to be written.</para>
        /// </param>
        /// <param name="Options">   <para> A <see cref=".interop.adodb.StreamWriteEnum" /> value that specifies whether the method will write the parameter as a string or the parameter contents as a single line followed by a line separator (alternatively, a newline character can be specified in the String data to be written; use Chr(10) to specify a newline character). By default, the value is false .</para>
        /// </param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(20)]
        public virtual extern void WriteText
            ([In, MarshalAs(UnmanagedType.BStr)] string Data, [In, Optional, DefaultParameterValue(StreamWriteEnum.adWriteChar)] StreamWriteEnum Options);

        /// <summary>
        ///   <para> Cancels execution of a pending, asynchronous, Open method call.</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(21)]
        public virtual extern void Cancel();
    }

    /// <summary>
    ///   <para>Specifies options for opening the Stream</para>
    /// </summary>
    [System.Runtime.InteropServices.Guid("0000057A-0000-0010-8000-00AA006D2EA4")]
    public enum StreamOpenOptionsEnum
    {
        /// <summary>
        /// The value -1 means no option was chosen. It is the default for the Options argument of
        /// Open, so changing it changes what a call that leaves Options out actually sends.
        /// </summary>
        adOpenStreamUnspecified = -1,
        /// <summary>
        /// Async and FromRecord are separate values (1 and 4), so they can be combined. For
        /// example, 1 | 4 gives 5 to open asynchronously from a record; an asynchronous open can
        /// later be stopped with Cancel.
        /// </summary>
        adOpenStreamAsync = 1,
        adOpenStreamFromRecord = 4
    }

    /// <summary>
    /// Unlike its neighbours, this enum carries no Guid, so it is not bound to a type library
    /// entry. Its values are passed as plain integers where a count of bytes or characters is
    /// expected.
    /// </summary>
    public enum StreamReadEnum
    {
        /// <summary>
        /// -1 matches the DefaultParameterValue of Read and ReadText, so leaving the count out
        /// reads to the end of the stream.
        /// </summary>
        adReadAll = -1,
        /// <summary>
        /// -2 stands in for a count to ask for a single line. Counts must stay non-negative for
        /// this sentinel to remain distinct from a real length.
        /// </summary>
        adReadLine = -2
    }

    /// <summary>
    /// Stream values are numbered from 1, so a zero value of this enum is not a valid stream type.
    /// </summary>
    [System.Runtime.InteropServices.Guid("00000576-0000-0010-8000-00AA006D2EA4")]
    public enum StreamTypeEnum
    {
        adTypeBinary = 1,
        adTypeText = 2
    }

    /// <summary>
    /// The hidden st-prefixed members are aliases with the same values as the ad-prefixed members
    /// (0 and 1). Both names map to one value, so comparing or switching on them cannot tell them
    /// apart.
    /// </summary>
    [System.Runtime.InteropServices.Guid("0000057B-0000-0010-8000-00AA006D2EA4")]
    public enum StreamWriteEnum
    {
        /// <summary>
        /// 0 is the WriteText default: it writes the text as given, with no line separator added.
        /// </summary>
        adWriteChar,
        adWriteLine,
        [TypeLibVar(TypeLibVarFlags.FHidden)]
        stWriteChar = adWriteChar,
        [TypeLibVar(TypeLibVarFlags.FHidden)]
        stWriteLine = adWriteLine
    }

    /// <summary>
    /// This enum has a single member with value 2. Its zero value is not a defined member.
    /// </summary>
    [System.Runtime.InteropServices.Guid("00000549-0000-0010-8000-00AA006D2EA4")]
    public enum StringFormatEnum
    {
        adClipString = 2
    }

    /// <summary>
    /// The values are single bits (1 &lt;&lt; 17, 1 &lt;&lt; 18, 1 &lt;&lt; 19, 1 &lt;&lt; 20), so
    /// they can be ORed together. For example, CommitRetaining | AbortRetaining is 393216.
    /// </summary>
    [System.Runtime.InteropServices.Guid("00000524-0000-0010-8000-00AA006D2EA4")]
    public enum XactAttributeEnum
    {
        /// <summary>
        /// The Retaining flags make a commit or abort start a new transaction right away. This is
        /// why the CommitTrans and RollbackTrans summaries say they may also start one.
        /// </summary>
        adXactCommitRetaining = 131072,
        adXactAbortRetaining = 262144,
        [TypeLibVar(TypeLibVarFlags.FHidden)]
        adXactAsyncPhaseOne = 524288,
        [TypeLibVar(TypeLibVarFlags.FHidden)]
        adXactSyncPhaseOne = 1048576
    }
}
