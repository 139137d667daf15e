/*
 * Declares the COM area-browser interface for managed callers: moving the browse position,
 * enumerating areas or sources under a filter, and turning area or source names into qualified
 * names.
 */
namespace Ralvatix.Clients.OPCAEClient.Internal
{
	#region OPC Alarm & Events Kit Interface Definitions

	#region Using Directives

	using System;
	using System.Runtime;
	using System.Runtime.InteropServices;

	using Ralvatix.Clients.OPCAEClient.AEAPI;
	using Ralvatix.Clients.OPCClient.Interfaces;

	#endregion

	#region IOPCEventAreaBrowser Interface

	/// <summary>
	/// For an imported IUnknown-based interface, the method order must match the native vtable, so
	/// reordering these declarations would call the wrong slot. A failing HRESULT is raised as an
	/// exception.
	/// </summary>
	[ComImport]
	[Guid("65168857-5783-11D1-84A0-00608CB8A7E9")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	interface IOPCEventAreaBrowser
	{
		void ChangeBrowsePosition(
			[In] OPCBrowseDirection dwBrowseDirection,
			[MarshalAs(UnmanagedType.LPWStr), In]  string szString);
		void BrowseOPCAreas(
			[In] OPCAEBrowseType dwBrowseFilterType,
			[MarshalAs(UnmanagedType.LPWStr), In] string szFilterCriteria,
			[MarshalAs(UnmanagedType.Interface)] out IEnumString ppIEnumString);
		void GetQualifiedAreaName(
			[MarshalAs(UnmanagedType.LPWStr), In]  string szAreaName,
			[MarshalAs(UnmanagedType.LPWStr)] out string pszQualifiedAreaName);
		void GetQualifiedSourceName(
			[MarshalAs(UnmanagedType.LPWStr), In]  string szSourceName,
			[MarshalAs(UnmanagedType.LPWStr)] out string pszQualifiedSourceName);
	}
	#endregion

	#endregion
}
