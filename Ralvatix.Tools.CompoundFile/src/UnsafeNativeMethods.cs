using System;
using System.Runtime.InteropServices;

namespace Ralvatix.Tools.CompoundFile
{
    /// <summary>
    ///   Contains P/Invoke declarations for unsafe Win32 functions and constants.
    /// </summary>
    /// <remarks>
    ///   The functions in this class should not be called without demanding Security permissions.
    ///   Otherwise, you risk exposing methods with pointer arguments to users that weren't intended. See:
    ///     http://msdn.microsoft.com/library/en-us/cpguide/html/cpconusingpointersecurity.asp
    ///   The methods and constants trust that the params passed in are valid and used correctly,
    ///   so only internal methods that have controlled invocation should use this class.
    /// </remarks>
    [System.Security.Permissions.HostProtection(System.Security.Permissions.SecurityAction.LinkDemand, MayLeakOnAbort = true)]
    internal static class UnsafeNativeMethods
    {
        //--------------------------------------------------------------------------
        // Members
        //--------------------------------------------------------------------------
        #region Members

        #region Structs

        /// <summary>
        ///   Encapsulates information passed to the <see cref="StgCreateStorageEx"/> and
        ///   <see cref="StgOpenStorageEx"/> functions to describe the requested structured storage object.
        /// </summary>
        public struct STGOPTIONS
        {
            /// <summary>
            ///   Specifies the version number of the structured storage implementation
            ///   that should be used in creating or opening the structured storage file.
            /// </summary>
            public ushort usVersion;

            /// <summary>
            ///   Reserved for future use; must be zero.
            /// </summary>
            public ushort reserved;

            /// <summary>
            ///   Specifies the sector size, in bytes, that should be used when creating the
            ///   structured storage file with version 2 of the structured storage implementation.
            /// </summary>
            public uint uiSectorSize;

            /// <summary>
            ///   Specifies the exclusive access target that is to be overridden with the specified object;
            ///   must be specified with STGM.TRANSACT_EXCLUSIVE.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pwcsname;

            /// <summary>
            ///   Constructs an STGOPTIONS structure
            /// </summary>
            // STGOPTIONS
            public STGOPTIONS(uint sectorSize)
            {
                usVersion = 1;
                // Both wrappers below pass 4096 as the sector size.
                uiSectorSize = sectorSize;
                reserved = 0;
                pwcsname = string.Empty;
            }
        }

        #endregion Structs

