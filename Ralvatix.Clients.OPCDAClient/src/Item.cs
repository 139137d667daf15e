#region Using Directives

using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCDAClient.Internal;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.Clients.OPCDAClient
{
	#region OPCItem

	/// <summary>
	/// Stores the definition of an item subscribed to by the client.
	/// </summary>
	public struct OPCItem : IEquatable<OPCItem>
	{
		/// <summary>
		/// An optional identifier assigned by the client.
		/// </summary>
		public string Id;

		/// <summary>
		/// The identifier of the item in the server.
		/// </summary>
		public string ItemId;

		/// <summary>
		/// The fully qualified path to access the item.
		/// </summary>
		public string AccessPath;

		/// <summary>
		/// Whether the item is actively being monitored by the server.
		/// </summary>
		public bool isActive;

		/// <summary>
		/// A handle assigned by the client to the item.
		/// </summary>
		public int ClientId;

		/// <summary>
		/// Write sends this as a 16-bit value, so only its low 16 bits reach the server.
		/// </summary>
		public int RequestedDataType;

		/// <summary>
		/// Appends one item definition at position and advances position by exactly Size bytes: 40
		/// on a 64-bit process (8+8+4+4+4+8+2+2), 28 on 32-bit. Both strings are allocated on the
		/// COM task heap and handed back, and the caller must free them once the server call is
		/// done.
		/// </summary>
		internal void Write(IntPtr pointer, ref int position, out IntPtr stringToClear1, out IntPtr stringToClear2)
		{
			stringToClear1 = Marshal.StringToCoTaskMemUni(AccessPath);
			Marshal.WriteIntPtr(pointer, position, stringToClear1);
			position += IntPtr.Size;

			stringToClear2 = Marshal.StringToCoTaskMemUni(ItemId);
			Marshal.WriteIntPtr(pointer, position, stringToClear2);
			position += IntPtr.Size;

			Marshal.WriteInt32(pointer, position, (isActive) ? 1 : 0);
			position += 4;

			Marshal.WriteInt32(pointer, position, ClientId);
			position += 4;

			// The field after ClientId is always written as zero and the pointer after it as null.
			Marshal.WriteInt32(pointer, position, 0);
			position += 4;

			Marshal.WriteIntPtr(pointer, position, IntPtr.Zero);
			position += IntPtr.Size;

			// The cast keeps only the low 16 bits of RequestedDataType.
			Marshal.WriteInt16(pointer, position, (short)RequestedDataType);
			position += 2;

			// The reserved field is always zero.
			Marshal.WriteInt16(pointer, position, (short)0);
			position += 2;
		}

		/// <summary>
		/// The size of the OPC structure.
		/// </summary>
		internal static readonly int Size
			= IntPtr.Size                  // AccessPath
			+ IntPtr.Size                  // ItemID
			+ 4                            // isActive
			+ 4                            // ClientId
			+ 4                            // ServerId - not used
			+ IntPtr.Size                  // BlobPtr - not used
			+ 2                            // RequestedDataType
			+ 2;                           // Reserved2
		
		#region IEquatable<OPCItem> Members

		/// <summary>
		/// Returns true if the objects are equal.
		/// </summary>
		/// <param name="obj">A object to compare with this object.</param>
		/// <returns>True if the objects are equal.</returns>
		public override bool Equals(object obj)
		{
			if (!(obj is OPCItem))
			{
				return false;
			}

			return this == (OPCItem)obj;
		}

		/// <summary>
		/// Returns the hash code.
		/// </summary>
		/// <returns>The hash code.</returns>
		public override int GetHashCode()
		{
			// Id plays no part in equality or the hash, so two items that differ only in Id are
			// equal and hash alike.
			return (ItemId != null ? ItemId.GetHashCode() : 0)
				^ (AccessPath != null ? AccessPath.GetHashCode() : 0)
				^ isActive.GetHashCode()
				^ ClientId.GetHashCode()
				^ RequestedDataType.GetHashCode();   
		}

		/// <summary>
		/// Used in equality expressions.
		/// </summary>
		/// <param name="left">A OPC item instance.</param>
		/// <param name="right">A OPC item instance.</param>
		/// <returns>True if the objects are equal.</returns>
		public static bool operator ==(OPCItem left, OPCItem right)
		{
			// handle common cases
			if (String.Equals(left.ItemId, right.ItemId) == false) { return false; }
			// String.Equals is ordinal and case-sensitive. Two nulls are equal, but null and empty
			// are not.
			if (String.Equals(left.AccessPath, right.AccessPath) == false) { return false; }
			if (left.isActive != right.isActive) { return false; }
			if (left.ClientId != right.ClientId) { return false; }
			if (left.RequestedDataType != right.RequestedDataType) { return false; }
			
			return true;
		}

		/// <summary>
		/// Used in inequality expressions.
		/// </summary>
		/// <param name="left">A OPC item instance.</param>
		/// <param name="right">A OPC item instance.</param>
		/// <returns>True if the objects are not equal.</returns>
		public static bool operator !=(OPCItem left, OPCItem right)
		{
			return !(left == right);
		}

		/// <summary>
		/// Allows the item to be compared with another instance.
		/// </summary>
		/// <param name="other">A <see cref="OPCItem"/> instance.</param>
		/// <returns>True if the objects are equal.</returns>
		public bool Equals(OPCItem other)
		{
			return (this == other);
		}

		#endregion
	}

	#endregion

	#region OPCItemProperties

	/// <summary>
	/// The item properties defined by the server.
	/// </summary>
	public sealed class OPCItemProperties
	{
		#region Constructors

		/// <summary>
		/// Each call marshals its input, calls the server, and frees all native memory the call
		/// involved before returning or throwing.
		/// </summary>
		internal OPCItemProperties(IOPCItemProperties itemProperties)
		{
			m_itemProperties = itemProperties;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// 查询给定项目可用的属性.
		/// </summary>
		/// <param name="itemId">Id of the Item.</param>
		/// <returns>对象集合</returns>
		public OPCProperty[] QueryAvailableProperties(string itemId)
		{
			Constraints.CheckNotNullOrEmpty(itemId, nameof(itemId));
			
			uint count = 0;
			IntPtr propertyIdsPtr = IntPtr.Zero;
			IntPtr descriptionsPtr = IntPtr.Zero;
			IntPtr datatypesPtr = IntPtr.Zero;

			try
			{
				// The server returns three arrays of count entries: 4-byte ids, pointer-sized
				// string pointers and 2-byte type codes. On 64-bit, entry 3 is read at offsets 12,
				// 24 and 6.
				m_itemProperties.QueryAvailableProperties(itemId, out count, out propertyIdsPtr, out descriptionsPtr, out datatypesPtr);

				// When count is zero the result is an empty array.
				OPCProperty[] properties = new OPCProperty[count];

				for (int ii = 0; ii < count; ii++)
				{
					properties[ii].Id = Marshal.ReadInt32(propertyIdsPtr, ii * 4);
					properties[ii].Description = Marshal.PtrToStringUni(Marshal.ReadIntPtr(descriptionsPtr, ii * IntPtr.Size));
					properties[ii].TypeId = Marshal.ReadInt16(datatypesPtr, ii * 2);
				}

				return properties;
			}
			catch (Exception e)
			{
				// Any failure, including one while reading the returned arrays, is wrapped with
				// itemId. The finally block still frees the server's memory.
				throw new OPCException(StringUtilities.Format(
					Resources.Strings.ErrorQueryAvailableProperties,
					itemId), e);
			}
			finally
			{
				if (propertyIdsPtr != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(propertyIdsPtr);
				}

				// The strings are reached through descriptionsPtr, so they are freed before that
				// array is.
				for (int ii = 0; ii < count; ii++)
				{
					Marshal.FreeCoTaskMem(Marshal.ReadIntPtr(descriptionsPtr, ii * IntPtr.Size));
				}

				if (descriptionsPtr != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(descriptionsPtr);
				}

				if (datatypesPtr != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(datatypesPtr);
				}
			}
		}

		/// <summary>
		/// 根据属性获取项信息
		/// </summary>
		/// <param name="itemId">Id of the Item.</param>
		/// <param name="propertyIds">The item properties.</param>
		/// <returns>A array of OPC item property states.</returns>
		public OPCPropertyState[] GetItemProperties(string itemId, int[] propertyIds)
		{
			Constraints.CheckNotNullOrEmpty(itemId, nameof(itemId));
			Constraints.CheckNotNull(propertyIds, nameof(propertyIds));

			// An empty id list returns an empty result without calling the server.
			if (propertyIds.Length == 0)
			{
				return new OPCPropertyState[0];
			}

			// Keeps the address of each returned VARIANT so the finally block can clear it.
			// Entries that stay zero are skipped.
			IntPtr[] propertyValuePointers = new IntPtr[propertyIds.Length];

			// marshal the input data to unmanaged memory.
			IntPtr pPropertyIDs = MemoryUtilities.CreateBufferOnCoTaskMem(propertyIds);

			IntPtr pValues = IntPtr.Zero;
			IntPtr pErrors = IntPtr.Zero;

			try
			{
				m_itemProperties.GetItemProperties(
					itemId,
					(uint)propertyIds.Length,
					pPropertyIDs,
					out pValues,
					out pErrors);

				// unmarshal results.
				OPCPropertyState[] properties = new OPCPropertyState[propertyIds.Length];

				for (int ii = 0; ii < propertyIds.Length; ii++)
				{
					// Entries are read at a 16-byte stride, so entry 2 starts at pValues + 32.
					propertyValuePointers[ii] = new IntPtr((long)(pValues.ToInt64() + (ii * 16)));
					// The managed object is created before the VARIANT is cleared below, so Value
					// stays usable after the call.
					properties[ii].Value = Marshal.GetObjectForNativeVariant(propertyValuePointers[ii]);
					properties[ii].ErrorCode = Marshal.ReadInt32(pErrors, ii * 4);
				}

				return properties;
			}
			catch (Exception e)
			{
				throw new OPCException(StringUtilities.Format(
					Resources.Strings.ErrorGetItemProperties,
					itemId), e);
			}
			finally
			{
				if (pPropertyIDs != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(pPropertyIDs);
				}

				// VariantClear has to run before pValues is freed, because the VARIANTs lie inside
				// that block.
				for (int ii = 0; ii < propertyIds.Length; ii++)
				{
					if (propertyValuePointers[ii] != IntPtr.Zero)
					{
						SafeNativeMethods.VariantClear(propertyValuePointers[ii]);
					}
				}

				if (pValues != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(pValues);
				}

				if (pErrors != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(pErrors);
				}
			}
		}

		/// <summary>
		/// 根据用户定义的数据解析项ID
		/// </summary>
		/// <param name="itemId">Id of the Item.</param>
		/// <param name="properties">A 属性集合</param>
		public void LookupItemIDs(string itemId, OPCProperty[] properties)
		{
			// Results are written into the caller's array: each element's ItemId gets the server's
			// item id, or an empty string when the server reports an error for that property.
			Constraints.CheckNotNullOrEmpty(itemId, "itemId");
			Constraints.CheckNotNull(properties, nameof(properties));

			// An empty array is left unchanged and the server is not called.
			if (properties.Length == 0)
			{
				return;
			}

			int[] propertyIds = new int[properties.Length];

			for (int ii = 0; ii < properties.Length; ii++)
			{
				propertyIds[ii] = properties[ii].Id;
			}

			// marshal the input data to unmanaged memory.
			IntPtr pPropertyIDs = MemoryUtilities.CreateBufferOnCoTaskMem(propertyIds);

			IntPtr pNewItemIDs = IntPtr.Zero;
			IntPtr pErrors = IntPtr.Zero;

			try
			{
				m_itemProperties.LookupItemIDs(
					itemId,
					(uint)propertyIds.Length,
					pPropertyIDs,
					out pNewItemIDs,
					out pErrors);

				// unmarshal results.
				for (int ii = 0; ii < propertyIds.Length; ii++)
				{
					int error = Marshal.ReadInt32(pErrors, ii * 4);

					// Only zero counts as success. Any other code, even a positive one, yields an
					// empty ItemId.
					if (error == 0)
					{
						properties[ii].ItemId = Marshal.PtrToStringUni(Marshal.ReadIntPtr(pNewItemIDs, ii * IntPtr.Size));
					}
					else
					{
						properties[ii].ItemId = String.Empty;
					}
				}
			}
			catch (Exception e)
			{
				throw new OPCException(StringUtilities.Format(
					Resources.Strings.ErrorLookupItemIDs,
					itemId), e);
			}
			finally
			{
				if (pPropertyIDs != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(pPropertyIDs);
				}

				if (pNewItemIDs != IntPtr.Zero)
				{
					for (int ii = 0; ii < properties.Length; ii++)
					{
						Marshal.FreeCoTaskMem(Marshal.ReadIntPtr(pNewItemIDs, ii * IntPtr.Size));
					}

					Marshal.FreeCoTaskMem(pNewItemIDs);
				}

				if (pErrors != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(pErrors);
				}
			}
		}

		#endregion

		#region Private Members

		private IOPCItemProperties m_itemProperties;

		#endregion
	}

	#endregion

	#region OPCItemResult

	/// <summary>
	/// Stores the results of an add item operation.
	/// </summary>
	public struct OPCItemResult
	{
		/// <summary>
		/// 返回项的状态代码
		/// </summary>
		public int ErrorCode;
		/// <summary>
		/// 返回服务器处理此项的句柄
		/// </summary>
		public int ServerId;
		/// <summary>
		/// 返回项的类型
		/// </summary>
		public int CanonicalDataType;
		/// <summary>
		/// 返回此项可用的安全权限 OPC_READABLE (0x1),OPC_WRITEABLE (0x2)
		/// </summary>
		public int AccessRights;

		/// <summary>
		/// Reads one server result entry at position and advances position: 4 id + 2 type + 2 pad +
		/// 4 rights + 4 blob size + pointer, which is 24 bytes on 64-bit and 20 on 32-bit. The blob
		/// is freed here, so each entry must be read only once.
		/// </summary>
		internal OPCItemResult(
			IntPtr pointer,
			ref int position)
		{
			// ErrorCode does not come from this entry. The caller sets it from the separate errors
			// array.
			this.ErrorCode = 0;

			ServerId = Marshal.ReadInt32(pointer, position);
			position += 4;

			CanonicalDataType = Marshal.ReadInt16(pointer, position);
			position += 2;

			// pad to multiple of 4.
			position += 2;

			AccessRights = Marshal.ReadInt32(pointer, position);
			position += 4;

			// skip the blob size and release the blob returned by the server.
			position += 4;

			IntPtr propertySizes = Marshal.ReadIntPtr(pointer, position);
			position += IntPtr.Size;

			if (propertySizes != IntPtr.Zero)
			{
				Marshal.FreeCoTaskMem(propertySizes);
			}
		}

		#region IEquatable<OPCItemResult> Members

		/// <summary>
		/// Returns true if the objects are equal.
		/// </summary>
		/// <param name="obj">A object to compare with this object.</param>
		/// <returns>True if the objects are equal.</returns>
		public override bool Equals(object obj)
		{
			if (!(obj is OPCItemResult))
			{
				return false;
			}

			return this == (OPCItemResult)obj;
		}

		/// <summary>
		/// Returns the hash code.
		/// </summary>
		/// <returns>The hash code.</returns>
		public override int GetHashCode()
		{
			// Hashes the same four fields that == compares.
			return ErrorCode.GetHashCode() ^ ServerId.GetHashCode() ^ CanonicalDataType.GetHashCode() ^ AccessRights.GetHashCode();
		}

		/// <summary>
		/// Used in equality expressions.
		/// </summary>
		/// <param name="left">A OPC item result instance.</param>
		/// <param name="right">A OPC item result instance.</param>
		/// <returns>True if the objects are equal.</returns>
		public static bool operator ==(OPCItemResult left, OPCItemResult right)
		{
			// handle common cases
			if (left.ErrorCode != right.ErrorCode) { return false; }
			if (left.ServerId != right.ServerId) { return false; }
			if (left.CanonicalDataType != right.CanonicalDataType) { return false; }
			if (left.AccessRights != right.AccessRights) { return false; }

			return true;
		}

		/// <summary>
		/// Used in inequality expressions.
		/// </summary>
		/// <param name="left">A OPC item result instance.</param>
		/// <param name="right">A OPC item result instance.</param>
		/// <returns>True if the objects are not equal.</returns>
		public static bool operator !=(OPCItemResult left, OPCItemResult right)
		{
			return !(left == right);
		}

		/// <summary>
		/// Allows the item result to be compared with another instance.
		/// </summary>
		/// <param name="other">A <see cref="OPCItemResult"/> instance.</param>
		/// <returns>True if the objects are equal.</returns>
		public bool Equals(OPCItemResult other)
		{
			return (this == other);
		}

		#endregion
	}

	/// <summary>
	/// Owns the native memory of one add-items call: the item definitions it writes, two strings
	/// per item, and the results and errors arrays passed to GetResults. All of it is freed by
	/// Dispose or, failing that, by the finalizer.
	/// </summary>
	internal sealed class OPCItemResultBuffer : IDisposable
	{
		private readonly int m_size;
		private IntPtr m_unmanagedOPCItems = IntPtr.Zero;
		private IntPtr m_unmanagedResults = IntPtr.Zero;
		private IntPtr m_unmanagedErrors = IntPtr.Zero;
		private IntPtr[] m_stringsToFree;

		public OPCItemResultBuffer(OPCItem[] items)
		{
			m_size = items.Length;
			// create the unmanaged buffers.
			m_unmanagedOPCItems = Marshal.AllocCoTaskMem(OPCItem.Size * items.Length);

			// write items to unmanaged memory.
			int position = 0;

			// Two slots per item, holding AccessPath and then ItemId in the order Write returns
			// them.
			m_stringsToFree = new IntPtr[items.Length*2];
			int iStringCount = 0;
			foreach (OPCItem item in items)
			{
				item.Write(m_unmanagedOPCItems, ref position, out m_stringsToFree[iStringCount], out m_stringsToFree[iStringCount+1]);
				iStringCount += 2;
			}
		}

		~OPCItemResultBuffer()
		{
			InternalDispose();
		}

		public IntPtr OPCItems
		{
			get { return m_unmanagedOPCItems; }
		}

		/// <summary>
		/// From here on both server arrays are freed with this buffer. The returned results are
		/// managed copies and stay valid after disposal.
		/// </summary>
		public OPCItemResult[] GetResults(IntPtr unmanagedResults, IntPtr unmanagedErrors)
		{
			OPCItemResult[] results = new OPCItemResult[m_size];

			m_unmanagedResults = unmanagedResults;
			m_unmanagedErrors  = unmanagedErrors;

			int position = 0;

			for (int ii = 0; ii < m_size; ii++)
			{
				results[ii] = new OPCItemResult(m_unmanagedResults, ref position);
				// Errors come as a separate array of 4-byte codes, one per item and in the same
				// order.
				results[ii].ErrorCode = Marshal.ReadInt32(m_unmanagedErrors, ii * 4);
			}

			return results;
		}

		#region IDisposable Methods

		/// <summary>
		/// An object is no longer needed.
		/// </summary>
		public void Dispose()
		{
			InternalDispose();
			GC.SuppressFinalize(this);
		}

		private void InternalDispose()
		{
			// Each pointer is zeroed after freeing, so a second Dispose or the finalizer skips it.
			if (m_unmanagedOPCItems != IntPtr.Zero)
			{
				Marshal.FreeCoTaskMem(m_unmanagedOPCItems);
			}

			m_unmanagedOPCItems = IntPtr.Zero;

			if (m_unmanagedResults != IntPtr.Zero)
			{
				Marshal.FreeCoTaskMem(m_unmanagedResults);
			}
			
			m_unmanagedResults = IntPtr.Zero;

			if (m_unmanagedErrors != IntPtr.Zero)
			{
				Marshal.FreeCoTaskMem(m_unmanagedErrors);
			}
			
			m_unmanagedErrors = IntPtr.Zero;

			if (m_stringsToFree != null)
			{
				// Slots that are still zero are passed too. FreeCoTaskMem does nothing for
				// IntPtr.Zero.
				foreach (IntPtr unmanagedString in m_stringsToFree)
				{
					Marshal.FreeCoTaskMem(unmanagedString);
					
				}
			}
			m_stringsToFree = null;
			
		}
		#endregion
	}

	#endregion

	#region OPCItemState
	/// <summary>
	/// Stores a item state returned from a read operation.
	/// </summary>
	public struct OPCItemState : IEquatable<OPCItemState>
	{
		/// <summary>
		/// Any error encountered in obtaining the value, otherwise zero.
		/// </summary>
		public int ErrorCode;
		/// <summary>
		/// The client supplied item handle.
		/// </summary>
		public int ClientId;
		/// <summary>
		/// The time associated with the data value.
		/// </summary>
		public DateTime Timestamp;
		/// <summary>
		/// The quality of the data value.
		/// </summary>
		public int Quality;
		/// <summary>
		/// The data value for the item.
		/// </summary>
		public object Value;

		/// <summary>
		/// Used for callbacks, where error, client id, timestamp and quality arrive as separate
		/// arrays. Only the 16-byte VARIANT at position comes from native memory, and its address
		/// is handed back for the caller to clear or not.
		/// </summary>
		internal OPCItemState(
			int errorCode,
			int clientId,
			DateTime timestamp,
			int quality,
			IntPtr pointer,
			ref int position,
			out IntPtr variantToClear)
		{
			ErrorCode = errorCode;
			ClientId  = clientId;
			Timestamp = timestamp;
			Quality   = quality;
			variantToClear = new IntPtr(pointer.ToInt64() + position);
			Value = Marshal.GetObjectForNativeVariant(variantToClear);
			position += 16;
		}

		/// <summary>
		/// Reads one 32-byte entry: client id 4, FILETIME 8, quality 2, padding 2 and VARIANT 16.
		/// For example, the third entry starts at 64 and its VARIANT at 80. ErrorCode is set
		/// afterwards from the errors array.
		/// </summary>
		internal OPCItemState(
			IntPtr pointer, 
			ref int position,
			out IntPtr variantToClear)
		{
			ErrorCode = 0;

			ClientId  = Marshal.ReadInt32(pointer, position);
			position += 4;

			long timestamp = Marshal.ReadInt64(pointer, position);
			// The value is read as UTC. A negative FILETIME makes FromFileTimeUtc throw
			// ArgumentOutOfRangeException.
			Timestamp = DateTime.FromFileTimeUtc(timestamp);
			position += 8;

			Quality = Marshal.ReadInt16(pointer, position);
			position += 2;

			// pad data to an even 4 byte boundary.
			position += 2;

			variantToClear = new IntPtr(pointer.ToInt64() + position);
			Value = Marshal.GetObjectForNativeVariant(variantToClear);
			position += 16;
		}

		#region IEquatable<OPCItemState> Members

		/// <summary>
		/// Returns true if the objects are equal.
		/// </summary>
		/// <param name="obj">A object to compare with this object.</param>
		/// <returns>True if the objects are equal.</returns>
		public override bool Equals(object obj)
		{
			if (!(obj is OPCItemState))
			{
				return false;
			}

			return this == (OPCItemState)obj;
		}

		/// <summary>
		/// Returns the hash code.
		/// </summary>
		/// <returns>The hash code.</returns>
		public override int GetHashCode()
		{
			return ErrorCode.GetHashCode() ^ ClientId.GetHashCode() ^ Timestamp.GetHashCode() ^ Quality.GetHashCode() ^ ((Value != null) ? Value.GetHashCode() : 0);
		}

		/// <summary>
		/// Used in equality expressions.
		/// </summary>
		/// <param name="left">A OPC item state instance.</param>
		/// <param name="right">A OPC item state instance.</param>
		/// <returns>True if the objects are equal.</returns>
		public static bool operator ==(OPCItemState left, OPCItemState right)
		{
			// handle common cases
			if (left.ErrorCode != right.ErrorCode) { return false; }
			if (left.ClientId != right.ClientId) { return false; }
			// DateTime.Equals compares ticks only and ignores Kind.
			if (left.Timestamp.Equals(right.Timestamp) == false) { return false; }
			if (left.Quality != right.Quality) { return false; }
			// object.Equals compares arrays from VARIANTs by reference, so two states that hold
			// equal arrays are still unequal.
			if (object.Equals(left.Value, right.Value) == false) { return false; }

			return true;
		}

		/// <summary>
		/// Used in inequality expressions.
		/// </summary>
		/// <param name="left">A OPC item state instance.</param>
		/// <param name="right">A OPC item state instance.</param>
		/// <returns>True if the objects are not equal.</returns>
		public static bool operator !=(OPCItemState left, OPCItemState right)
		{
			return !(left == right);
		}

		/// <summary>
		/// Allows the item state to be compared with another instance.
		/// </summary>
		/// <param name="other">A <see cref="OPCItemState"/>instance.</param>
		/// <returns>True if the objects are equal.</returns>
		public bool Equals(OPCItemState other)
		{
			return (this == other);
		}

		#endregion
	}

	/// <summary>
	/// Owns native memory for reads: the server id array it creates, the results and errors arrays
	/// passed to GetResults, and the VARIANTs inside the results that must be cleared. The count
	/// constructor owns nothing until GetResults is called.
	/// </summary>
	internal class OPCItemStateReadBuffer : IDisposable
	{
		internal readonly int m_size;
		internal IntPtr m_unmanagedServerIds = IntPtr.Zero;
		internal IntPtr[] m_variantsToClear;
		internal IntPtr m_unmanagedResults = IntPtr.Zero;
		internal IntPtr m_unmanagedErrors = IntPtr.Zero;

		public OPCItemStateReadBuffer(int count)
		{
			m_size = count;
			m_variantsToClear = new IntPtr[count];
		}

		/// <summary>
		/// Copies the ids to COM task memory, exposed through ServerIds for the server call.
		/// </summary>
		public OPCItemStateReadBuffer(int[] serverIds)
		{
			m_size = serverIds.Length;

			m_unmanagedServerIds = MemoryUtilities.CreateBufferOnCoTaskMem(serverIds);
			m_variantsToClear    = new IntPtr[serverIds.Length];
		}

		~OPCItemStateReadBuffer()
		{
			InternalDispose();
		}

		public IntPtr ServerIds
		{
			get { return m_unmanagedServerIds; }
		}

		public IntPtr ItemStates
		{
			get { return m_unmanagedResults; }
		}

		/// <summary>
		/// Takes ownership of both arrays. Each VARIANT address is recorded so Dispose can clear it
		/// before the block is freed.
		/// </summary>
		public OPCItemState[] GetResults(IntPtr unmanagedResults, IntPtr unmanagedErrors)
		{
			m_unmanagedResults = unmanagedResults;
			m_unmanagedErrors  = unmanagedErrors;

			OPCItemState[] results = new OPCItemState[m_size];

			int position = 0;

			for (int ii = 0; ii < m_size; ii++)
			{
				results[ii] = new OPCItemState(
					m_unmanagedResults,
					ref position,
					out m_variantsToClear[ii]);

				results[ii].ErrorCode = Marshal.ReadInt32(m_unmanagedErrors, ii * 4);
			}

			return results;
		}

		/// <summary>
		/// Each input array needs at least m_size entries, or indexing throws. unmanagedResults is
		/// not stored, so this buffer never frees that block.
		/// </summary>
		public OPCItemState[] GetResults(
			int[] clientIds,
			IntPtr unmanagedResults,
			short[] qualities,
			long[] timeStamps,
			int[] errors)
		{
			OPCItemState[] results = new OPCItemState[m_size];

			int position = 0;

			for (int ii = 0; ii < m_size; ii++)
			{
				IntPtr variantToClear;

				results[ii] = new OPCItemState(
					errors[ii],
					clientIds[ii],
					DateTime.FromFileTimeUtc(timeStamps[ii]),
					qualities[ii],
					unmanagedResults,
					ref position,
					out variantToClear);
			}

			return results;
		}

		#region IDisposable Methods

		/// <summary>
		/// An object is no longer needed.
		/// </summary>
		public void Dispose()
		{
			InternalDispose();
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Variants are cleared first because they live inside m_unmanagedResults. A failure while
		/// clearing is traced and skipped, so the remaining memory is still released, even from the
		/// finalizer.
		/// </summary>
		private void InternalDispose()
		{
			if (m_variantsToClear != null)
			{
				for (int ii = 0; ii < m_variantsToClear.Length; ii++)
				{
					if (m_variantsToClear[ii] != IntPtr.Zero)
					{
						try
						{
							SafeNativeMethods.VariantClear(m_variantsToClear[ii]);
						}
						catch (Exception e)
						{
							OPCClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Verbose, 0, e);
						}
					}
				}
			}

			m_variantsToClear = null;

			if (m_unmanagedServerIds != IntPtr.Zero)
			{
				Marshal.FreeCoTaskMem(m_unmanagedServerIds);
			}

			m_unmanagedServerIds = IntPtr.Zero;

			if (m_unmanagedResults != IntPtr.Zero)
			{
				Marshal.FreeCoTaskMem(m_unmanagedResults);
			}

			m_unmanagedResults = IntPtr.Zero;

			if (m_unmanagedErrors != IntPtr.Zero)
			{
				Marshal.FreeCoTaskMem(m_unmanagedErrors);
			}

			m_unmanagedErrors = IntPtr.Zero;
		}

		#endregion
	}

	/// <summary>
	/// Builds one 16-byte VARIANT per value in memory this buffer allocates. The base Dispose
	/// clears each one and then frees the block. The block is sized from values but filled for the
	/// count of serverIds, so values needs at least that many entries.
	/// </summary>
	internal class OPCItemStateWriteBuffer : OPCItemStateReadBuffer
	{
		public OPCItemStateWriteBuffer(int[] serverIds, object[] values)
			: base(serverIds)
		{
			m_unmanagedResults = Marshal.AllocCoTaskMem(16 * values.Length);

			int position = 0;

			for (int ii = 0; ii < m_size; ii++)
			{
				// The address is recorded before conversion so that Dispose clears every slot that
				// was filled.
				m_variantsToClear[ii] = new IntPtr(m_unmanagedResults.ToInt64() + position);

				// convert a managed value into a native variant.
				Marshal.GetNativeVariantForObject(
					values[ii],
					m_variantsToClear[ii]);

				position += 16;
			}
		}

		/// <summary>
		/// The errors array holds one 4-byte code per item and is freed with this buffer.
		/// </summary>
		public int[] GetResults(IntPtr unmanagedErrors)
		{
			m_unmanagedErrors = unmanagedErrors;

			int[] results = new int[m_size];

			for (int ii = 0; ii < results.Length; ii++)
			{
				results[ii] = Marshal.ReadInt32(m_unmanagedErrors, ii * 4);
			}

			return results;
		}
	}

	#endregion

	#region OPCItemTypeHelper

	/// <summary>
	/// A helper class for data types used in the DA specification.
	/// </summary>
	public static class OPCItemTypeHelper
	{
		/// <summary>
		/// Gets a display name for an OPC item type.
		/// </summary>
		/// <param name="typeId">The item type.</param>
		/// <returns>A localized display name.</returns>
		public static string GetDisplayName(OPCItemType typeId)
		{
			// Any type without a case, including Empty, shows as Canonical.
			switch(typeId)
			{
				case OPCItemType.Int16 : { return Resources.Strings.Int16; }
				case OPCItemType.Int32 : { return Resources.Strings.Int32; }
				case OPCItemType.Single : { return Resources.Strings.Float; }
				case OPCItemType.Double : { return Resources.Strings.Double; }
				case OPCItemType.Date : { return Resources.Strings.Date; }
				case OPCItemType.String : { return Resources.Strings.String; }
				case OPCItemType.Bool : { return Resources.Strings.Bool; }
				case OPCItemType.Byte : { return Resources.Strings.Byte; }
				case OPCItemType.UByte : { return Resources.Strings.UByte; }
				case OPCItemType.UInt16 : { return Resources.Strings.UInt16; }
				case OPCItemType.UInt32 : { return Resources.Strings.UInt32; }
				case OPCItemType.Int64 : { return Resources.Strings.Int64; }
				case OPCItemType.UInt64 : { return Resources.Strings.UInt64; }
			}
			
			return Resources.Strings.Canonical;
		}

		/// <summary>
		/// Converts a OPC item type id to a attribute value type id.
		/// </summary>
		/// <param name="typeId">The item type.</param>
		/// <returns>The attribute value type id.</returns>
		public static Tools.AttributeValue.TypeCode GetAttributeValueTypeId(OPCItemType typeId)
		{
			// Unsigned types map to the next wider signed code: UByte to Int16, UInt16 to Int32
			// and UInt32 to Int64. UInt64 also maps to Int64, which holds values only up to
			// Int64.MaxValue.
			switch(typeId)
			{
				case OPCItemType.Int16   : return Tools.AttributeValue.TypeCode.Int16;
				case OPCItemType.Int32   : return Tools.AttributeValue.TypeCode.Int32;
				case OPCItemType.Single  : return Tools.AttributeValue.TypeCode.Single;
				case OPCItemType.Double  : return Tools.AttributeValue.TypeCode.Double;
				case OPCItemType.Date    : return Tools.AttributeValue.TypeCode.DateTime;
				case OPCItemType.String  : return Tools.AttributeValue.TypeCode.String;
				case OPCItemType.Bool    : return Tools.AttributeValue.TypeCode.Boolean;
				case OPCItemType.Byte    : return Tools.AttributeValue.TypeCode.Byte;
				case OPCItemType.UByte   : return Tools.AttributeValue.TypeCode.Int16;
				case OPCItemType.UInt16  : return Tools.AttributeValue.TypeCode.Int32;
				case OPCItemType.UInt32  : return Tools.AttributeValue.TypeCode.Int64;
				case OPCItemType.Int64   : return Tools.AttributeValue.TypeCode.Int64;
				case OPCItemType.UInt64  : return Tools.AttributeValue.TypeCode.Int64;
			}
			
			return Tools.AttributeValue.TypeCode.Undefined;
		}

		/// <summary>
		/// Converts a OPC item type id to a attribute value type id.
		/// </summary>
		/// <param name="typeId">The item type.</param>
		/// <returns>The attribute value type id.</returns>
		public static OPCItemType GetTypeIdFromAttributeValueTypeId(Tools.AttributeValue.TypeCode typeId)
		{
			// This is not the inverse of GetAttributeValueTypeId. Int16, Int32 and Int64 come back
			// as signed types, so unsigned types do not round-trip, and codes without a case give
			// Empty.
			switch(typeId)
			{
				case Tools.AttributeValue.TypeCode.Int16   : return OPCItemType.Int16;
				case Tools.AttributeValue.TypeCode.Int32   : return OPCItemType.Int32;
				case Tools.AttributeValue.TypeCode.Single   : return OPCItemType.Single;
				case Tools.AttributeValue.TypeCode.Double  : return OPCItemType.Double;
				case Tools.AttributeValue.TypeCode.DateTime: return OPCItemType.Date;
				case Tools.AttributeValue.TypeCode.String  : return OPCItemType.String;
				case Tools.AttributeValue.TypeCode.Boolean : return OPCItemType.Bool;
				case Tools.AttributeValue.TypeCode.Byte   : return OPCItemType.Byte;
				case Tools.AttributeValue.TypeCode.Int64   : return OPCItemType.Int64;
			}
			
			return OPCItemType.Empty;
		}

		/// <summary>
		/// Returns the OPC item type id for a display name.
		/// </summary>
		/// <param name="type">The display name.</param>
		/// <returns>The OPC item type id.</returns>
		public static OPCItemType GetTypeId(string type)
		{
			// Names must match GetDisplayName's text exactly, since Equals is ordinal and
			// case-sensitive. Unknown names, including Canonical, give Empty.
			Constraints.CheckNotNull(type, nameof(type));

			if (type.Equals(Resources.Strings.Int16))
			{
				return OPCItemType.Int16;  
			}

			if (type.Equals(Resources.Strings.Int32))
			{
				return OPCItemType.Int32;
			}

			if (type.Equals(Resources.Strings.Float))
			{
				return OPCItemType.Single;
			}
		
			if (type.Equals(Resources.Strings.Double))
			{
				return OPCItemType.Double;
			}

			if (type.Equals(Resources.Strings.Date))
			{
				return OPCItemType.Date;
			}
		
			if (type.Equals(Resources.Strings.String))
			{
				return OPCItemType.String;
			}
			
			if (type.Equals(Resources.Strings.Bool))
			{
				return OPCItemType.Bool;
			}
			
			if (type.Equals(Resources.Strings.Byte))
			{
				return OPCItemType.Byte;
			}
			
			if (type.Equals(Resources.Strings.UByte))
			{
				return OPCItemType.UByte;
			}
			
			if (type.Equals(Resources.Strings.UInt16))
			{
				return OPCItemType.UInt16;
			}
			
			if (type.Equals(Resources.Strings.UInt32))
			{
				return OPCItemType.UInt32;
			}
			
			if (type.Equals(Resources.Strings.Int64))
			{
				return OPCItemType.Int64;
			}
			
			if (type.Equals(Resources.Strings.UInt64))
			{
				return OPCItemType.UInt64;
			}
			
			return OPCItemType.Empty;
		}
		
		/// <summary>
		/// Returns an array of display names for the OPC data types.
		/// </summary>
		/// <returns>The display names.</returns>
		public static string[] GetNames()
		{
			// Canonical comes first. The order is the display order, not the enum order.
			return new string[]
			{ 
				Resources.Strings.Canonical,
				Resources.Strings.Byte,
				Resources.Strings.UByte,
				Resources.Strings.UInt16,
				Resources.Strings.Int16,
				Resources.Strings.Int32,
				Resources.Strings.UInt32,
				Resources.Strings.Int64,
				Resources.Strings.UInt64,
				Resources.Strings.Float,
				Resources.Strings.Double,
				Resources.Strings.Bool,
				Resources.Strings.Date,
				Resources.Strings.String,
			};
		}
	}

	#endregion
}
