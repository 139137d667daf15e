/*
 * Declares the COM interfaces through which the client talks to an OPC DA server: IOPCServer
 * manages groups and server status, and IOPCSyncIO reads and writes items synchronously. Methods
 * keep the default HRESULT translation, so a failing server call surfaces as a .NET exception.
 * SafeNativeMethods wraps VariantClear for releasing variant data that comes back through raw
 * pointers.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Tools;
using System.Runtime.InteropServices.ComTypes;

namespace Ralvatix.Clients.OPCDAClient.Internal
{
	[ComConversionLoss()]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("39C13A4D-011E-11D0-9675-0020AFD8ADB3")]
	internal interface IOPCServer
	{
		/// <summary>
		/// The int flags are passed where the native side expects a BOOL, and timeBias and
		/// percentDeadband go by ref because the native parameters are pointers; the group comes
		/// back as whatever interface interfaceId requests.
		/// </summary>
		void AddGroup([In, MarshalAs(UnmanagedType.LPWStr)] string name,
					[In]                          int        isActive,
					[In]                          uint       requestedUpdateRate,
					[In]                          uint       clientGroup,
					[In]                     ref  int        timeBias,
					[In]                     ref  Single     percentDeadband,
					[In]                          uint       locale,
					out                           uint       serverGroup,
					out                           uint       revisedUpdateRate,
					[In]                     ref  Guid       interfaceId,
					[MarshalAs(UnmanagedType.IUnknown)] out object group);

		void GetErrorString([In, MarshalAs(UnmanagedType.Error)] int error,
							[In]						uint   locale,
							[MarshalAs(UnmanagedType.LPWStr)] out string errorAsString);

		void GetGroupByName([In, MarshalAs(UnmanagedType.LPWStr)]         string name,
							[In]                                    ref  Guid   interfaceId,
												  [MarshalAs(UnmanagedType.IUnknown)] out object group);

		/// <summary>
		/// The status arrives as an unmanaged pointer that the caller must read itself.
		/// </summary>
		void GetStatus(out IntPtr serverStatus);

		/// <summary>
		/// The serverGroupId is the serverGroup value that AddGroup returned.
		/// </summary>
		void RemoveGroup([In]           uint       serverGroupId, 
						[In]           int        isForce);

		void CreateGroupEnumerator([In]                                      OPCEnumScope scope,
								   [In]                                 ref  Guid        interfaceId, 
									   [MarshalAs(UnmanagedType.IUnknown)] out object       enumerator);


	}

	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("39C13A52-011E-11D0-9675-0020AFD8ADB3")]
	internal interface IOPCSyncIO
	{
		/// <summary>
		/// Both serverIds and the returned values and errors are raw pointers to native arrays of
		/// count elements.
		/// </summary>
		void Read([In] OPCDataSource source, [In] uint count, [In] IntPtr serverIds, out IntPtr values, out IntPtr errors);

		void Write([In] uint count, [In] IntPtr serverIds, [In] IntPtr values, out IntPtr errors);
	}

	internal static class SafeNativeMethods
	{

		/// This call clears the variant at the pointer passed.
		[DllImport("oleaut32.dll", EntryPoint = "VariantClear",
		PreserveSig = false)]
		[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
		public static extern void VariantClear(
			IntPtr pointer);

		/// <summary>
		/// VariantSize is the element stride used to step through variant arrays such as the Read
		/// values.
		/// </summary>
		public const int VariantSize = 16;

	}
}
