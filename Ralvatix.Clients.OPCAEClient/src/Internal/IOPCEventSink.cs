namespace Ralvatix.Clients.OPCAEClient.Internal
{
	#region Using Directives

	using System;
	using System.Runtime.InteropServices;

	#endregion

	#region OnEventStruct

	/// <summary>
	/// One event as the OPC AE server hands it to IOPCEventSink.OnEvent (ONEVENTSTRUCT).
	/// pEventAttributes points to dwNumEventAttrs VARIANTs. The strings stay pointers to the
	/// server's LPWSTRs (read by Interop), so that the array of events is blittable: Mono marshals
	/// no array of non-blittable structs from native code.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
	struct OnEventStruct
	{
		public short wChangeMask;
		public short wNewState;
		public IntPtr szSource;
		public System.Runtime.InteropServices.ComTypes.FILETIME ftTime;
		public IntPtr szMessage;
		public int dwEventType;
		public int dwEventCategory;
		public int dwSeverity;
		public IntPtr szConditionName;
		public IntPtr szSubconditionName;
		public short wQuality;
		public short wReserved;
		public int bAckRequired;
		public System.Runtime.InteropServices.ComTypes.FILETIME ftActiveTime;
		public int dwCookie;
		public int dwNumEventAttrs;
		public IntPtr pEventAttributes;
		public IntPtr szActorID;
	}

	#endregion

	#region IOPCEventSink Interface

	/// <summary>
	/// The client's event sink, which the server calls through the IOPCEventSink connection point.
	/// </summary>
	[ComImport]
	[Guid("6516885F-5783-11D1-84A0-00608CB8A7E9")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	interface IOPCEventSink
	{
		void OnEvent(
			[In] int hClientSubscription,
			[In, MarshalAs(UnmanagedType.Bool)] bool bRefresh,
			[In, MarshalAs(UnmanagedType.Bool)] bool bLastRefresh,
			[In] int dwCount,
			[In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] OnEventStruct[] pEvents);
	}

	#endregion
}
