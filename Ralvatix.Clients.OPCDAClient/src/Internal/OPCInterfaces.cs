/*
 * Declares the COM interfaces of an OPC Data Access server that this client uses: browsing the
 * address space, managing group state and items, reading properties, asynchronous read and write,
 * and the callback sink the server calls when those operations complete. Each interface is an
 * IUnknown-based ComImport, so calls go through the vtable in declaration order. The methods must
 * therefore stay in this order and keep these signatures. Parameters typed as IntPtr carry raw
 * native arrays or VARIANT data, which callers marshal themselves. Array parameters marked with
 * SizeParamIndex take their length from the count parameter at that zero-based position.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ralvatix.Clients.OPCClient.Interfaces;

namespace Ralvatix.Clients.OPCDAClient.Internal
{
    // "39C13A4F-011E-11D0-9675-0020AFD8ADB3"
    [ComImport]
    [Guid("39C13A4F-011E-11D0-9675-0020AFD8ADB3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IOPCBrowseServerAddressSpace
    {
        /// <summary>
        /// Reports whether the server namespace is hierarchical or flat. For a flat namespace all
        /// points sit at the root, so changing the browse position has no use.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void QueryOrganization(
            [Out] out OPCNamespaceType namespaceType);
			
        /// <summary>
        /// Moves the browse cursor that the server keeps for this object. Later BrowseOPCItemIDs
        /// calls list the children of that position, so the order of calls matters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ChangeBrowsePosition(
            [In] OPCBrowseDirection browseDirection, 
            [In][MarshalAs(UnmanagedType.LPWStr)] string itemId);
			
        /// <summary>
        /// Lists names at the current browse position, filtered by branch or leaf type, a filter
        /// string, a variant type code such as those in OPCItemType, and access rights. The names
        /// come back through an IEnumString.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BrowseOPCItemIDs(
            [In] OPCBrowseType browseFilterType, 
            [In][MarshalAs(UnmanagedType.LPWStr)] string filterCriteria, 
            [In] ushort dataTypeFilter, 
            [In] uint accessRightsFilter, 
            [MarshalAs(UnmanagedType.Interface)] out IEnumString enumerator);

        /// <summary>
        /// Turns a name returned by browsing into a fully qualified item ID.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetItemID(
            [In][MarshalAs(UnmanagedType.LPWStr)] string itemDataId,
            [Out][MarshalAs(UnmanagedType.LPWStr)] out string itemId);

        /// <summary>
        /// Returns, through an IEnumString, the access paths the server offers for one item ID.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BrowseAccessPaths(
            [In][MarshalAs(UnmanagedType.LPWStr)] string itemId,
            [MarshalAs(UnmanagedType.Interface)] out IEnumString enumerator);
    }
	
	
    // "39C13A70-011E-11D0-9675-0020AFD8ADB3"
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("39c13a70-011e-11d0-9675-0020afd8adb3")]
    internal interface IOPCDataCallback
    {
        /// <summary>
        /// The client implements this and the server calls it. For the arrays, SizeParamIndex 4
        /// points at count, so a count of 3 marshals three client IDs, qualities, timestamps and
        /// errors. values stays a raw pointer to count VARIANTs, and each timestamp is a 64-bit
        /// integer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnDataChange(
            [In] uint transactionId, 
            [In] uint groupId, 
            [In] int masterQuality, 
            [In] int masterError,
            [In] uint count, 
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 4)] int[] clientIds,
            [In] IntPtr values,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2, SizeParamIndex = 4)] short[] qualities,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I8, SizeParamIndex = 4)] long[] timeStamps,
			[In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 4)] int[] errors);

        /// <summary>
        /// Has the same layout as OnDataChange and is raised for a Read. Its transactionId is the
        /// one passed to IOPCAsyncIO2.Read.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnReadComplete(
            [In] uint transactionId,
            [In] uint groupId,
            [In] int masterQuality,
            [In] int masterError,
            [In] uint count,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 4)] int[] clientIds,
            [In] IntPtr values,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2, SizeParamIndex = 4)] short[] qualities,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I8, SizeParamIndex = 4)] long[] timeStamps,
			[In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 4)] int[] errors);
						
        /// <summary>
        /// There is no masterQuality here, so count is at index 3 and the arrays use SizeParamIndex
        /// 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnWriteComplete(
            [In] uint transactionId,
            [In] uint groupId,
            [In] int masterError,
            [In] uint count,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 3)] int[] clientIds,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 3)] int[] errors);
			
        /// <summary>
        /// Signals that the transaction named by transactionId was cancelled.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnCancelComplete(
            [In] uint transactionId,
            [In] uint groupId);
    }


    // "39c13a71-011e-11d0-9675-0020afd8adb3"
    [ComImport]
    [Guid("39c13a71-011e-11d0-9675-0020afd8adb3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IOPCAsyncIO2
    {
        /// <summary>
        /// serverIds is sized by count, which is at index 0. The per-item errors come back as a
        /// native pointer to count results. cancelId can be passed to Cancel2.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Read(
                [In] uint count, 
                [In]
                [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 0)]
                int[] serverIds,
                [In] uint transactionId,
                [Out] out uint cancelId,
                [Out] out IntPtr errors);

        /// <summary>
        /// values points to count VARIANTs that the caller builds. The results arrive later through
        /// OnWriteComplete with the same transactionId.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Write(
                [In] uint count, 
                [In]
                [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 0)]
                int[] serverIds,
                [In] IntPtr values, 
                [In] uint transactionId, 
                [Out] out uint cancelId, 
                [Out] out IntPtr errors);

        /// <summary>
        /// source chooses the cache (1) or the device (2) as the origin of the refreshed values.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Refresh2(
                [In] OPCDataSource source, 
                [In] uint transactionId, 
                [Out] out uint cancelId);
			
        /// <summary>
        /// Takes the cancelId returned by Read, Write or Refresh2.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Cancel2([In] uint cancelId);

        /// <summary>
        /// The int acts as a boolean, where any nonzero value enables the callbacks.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetEnable([In] int enable);
				
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetEnable([Out] out int enable);
    }
	
	
    // "39C13A72-011E-11D0-9675-0020AFD8ADB3"
    [ComImport]
    [Guid("39C13A72-011E-11D0-9675-0020AFD8ADB3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IOPCItemProperties
    {	
        /// <summary>
        /// Returns count, then three parallel native arrays of property IDs, descriptions and data
        /// types, all of length count.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void QueryAvailableProperties(
            [In][MarshalAs(UnmanagedType.LPWStr)] string itemId, 
            [Out] out uint count,
            [Out] out IntPtr propertyIds,
            [Out] out IntPtr descriptions,
            [Out] out IntPtr dataTypes);
			
        /// <summary>
        /// propertyIds points to count IDs, and the values and errors come back as native arrays in
        /// the same order.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetItemProperties(
            [In][MarshalAs(UnmanagedType.LPWStr)] string itemId, 
            [In] uint count, 
            [In] IntPtr propertyIds, 
            [Out] out IntPtr values,
            [Out] out IntPtr errors);
        
        /// <summary>
        /// Maps each of the count properties of itemId to an item ID, with one error per property.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LookupItemIDs(
            [In][MarshalAs(UnmanagedType.LPWStr)] string itemId, 
            [In] uint count, 
            [In] IntPtr propertyIds, 
            [Out] out IntPtr newItemIds,
            [Out] out IntPtr errors);
    }

    
    // "39C13A50-011E-11D0-9675-0020AFD8ADB3"
    [ComImport]
    [Guid("39C13A50-011E-11D0-9675-0020AFD8ADB3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IOPCGroupStateMgt
    {
        /// <summary>
        /// Every setting of the group comes back through out parameters. The name is marshaled from
        /// a wide string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetState(
            [Out] out int updateRate, 
            [Out] out int isActive,
            [Out][MarshalAs(UnmanagedType.LPWStr)] out string name, 
            [Out] out int timeBias, 
            [Out] out float percentDeadband,
            [Out] out int langId, 
            [Out] out int clientGroupId, 
            [Out] out int serverGroupId);
        
        /// <summary>
        /// The requested values are passed by reference, which matches the pointer parameters of
        /// the native method. The server returns the update rate it actually uses in
        /// revisedUpdateRate, which may differ from the one requested.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetState(
            [In] ref int requestedUpdateRate,
            [Out] out int revisedUpdateRate,
            [In] ref int isActive,
            [In] ref int timeBias,
            [In] ref float percentDeadband,
            [In] ref int langId, 
            [In] ref int clientGroup);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([In][MarshalAs(UnmanagedType.LPWStr)] string name);

        /// <summary>
        /// Copies the group under a new name and returns it as IUnknown for the interface in
        /// interfaceId. The caller casts it to the interface it needs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CloneGroup(
            [In][MarshalAs(UnmanagedType.LPWStr)] string name, 
            [In] ref Guid interfaceId,
            [Out][MarshalAs(UnmanagedType.IUnknown)] out object group);
    }
	
	// "39C13A54-011E-11D0-9675-0020AFD8ADB3"
    [ComImport]
	[Guid("39C13A54-011E-11D0-9675-0020AFD8ADB3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IOPCItemMgt
    {
        /// <summary>
        /// itemArray points to count native item definitions, and the results and errors come back
        /// as parallel native arrays of the same length.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddItems(
            [In] uint count, 
            [In] IntPtr itemArray, 
            [Out] out IntPtr addResults,
            [Out] out IntPtr errors);
		
        /// <summary>
        /// Checks items the same way as AddItems but does not add them. isBlobUpdate is an int used
        /// as a boolean.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]        
        void ValidateItems(
            [In] uint count, 
            [In] IntPtr iemArray, 
            [In] int isBlobUpdate, 
            [Out] out IntPtr validationResults,
            [Out] out IntPtr errors);
		
        /// <summary>
        /// serverIds holds the server handles from AddItems, and errors returns one result per
        /// handle.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveItems(
            [In] uint count, 
            [In] IntPtr serverIds, 
            [Out] out IntPtr errors);

        /// <summary>
        /// Sets the active flag on count items together, where a nonzero isActive means active.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetActiveState(
            [In] uint count, 
            [In] IntPtr serverIds, 
            [In] int isActive, 
            [Out] out IntPtr errors);
        
        /// <summary>
        /// Replaces the client handle for each server handle, matched by position in the two
        /// arrays.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetClientHandles(
            [In] uint count, 
            [In] IntPtr serverIds, 
            [In] IntPtr clientIds, 
            [Out] out IntPtr errors);
        
        /// <summary>
        /// requestedDatatypes holds one variant type code per server handle.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDatatypes(
            [In] uint count, 
            [In] IntPtr serverIds, 
            [In] IntPtr requestedDatatypes, 
            [Out] out IntPtr errors);

        /// <summary>
        /// Returns IUnknown for the enumerator interface named by interfaceId.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CreateEnumerator(
            [In] ref Guid interfaceId, 
            [Out][MarshalAs(UnmanagedType.IUnknown)] out object value);
    }
}