        /// <summary>
        ///   Contains the root storage object of the file.
        /// </summary>
        /// <param name="name">
        ///   Pointer to a Unicode string containing the name of the new structured storage object.
        ///   If null is specified, a temporary file is created, and the root storage for that file
        ///   is returned in ppstgOpen.
        /// </param>
        /// <param name="mode">
        ///   Specifies the access mode for the object, the file handling, and the sharing
        ///   permissions for the new object.
        /// </param>
        /// <param name="format">
        ///   Specifies the file format. Must be set to STGFMT.STGFMT_DOCFILE.
        /// </param>
        /// <param name="grfAttrs">
        ///   Specifies file attributes on Windows Me/98/95. Ignored on Windows NT/2000/XP.
        /// </param>
        /// <param name="pStgOptions">
        ///   Contains further information about how to create or open  the object.
        /// </param>
        /// <param name="reserved2">
        ///   Reserved; must be null.
        /// </param>
        /// <param name="riid">
        ///   Reference to the interface to use for communicating with the created object.
        ///   The only riid value currently supported is IID_IStorage, which is defined in ole2.h.
        /// </param>
        /// <param name="rootStorage">
        ///   Out parameter of type IStorage that references newly created storage object.
        /// </param>
        // StgCreateStorageEx
        [DllImport("ole32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern uint StgCreateStorageEx([MarshalAs(UnmanagedType.LPWStr)] string name, NativeConstants.STGM mode, NativeConstants.STGFMT format, int grfAttrs, ref STGOPTIONS pStgOptions, IntPtr reserved2, [In] ref Guid riid, out IStorage rootStorage);

        /// <summary>
        ///   Opens an existing file.
        /// </summary>
        /// <param name="name">
        ///   Pointer to a Unicode string containing the name of the structured storage object to open.
        /// </param>
        /// <param name="mode">
        ///   Specifies the access mode for the object, the file handling, and the sharing
        ///   permissions for the new object.
        /// </param>
        /// <param name="format">
        ///   Specifies the file format. Must be set to STGFMT.STGFMT_DOCFILE.
        /// </param>
        /// <param name="grfAttrs">
        ///   Specifies file attributes on Windows Me/98/95. Ignored on Windows NT/2000/XP.
        /// </param>
        /// <param name="pStgOptions">
        ///   Contains further information about how to create or open  the object.
        /// </param>
        /// <param name="reserved2">
        ///   Reserved; must be null.
        /// </param>
        /// <param name="riid">
        ///   Reference to the interface to use for communicating with the created object.
        ///   The only riid value currently supported is IID_IStorage, which is defined in ole2.h.
        /// </param>
        /// <param name="rootStorage">
        ///   Out parameter of type IStorage that references the opened storage object.
        /// </param>
        // StgOpenStorageEx
        [DllImport("ole32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern uint StgOpenStorageEx([MarshalAs(UnmanagedType.LPWStr)] string name, NativeConstants.STGM mode, NativeConstants.STGFMT format, int grfAttrs, ref STGOPTIONS pStgOptions, IntPtr reserved2, [In] ref Guid riid, out IStorage rootStorage);

        /// <summary>
        ///   Opens an existing file.
        /// </summary>
        /// <param name="name">The name of the document file to open.</param>
        /// <param name="mode">The type of access requested.</param>
        /// <param name="rootStorage">The root storage object for the compound file.</param>
        // Open
        internal static uint SafeStgOpenStorageEx(string name, NativeConstants.STGM mode, out IStorage rootStorage)
        {
            //// IID: 0000000B-0000-0000-C000-000000000046
            //// See http://msdn.microsoft.com/library/en-us/stg/stg/storage_elements.asp
            //// See http://msdn.microsoft.com/library/en-us/com/com/interface_iid.asp
            Guid iidStorage = new Guid("0000000b-0000-0000-c000-000000000046");

            //// Open the compound file using OLE 2.0 DocFiles API as it can open most file formats.
            //// Important: Before calling the StgOpenStorageEx function, an application must initialize
            ////            the COM library by calling CoInitializeEx.

            STGOPTIONS stgOptions = new STGOPTIONS(4096);

            // Returns the raw HRESULT instead of throwing. Callers compare it against S_OK and
            // STG_E_FILENOTFOUND themselves, and the create fallback depends on seeing that second
            // code. STGFMT_DOCFILE limits the call to compound files, grfAttrs is 0, the reserved
            // pointer is zero, and the Guid asks for an IStorage interface back.
            // ole32 does not exist under Mono: ManagedStorage does the same work on the OpenMcdf package.
            return ManagedStorage.Open(name, mode, out rootStorage);
        } // Open

        /// <summary>
        ///   Creates a compound file.
        /// </summary>
        /// <param name="name">The name of the document file to create.</param>
        /// <param name="mode">The type of access requested.</param>
        /// <param name="rootStorage">The root storage object for the compound file.</param>
        // Create
        internal static uint SafeStgCreateStorageEx(string name, NativeConstants.STGM mode, out IStorage rootStorage)
        {
            //// IID: 0000000B-0000-0000-C000-000000000046
            //// See http://msdn.microsoft.com/library/en-us/stg/stg/storage_elements.asp
            //// See http://msdn.microsoft.com/library/en-us/com/com/interface_iid.asp
            Guid iidStorage = new Guid("0000000b-0000-0000-c000-000000000046");

            //// Create the compound file using OLE 2.0 DocFiles API as it can open most file formats.
            //// Important: Before calling the StgCreateStorageEx function, an application must initialize
            ////            the COM library by calling CoInitializeEx.

            STGOPTIONS stgOptions = new STGOPTIONS(4096);
            // The arguments follow the same pattern as the open call, and the raw HRESULT is
            // returned. Whether an existing file is overwritten or makes the call fail depends
            // only on the mode flags the caller passes, such as STGM.CREATE.
            // ole32 does not exist under Mono: ManagedStorage does the same work on the OpenMcdf package.
            return ManagedStorage.Create(name, mode, stgOptions, out rootStorage);
        } // Create

        #endregion Members
    }
}
