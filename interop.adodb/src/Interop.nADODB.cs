/*
 * Declares the managed view of the ADO COM library: four enums of option and result codes, two COM
 * interfaces for connections and commands, and two coclass wrappers that implement them. Every
 * member marked InternalCall has no managed body; the runtime forwards each call through COM
 * interop to the underlying object, matching members by their DispId. Strings cross the boundary
 * as BSTRs and object arguments as VARIANTs, as the MarshalAs attributes state. Integer Options
 * parameters default to -1, the value the enums name as unspecified, so omitting them sends that
 * sentinel.
 */
namespace interop.adodb {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Command-type codes passed as the int Options of Execute. Apart from adCmdUnspecified, each
    /// member occupies its own bit (1, 2, 4, 8, 256, 512), so combining two with OR, for example
    /// adCmdText | adCmdStoredProc, gives 5 with no overlap.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("0000052E-0000-0010-8000-00AA006D2EA4")]
    public enum CommandTypeEnum : int {
        /// <summary>
        /// -1 is the default Options value in every Execute signature below. In two's complement it
        /// has every bit set, so OR-ing it with any other member still yields -1.
        /// </summary>
        [TypeLibVar(((System.Int16)(0x0040)))]
        adCmdUnspecified = -1,
            /// adCmdUnknown -> 8
        adCmdUnknown = 0x8,
            /// adCmdText -> 1
        adCmdText = 0x1,
            /// adCmdTable -> 2
        adCmdTable = 0x2,
            /// adCmdStoredProc -> 4
        adCmdStoredProc = 0x4,
            /// adCmdFile -> 256
        adCmdFile = 0x100,
            /// adCmdTableDirect -> 512
        adCmdTableDirect = 0x200,
    }
    
    /// <summary>
    /// Options codes for Open, whose int Options parameter also defaults to -1, the
    /// adConnectUnspecified value.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("00000541-0000-0010-8000-00AA006D2EA4")]
    public enum ConnectOptionEnum : int {
        [TypeLibVar(((System.Int16)(0x0040)))]
        adConnectUnspecified = -1,
        /// <summary>
        /// Open declares Options as int rather than as this enum, so this value must be cast to int
        /// when passed.
        /// </summary>
        adAsyncConnect = 16,
    }
    
    /// <summary>
    /// Values run 1 to 4 with no zero member, so default(ConnectPromptEnum) is 0 and matches none
    /// of them.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("00000520-0000-0010-8000-00AA006D2EA4")]
    public enum ConnectPromptEnum : int {
        adPromptAlways = 1,
        adPromptComplete = 2,
        adPromptCompleteRequired = 3,
        adPromptNever = 4,
    }
    
    /// <summary>
    /// Comparison results numbered 0 to 4. Unlike ConnectPromptEnum, 0 is a real member here, so an
    /// unset field of this type reads as adCompareLessThan.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("00000545-0000-0010-8000-00AA006D2EA4")]
    public enum CompareEnum : int {
        adCompareLessThan = 0,
        adCompareEqual = 1,
        adCompareGreaterThan = 2,
        adCompareNotEqual = 3,
        /// <summary>
        /// Means the two items have no defined order; code that maps results onto less, equal or
        /// greater has to handle this value separately.
        /// </summary>
        adCompareNotComparable = 4,
    }
    
