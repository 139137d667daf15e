/*
 * Managed view of the COM HDA browser, which is obtained through the server's CreateBrowse.
 * ChangeBrowsePosition moves a current branch position, and GetBranchPosition reports it. GetEnum
 * lists entries of the requested type at that position, and GetItemID turns a node name into a
 * full item id.
 */
using Ralvatix.Clients.OPCClient.Interfaces;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ralvatix.Clients.OPCHDAClient.Internal
{
	[Guid("1F1217B1-DEE0-11d2-A5E5-000086339399")]
	[ComImport]
	[InterfaceType(1)]
	internal interface IOPCHDABrowser
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetEnum([In] OPCHDABrowseType browseType, [MarshalAs(UnmanagedType.Interface)] out IEnumString enumerator);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void ChangeBrowsePosition([In] OPCHDABrowseDirection browseDirection, [MarshalAs(UnmanagedType.LPWStr)][In] string path);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetItemID([In][MarshalAs(UnmanagedType.LPWStr)] string node, [MarshalAs(UnmanagedType.LPWStr)] out string itemId);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetBranchPosition([MarshalAs(UnmanagedType.LPWStr)] out string branchPos);
	}

}
