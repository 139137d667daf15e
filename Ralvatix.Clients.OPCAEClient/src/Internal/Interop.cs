/*
 * Converts the OPC AE server's native buffers into this assembly's types. The buffers include
 * event records, FILETIMEs, CoTaskMem arrays of strings, ints and VARIANTs, and returned structs.
 * Each array reader takes a pointer and an element count. When free is true, it releases the
 * CoTaskMem memory after copying, so the caller must not use the pointer again. Time values map a
 * zero FILETIME to DateTime.MinValue and back, so "no time" survives a round trip.
 */
namespace Ralvatix.Clients.OPCAEClient.Internal
{
	#region Using Directives

	using System;
	using System.Runtime.InteropServices;
	using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

	using Ralvatix.Clients.OPCAEClient.AEAPI;
	using Ralvatix.Tools.Alarms;

	#endregion

	/// <summary>
	/// Conversions between the OPC AE server's CoTaskMem buffers and this assembly's types.
	/// </summary>
	static class Interop
	{
		/// <summary>
		/// Byte stride between consecutive VARIANTs in the arrays that GetVariants walks.
		/// </summary>
		private const int VariantSize = 16;

		/// <summary>
		/// Copies each event into an EventNotification. The attribute VARIANTs are read with free
		/// set to false, so this method releases none of the event buffers.
		/// </summary>
		public static EventNotification[] GetEventNotifications(OnEventStruct[] events)
		{
			EventNotification[] notifications = new EventNotification[events.Length];
			for (int i = 0; i < events.Length; i++)
			{
				OnEventStruct e = events[i];
				EventNotification notification = new EventNotification();
				notification.SourceID = Marshal.PtrToStringUni(e.szSource);
				notification.Time = GetDateTime(e.ftTime);
				notification.Message = Marshal.PtrToStringUni(e.szMessage);
				notification.EventType = (EventType)e.dwEventType;
				notification.EventCategory = e.dwEventCategory;
				notification.Severity = e.dwSeverity;
				notification.ConditionName = Marshal.PtrToStringUni(e.szConditionName);
				notification.SubConditionName = Marshal.PtrToStringUni(e.szSubconditionName);
				// wChangeMask is a short, so a flag in the top bit reads as negative. For example,
				// 0x8000 is -32768 as a short, and masking with 0xFFFF gives 32768 back before the
				// cast.
				notification.ChangeMask = (ChangeMask)(e.wChangeMask & 0xFFFF);
				notification.NewState = (NewState)e.wNewState;
				// Same masking as the change mask: a quality of -1 as a short becomes 65535.
				notification.Quality = e.wQuality & 0xFFFF;
				// Any nonzero value counts as true, not only 1.
				notification.AckRequired = e.bAckRequired != 0;
				notification.ActiveTime = GetDateTime(e.ftActiveTime);
				notification.Cookie = e.dwCookie;
				notification.ActorID = Marshal.PtrToStringUni(e.szActorID);
				// The values are read only for their runtime types. Each attribute's ID is its
				// position in the event's list, starting at 0.
				object[] values = GetVariants(e.pEventAttributes, e.dwNumEventAttrs, false);
				for (int j = 0; j < values.Length; j++)
				{
					// A value that converts to null gets a null DataType.
					notification.Attributes.Add(new EventAttribute { ID = j, DataType = (values[j] != null) ? values[j].GetType() : null });
				}
				notifications[i] = notification;
			}
			return notifications;
		}

		public static DateTime GetDateTime(FILETIME time)
		{
			// Casting the low half to uint stops sign extension. A low part of -1 adds 0xFFFFFFFF
			// rather than setting all 64 bits.
			long ticks = ((long)time.dwHighDateTime << 32) | (uint)time.dwLowDateTime;
			return (ticks == 0) ? DateTime.MinValue : DateTime.FromFileTimeUtc(ticks);
		}

		public static FILETIME GetFILETIME(DateTime time)
		{
			// DateTime.MinValue gives a zero FILETIME, the inverse of GetDateTime.
			long ticks = (time == DateTime.MinValue) ? 0 : time.ToFileTimeUtc();
			FILETIME result = new FILETIME();
			result.dwLowDateTime = (int)(ticks & 0xFFFFFFFF);
			result.dwHighDateTime = (int)(ticks >> 32);
			return result;
		}

		public static string[] GetStrings(IntPtr pArray, int count, bool free)
		{
			string[] result = new string[count];
			// A null pointer gives an empty array whatever count says.
			if (pArray == IntPtr.Zero) return new string[0];
			for (int i = 0; i < count; i++)
			{
				// The array holds count pointers, each IntPtr.Size bytes apart.
				IntPtr pString = Marshal.ReadIntPtr(pArray, i * IntPtr.Size);
				result[i] = Marshal.PtrToStringUni(pString);
				// Each string is freed right after it is copied, and the pointer array is freed
				// last.
				if (free) Marshal.FreeCoTaskMem(pString);
			}
			if (free) Marshal.FreeCoTaskMem(pArray);
			return result;
		}

		public static int[] GetInts(IntPtr pArray, int count, bool free)
		{
			if (pArray == IntPtr.Zero) return new int[0];
			int[] result = new int[count];
			Marshal.Copy(pArray, result, 0, count);
			if (free) Marshal.FreeCoTaskMem(pArray);
			return result;
		}

		public static object[] GetVariants(IntPtr pArray, int count, bool free)
		{
			if (pArray == IntPtr.Zero) return new object[0];
			object[] result = new object[count];
			for (int i = 0; i < count; i++)
			{
				// Element i starts at i * VariantSize bytes past pArray.
				result[i] = Marshal.GetObjectForNativeVariant(new IntPtr(pArray.ToInt64() + i * VariantSize));
			}
			if (free) Marshal.FreeCoTaskMem(pArray);
			return result;
		}

		public static T GetStruct<T>(IntPtr pStruct)
		{
			T result = (T)Marshal.PtrToStructure(pStruct, typeof(T));
			// DestroyStructure frees what the struct's fields point to, so it must run before the
			// block itself is freed. pStruct is invalid after this method returns.
			Marshal.DestroyStructure(pStruct, typeof(T));
			Marshal.FreeCoTaskMem(pStruct);
			return result;
		}
	}
}