    /// <summary>
    /// COM interface for a connection, inheriting _ADO. With ComImport the runtime builds no
    /// implementation and calls go to the COM object cast to it; for such interfaces methods map to
    /// vtable slots in declaration order, so reordering or removing members shifts every later
    /// call.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Reflection.DefaultMemberAttribute("ConnectionString")]
    [System.Runtime.InteropServices.GuidAttribute("00000515-0000-0010-8000-00AA006D2EA4")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((System.Int16)(4176)))]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public interface Connection15 : _ADO {
        
        /// <summary>
        /// Default member (DispId 0): the OLE DB connection string, read and written as a BSTR.
        /// </summary>
        [DispId(0)]
        string ConnectionString {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            // The setter converts the managed string into a BSTR; [In] marks it as copied only
            // toward the COM object.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        /// Close -> void
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(5)]
        void Close();
        
        /// <summary>
        /// Runs CommandText on this connection and returns a Recordset interface. RecordsAffected
        /// comes back as a VARIANT converted to object, so callers cast or convert it before use;
        /// Options takes a CommandTypeEnum value as int.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Recordset Execute(
                    [In()] [MarshalAs(UnmanagedType.BStr)] string CommandText, 
                    [Out()] [Optional()] [MarshalAs(UnmanagedType.Struct)] out object RecordsAffected, 
                    [In()] int Options = -1);
        
        /// BeginTrans -> System.Int32
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(7)]
        int BeginTrans();
        
        /// CommitTrans -> void
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(8)]
        void CommitTrans();
        
        /// RollbackTrans -> void
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(9)]
        void RollbackTrans();
        
        /// <summary>
        /// Every argument has a default, so Open() with no arguments compiles; it then sends three
        /// empty BSTRs and Options -1, the adConnectUnspecified value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(10)]
        void Open(
                    [In()] [MarshalAs(UnmanagedType.BStr)] string ConnectionString = "", 
                    [In()] [MarshalAs(UnmanagedType.BStr)] string UserID = "", 
                    [In()] [MarshalAs(UnmanagedType.BStr)] string Password = "", 
                    [In()] int Options = -1);
        
        /// <summary>
        /// Schema is sent by value as a SchemaEnum; Restrictions and SchemaID are optional
        /// VARIANTs, and C# callers may leave them out, in which case the compiler supplies
        /// Type.Missing for these COM parameters.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(19)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Recordset OpenSchema(
                    [In()] SchemaEnum Schema, 
                    [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object Restrictions, 
                    [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object SchemaID);
    }
    
    /// <summary>
    /// COM interface for a command, extending Command15; declaration order fixes vtable slots here
    /// too. DefaultMember names Parameters, so languages that honour that attribute resolve an
    /// unnamed member access to it. let_ActiveConnection is the assignment accessor of DispId 1
    /// exposed as a plain SpecialName method; its value travels as a VARIANT, so the signature
    /// accepts any object the marshaler can wrap.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Reflection.DefaultMemberAttribute("Parameters")]
    [System.Runtime.InteropServices.GuidAttribute("0000054E-0000-0010-8000-00AA006D2EA4")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((System.Int16)(4304)))]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public interface Command25 : Command15 {
        
        /// Set property
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [DispId(1)]
        void let_ActiveConnection(
                            [In()] [MarshalAs(UnmanagedType.Struct)] object ppvObject);
        
        /// <summary>
        /// DispId 5 here, while the connection's Execute uses 6; dispatch ids are resolved per
        /// interface. Parameters is passed by ref as a VARIANT, so the COM side may write it back
        /// and the caller's variable can hold a different value after the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Recordset Execute(
                    [Out()] [Optional()] [MarshalAs(UnmanagedType.Struct)] out object RecordsAffected, 
                    [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] ref object Parameters, 
                    [In()] int Options = -1);
        
        /// <summary>
        /// Builds a Parameter; the DefaultParameterValue attributes give what is sent when an
        /// argument is omitted: Name empty, Type adEmpty, Direction adParamInput, Size 0. Size
        /// carries the ADO_LONGPTR alias but is declared int, so the largest size this signature
        /// passes is 2,147,483,647. Value is an optional VARIANT.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Parameter CreateParameter(
                    [In()] [Optional()] [DefaultParameterValue("")] [MarshalAs(UnmanagedType.BStr)] string Name, 
                    [In()] [Optional()] [DefaultParameterValue(DataTypeEnum.adEmpty)] DataTypeEnum Type, 
                    [In()] [Optional()] [DefaultParameterValue(ParameterDirectionEnum.adParamInput)] ParameterDirectionEnum Direction, 
                    [In()] [Optional()] [DefaultParameterValue(0)] [ComAliasName("interop.adodb.ADO_LONGPTR")] int Size, 
                    [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object Value);
        
        /// <summary>
        /// DispId 10, the same id CommandClass.Cancel uses when implementing it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(10)]
        void Cancel();
    }
    
    /// <summary>
    /// Managed coclass wrapper for a connection; constructing it makes the runtime create the COM
    /// object registered under this Guid and bind each extern member to it. ComSourceInterfaces
    /// names ConnectionEvents as the event source, the doubled null ending the name list, and
    /// ConnectionEvents_Event lets .NET handlers subscribe to those events. ClassInterfaceType.None
    /// means no class interface is generated, so the object is reached only through the interfaces
    /// it lists.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("00000514-0000-0010-8000-00AA006D2EA4")]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute("interop.adodb.ConnectionEvents\0\0")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((System.Int16)(6)))]
    [System.Reflection.DefaultMemberAttribute("ConnectionString")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class ConnectionClass : _Connection, Connection, ConnectionEvents_Event {
        
        /// <summary>
        /// Mirrors the default member of Connection15, with the same DispId 0 and BSTR marshaling
        /// in both directions.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        public virtual extern string ConnectionString {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Like every method in this class, extern with InternalCall: the runtime supplies the body
        /// and forwards the call to the COM object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        public virtual extern void Close();
        
        /// <summary>
        /// Same contract as the interface Execute: RecordsAffected returns as a VARIANT-backed
        /// object and Options defaults to -1, adCmdUnspecified.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern Recordset Execute([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string CommandText, [System.Runtime.InteropServices.OutAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object RecordsAffected, [System.Runtime.InteropServices.InAttribute()] int Options = -1);
        
        /// <summary>
        /// The int result comes straight from the COM method; nothing in this class inspects it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        public virtual extern int BeginTrans();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        public virtual extern void CommitTrans();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        public virtual extern void RollbackTrans();
        
        /// <summary>
        /// Same defaults as the interface Open: omitted arguments send empty BSTRs and Options -1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        public virtual extern void Open([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string ConnectionString = "", [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string UserID = "", [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Password = "", [System.Runtime.InteropServices.InAttribute()] int Options = -1);
        
        /// <summary>
        /// Restrictions and SchemaID may be omitted from C#, which then passes Type.Missing for
        /// each.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern Recordset OpenSchema([System.Runtime.InteropServices.InAttribute()] SchemaEnum Schema, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Restrictions, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object SchemaID);
        
        /// <summary>
        /// DispId 21, unlike the DispId 10 Cancel on the command types; Connection15 declares no
        /// Cancel, so this member comes from another interface the class implements.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        public virtual extern void Cancel();
    }
    
    /// <summary>
    /// Managed coclass wrapper for a command, implementing _Command and Command; its members repeat
    /// the DispIds of Command25 (1, 5, 6, 10), so a call reaches the same COM member whichever of
    /// these types the caller holds.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("00000507-0000-0010-8000-00AA006D2EA4")]
    [System.Reflection.DefaultMemberAttribute("Parameters")]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((System.Int16)(6)))]
    public class CommandClass : _Command, Command {
        
        /// <summary>
        /// Assigns the command's connection through DispId 1; the VARIANT parameter lets a
        /// connection object or any other marshalable value be handed over unchanged by this
        /// signature.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        public virtual extern void let_ActiveConnection([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object ppvObject);
        
        /// <summary>
        /// Parameters is by ref, so the value the caller passes in may be replaced by the COM side
        /// before the call returns.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern Recordset Execute([System.Runtime.InteropServices.OutAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object RecordsAffected, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object Parameters, [System.Runtime.InteropServices.InAttribute()] int Options = -1);
        
        /// <summary>
        /// Omitted arguments take the DefaultParameterValue values: empty Name, adEmpty,
        /// adParamInput and Size 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern Parameter CreateParameter([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute("")] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute(DataTypeEnum.adEmpty)] DataTypeEnum Type, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute(ParameterDirectionEnum.adParamInput)] ParameterDirectionEnum Direction, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute(0)] [System.Runtime.InteropServices.ComAliasNameAttribute("interop.adodb.ADO_LONGPTR")] int Size, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Value);
        
        /// <summary>
        /// Forwards to the command object's Cancel through DispId 10.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        public virtual extern void Cancel();
    }
}
