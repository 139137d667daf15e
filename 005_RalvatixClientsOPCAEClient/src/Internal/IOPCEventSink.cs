namespace Ralvatix.Clients.OPCAEClient.Internal
{
	#region Using Directives

	using System;
	using System.Runtime.InteropServices;

	#endregion

	#region OnEventStruct

	/// <summary>
	/// One event as the OPC AE server hands it to IOPCEventSink.OnEvent (ONEVENTSTRUCT).
	/// pEventAttributes points to dwNumEventAttrs VARIANTs.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
	struct OnEventStruct
	{
		public short wChangeMask;
		public short wNewState;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string szSource;
		public System.Runtime.InteropServices.ComTypes.FILETIME ftTime;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string szMessage;
		public int dwEventType;
		public int dwEventCategory;
		public int dwSeverity;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string szConditionName;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string szSubconditionName;
		public short wQuality;
		public short wReserved;
		[MarshalAs(UnmanagedType.Bool)]
		public bool bAckRequired;
		public System.Runtime.InteropServices.ComTypes.FILETIME ftActiveTime;
		public int dwCookie;
		public int dwNumEventAttrs;
		public IntPtr pEventAttributes;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string szActorID;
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
