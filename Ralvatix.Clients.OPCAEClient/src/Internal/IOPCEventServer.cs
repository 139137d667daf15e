/*
 * Declares the COM contracts a client uses to talk to an OPC Alarms & Events server: the server
 * interface, the subscription management interface, and two sequential structs that mirror data
 * the server returns by pointer. Results that the server allocates come back as IntPtr, so callers
 * copy them with Marshal methods and, under COM rules, free that memory themselves.
 * CreateEventSubscription and CreateAreaBrowser return a bare IUnknown for the requested riid,
 * which callers then cast to IOPCEventSubscriptionMgt or IOPCEventAreaBrowser.
 */
namespace Ralvatix.Clients.OPCAEClient.Internal
{
	#region Using Directives

	using System;
	using System.Runtime.InteropServices;
	using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

	#endregion

	// OPC Alarms & Events 1.10 server interfaces that OPCAEServer and Subscription call.
	// Methods are called by vtable slot: their order is the specification's.

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
	struct OPCEventServerStatus
	{
		/// <summary>
		/// Field order and Pack = 4 set every offset that PtrToStructure reads, so reordering or
		/// resizing a field shifts all fields after it.
		/// </summary>
		public FILETIME ftStartTime;
		public FILETIME ftCurrentTime;
		public FILETIME ftLastUpdateTime;
		public int dwServerState;
		public short wMajorVersion;
		public short wMinorVersion;
		public short wBuildNumber;
		/// <summary>
		/// With Pack = 4, the three FILETIMEs (24 bytes), the int (4) and the four shorts (8) add
		/// up to 36, so szVendorInfo starts at offset 36.
		/// </summary>
		public short wReserved;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string szVendorInfo;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
	struct OPCConditionState
	{
		/// <summary>
		/// wState and wReserved1 fill four bytes, so the first string pointer starts at offset 4.
		/// </summary>
		public short wState;
		public short wReserved1;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string szActiveSubCondition;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string szASCDefinition;
		public int dwASCSeverity;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string szASCDescription;
		/// <summary>
		/// wQuality and wReserved2 fill four bytes together, which keeps the four FILETIMEs after
		/// them on a 4-byte boundary.
		/// </summary>
		public short wQuality;
		public short wReserved2;
		public FILETIME ftLastAckTime;
		public FILETIME ftSubCondLastActive;
		public FILETIME ftCondLastActive;
		public FILETIME ftCondLastInactive;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string szAcknowledgerID;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string szComment;
		/// <summary>
		/// dwNumSCs is the length of each of the next four arrays. They stay IntPtr because a
		/// struct field can't be sized from another field, so callers read dwNumSCs entries from
		/// each one.
		/// </summary>
		public int dwNumSCs;
		public IntPtr pszSCNames;
		public IntPtr pszSCDefinitions;
		public IntPtr pdwSCSeverities;
		public IntPtr pszSCDescriptions;
		/// <summary>
		/// dwNumEventAttrs counts the entries behind both pEventAttributes and pErrors.
		/// </summary>
		public int dwNumEventAttrs;
		public IntPtr pEventAttributes;
		public IntPtr pErrors;
	}

	[ComImport]
	[Guid("65168851-5783-11D1-84A0-00608CB8A7E9")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	interface IOPCEventServer
	{
		/// <summary>
		/// Returns a pointer to a structure the server allocates, and the caller copies it into
		/// OPCEventServerStatus.
		/// </summary>
		void GetStatus(out IntPtr ppEventServerStatus);
		/// <summary>
		/// UnmanagedType.Bool sends bActive as a 4-byte BOOL. The server can change the requested
		/// buffer time and max size, and it reports the values it used in the two revised outputs.
		/// </summary>
		void CreateEventSubscription(
			[MarshalAs(UnmanagedType.Bool)] bool bActive, int dwBufferTime, int dwMaxSize, int hClientSubscription,
			ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppUnk,
			out int pdwRevisedBufferTime, out int pdwRevisedMaxSize);
		void QueryAvailableFilters(out int pdwFilterMask);
		/// <summary>
		/// Each Query method returns a count and one or more parallel arrays as raw pointers, and
		/// each array holds count entries.
		/// </summary>
		void QueryEventCategories(int dwEventType, out int pdwCount, out IntPtr ppdwEventCategories, out IntPtr ppszEventCategoryDescs);
		void QueryConditionNames(int dwEventCategory, out int pdwCount, out IntPtr ppszConditionNames);
		void QuerySubConditionNames([MarshalAs(UnmanagedType.LPWStr)] string szConditionName, out int pdwCount, out IntPtr ppszSubConditionNames);
		void QuerySourceConditions([MarshalAs(UnmanagedType.LPWStr)] string szSource, out int pdwCount, out IntPtr ppszConditionNames);
		void QueryEventAttributes(int dwEventCategory, out int pdwCount, out IntPtr ppdwAttrIDs, out IntPtr ppszAttrDescs, out IntPtr ppvtAttrTypes);
		/// <summary>
		/// SizeParamIndex is zero-based, so 4 names dwCount, and the marshaler sends dwCount IDs
		/// from pdwAssocAttrIDs.
		/// </summary>
		void TranslateToItemIDs([MarshalAs(UnmanagedType.LPWStr)] string szSource, int dwEventCategory,
			[MarshalAs(UnmanagedType.LPWStr)] string szConditionName, [MarshalAs(UnmanagedType.LPWStr)] string szSubconditionName,
			int dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4)] int[] pdwAssocAttrIDs,
			out IntPtr ppszAttrItemIDs, out IntPtr ppszNodeNames, out IntPtr ppCLSIDs);
		void GetConditionState([MarshalAs(UnmanagedType.LPWStr)] string szSource, [MarshalAs(UnmanagedType.LPWStr)] string szConditionName,
			int dwNumEventAttrs, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] int[] pdwAttributeIDs, out IntPtr ppConditionState);
		void EnableConditionByArea(int dwNumAreas, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 0)] string[] pszAreas);
		void EnableConditionBySource(int dwNumSources, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 0)] string[] pszSources);
		void DisableConditionByArea(int dwNumAreas, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 0)] string[] pszAreas);
		void DisableConditionBySource(int dwNumSources, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 0)] string[] pszSources);
		/// <summary>
		/// The four input arrays are each sized by dwCount at index 0, so entry i of each one
		/// describes the same condition. ppErrors returns one result per entry.
		/// </summary>
		void AckCondition(int dwCount, [MarshalAs(UnmanagedType.LPWStr)] string szAcknowledgerID, [MarshalAs(UnmanagedType.LPWStr)] string szComment,
			[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 0)] string[] pszSource,
			[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 0)] string[] pszConditionName,
			[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] FILETIME[] pftActiveTime,
			[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] int[] pdwCookie, out IntPtr ppErrors);
		void CreateAreaBrowser(ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppUnk);
	}

	[ComImport]
	[Guid("65168855-5783-11D1-84A0-00608CB8A7E9")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	interface IOPCEventSubscriptionMgt
	{
		/// <summary>
		/// Indexes 1, 5 and 7 tie each array to the count just before it, for example dwNumAreas
		/// sizes pszAreaList.
		/// </summary>
		void SetFilter(int dwEventType, int dwNumCategories, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] int[] pdwEventCategories,
			int dwLowSeverity, int dwHighSeverity,
			int dwNumAreas, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 5)] string[] pszAreaList,
			int dwNumSources, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 7)] string[] pszSourceList);
		void GetFilter(out int pdwEventType, out int pdwNumCategories, out IntPtr ppdwEventCategories, out int pdwLowSeverity,
			out int pdwHighSeverity, out int pdwNumAreas, out IntPtr ppszAreaList, out int pdwNumSources, out IntPtr ppszSourceList);
		void SelectReturnedAttributes(int dwEventCategory, int dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] int[] dwAttributeIDs);
		void GetReturnedAttributes(int dwEventCategory, out int pdwCount, out IntPtr ppdwAttributeIDs);
		void Refresh(int dwConnection);
		void CancelRefresh(int dwConnection);
		void GetState([MarshalAs(UnmanagedType.Bool)] out bool pbActive, out int pdwBufferTime, out int pdwMaxSize, out int phClientSubscription);
		/// <summary>
		/// The arguments are pointers instead of values so that a caller can pass IntPtr.Zero for a
		/// setting it doesn't supply.
		/// </summary>
		void SetState(IntPtr pbActive, IntPtr pdwBufferTime, IntPtr pdwMaxSize, int hClientSubscription,
			out int pdwRevisedBufferTime, out int pdwRevisedMaxSize);
	}
}
