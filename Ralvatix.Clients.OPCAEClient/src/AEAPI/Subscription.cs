/*
 * Wraps one COM event subscription object of an OPC AE server. The constructor keeps a clone of
 * the requested state, connects the sink to the IOPCEventSink connection point and keeps the
 * returned cookie. Refresh and CancelRefresh pass that cookie back to the server, and Dispose uses
 * it to unadvise. Every server call goes through Mgt, which throws ObjectDisposedException once
 * Dispose has released the COM objects.
 */
namespace Ralvatix.Clients.OPCAEClient.AEAPI
{
	#region Using Directives

	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;

	using Ralvatix.Clients.OPCAEClient.Internal;

	#endregion

	/// <summary>
	/// One event subscription on an OPC AE server (IOPCEventSubscriptionMgt). Its sink, an
	/// OPCAECallbackImpl stamped with the state's ClientHandle, is connected to the server's
	/// IOPCEventSink connection point, and hands the events on to the advised callbacks.
	/// </summary>
	public class Subscription : ISubscription
	{
		#region Private Fields

		private IOPCEventSubscriptionMgt m_subscription;
		private readonly SubscriptionState m_state;
		private readonly OPCAECallbackImpl m_sink;
		private IConnectionPoint m_connectionPoint;
		/// <summary>
		/// Cookie returned by Advise; it identifies this client's sink in Unadvise, Refresh and
		/// CancelRefresh.
		/// </summary>
		private int m_cookie;

		#endregion

		#region Constructors

		internal Subscription(IOPCEventSubscriptionMgt subscription, SubscriptionState state)
		{
			m_subscription = subscription;
			m_state = (SubscriptionState)state.Clone();
			m_sink = new OPCAECallbackImpl(m_state.ClientHandle);

			// The cast performs a COM QueryInterface and throws InvalidCastException if the server
			// object exposes no connection points.
			IConnectionPointContainer container = (IConnectionPointContainer)subscription;
			Guid sinkId = typeof(IOPCEventSink).GUID;
			container.FindConnectionPoint(ref sinkId, out m_connectionPoint);
			m_connectionPoint.Advise(m_sink, out m_cookie);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Adds or removes listeners on the local sink only; the COM connection made in the
		/// constructor stays in place.
		/// </summary>
		public void Advise(OPCAECallbackImpl callback)
		{
			m_sink.Advise(callback);
		}

		public void Unadvise(OPCAECallbackImpl callback)
		{
			m_sink.Unadvise(callback);
		}

		#endregion

		#region ISubscription Members

		public SubscriptionState GetState()
		{
			bool active;
			int bufferTime, maxSize, clientHandle;
			// The server's client handle is read but discarded; the returned state keeps the local
			// Name, KeepAlive and ClientHandle and takes Active, BufferTime and MaxSize from the
			// server.
			Mgt.GetState(out active, out bufferTime, out maxSize, out clientHandle);
			SubscriptionState state = (SubscriptionState)m_state.Clone();
			state.Active = active;
			state.BufferTime = bufferTime;
			state.MaxSize = maxSize;
			return state;
		}

		public SubscriptionState ModifyState(int masks, SubscriptionState state)
		{
			// Name and KeepAlive are stored only in the local state copy; the server call below
			// does not receive them.
			if ((masks & (int)StateMask.Name) != 0) m_state.Name = state.Name;
			if ((masks & (int)StateMask.KeepAlive) != 0) m_state.KeepAlive = state.KeepAlive;

			// Each masked field gets its own 4-byte CoTaskMem block; any field outside the mask is
			// sent as a null pointer. For example, a mask with only Active passes a pointer to 1
			// or 0 and two null pointers.
			IntPtr pActive = IntPtr.Zero, pBufferTime = IntPtr.Zero, pMaxSize = IntPtr.Zero;
			try
			{
				if ((masks & (int)StateMask.Active) != 0)
				{
					pActive = Marshal.AllocCoTaskMem(4);
					Marshal.WriteInt32(pActive, state.Active ? 1 : 0);
				}
				if ((masks & (int)StateMask.BufferTime) != 0)
				{
					pBufferTime = Marshal.AllocCoTaskMem(4);
					Marshal.WriteInt32(pBufferTime, state.BufferTime);
				}
				if ((masks & (int)StateMask.MaxSize) != 0)
				{
					pMaxSize = Marshal.AllocCoTaskMem(4);
					Marshal.WriteInt32(pMaxSize, state.MaxSize);
				}
				int revisedBufferTime, revisedMaxSize;
				// The revised values the server reports are dropped; the closing GetState call
				// reads back the values actually in force.
				Mgt.SetState(pActive, pBufferTime, pMaxSize, 0, out revisedBufferTime, out revisedMaxSize);
			}
			finally
			{
				// Freed in finally, so a failing SetState does not leak the blocks.
				if (pActive != IntPtr.Zero) Marshal.FreeCoTaskMem(pActive);
				if (pBufferTime != IntPtr.Zero) Marshal.FreeCoTaskMem(pBufferTime);
				if (pMaxSize != IntPtr.Zero) Marshal.FreeCoTaskMem(pMaxSize);
			}
			return GetState();
		}

		public SubscriptionFilter GetFilters()
		{
			int eventTypes, categoryCount, lowSeverity, highSeverity, areaCount, sourceCount;
			IntPtr pCategories, pAreas, pSources;
			Mgt.GetFilter(out eventTypes, out categoryCount, out pCategories, out lowSeverity, out highSeverity,
				out areaCount, out pAreas, out sourceCount, out pSources);
			SubscriptionFilter filter = new SubscriptionFilter();
			filter.EventTypes = eventTypes;
			filter.LowSeverity = lowSeverity;
			filter.HighSeverity = highSeverity;
			filter.Categories.AddRange(Interop.GetInts(pCategories, categoryCount, true));
			filter.Areas.AddRange(Interop.GetStrings(pAreas, areaCount, true));
			filter.Sources.AddRange(Interop.GetStrings(pSources, sourceCount, true));
			return filter;
		}

		public void SetFilters(SubscriptionFilter filter)
		{
			// Each count is taken from its own list, so it always matches the array sent; an empty
			// list sends a count of zero.
			Mgt.SetFilter(filter.EventTypes, filter.Categories.Count, filter.Categories.ToArray(),
				filter.LowSeverity, filter.HighSeverity,
				filter.Areas.Count, filter.Areas.ToArray(),
				filter.Sources.Count, filter.Sources.ToArray());
		}

		public int[] GetReturnedAttributes(int eventCategory)
		{
			int count;
			IntPtr pIds;
			Mgt.GetReturnedAttributes(eventCategory, out count, out pIds);
			return Interop.GetInts(pIds, count, true);
		}

		public void SelectReturnedAttributes(int eventCategory, int[] attributeIDs)
		{
			// A null list becomes an empty array, so the server gets a count of zero.
			if (attributeIDs == null) attributeIDs = new int[0];
			Mgt.SelectReturnedAttributes(eventCategory, attributeIDs.Length, attributeIDs);
		}

		public void Refresh()
		{
			Mgt.Refresh(m_cookie);
		}

		public void CancelRefresh()
		{
			Mgt.CancelRefresh(m_cookie);
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// A second Dispose returns here, because the first one cleared m_subscription.
			if (m_subscription == null) return;
			try
			{
				// Unadvise sits in try, so both COM objects are released and the fields cleared
				// even when the server rejects the call.
				m_connectionPoint.Unadvise(m_cookie);
			}
			finally
			{
				Marshal.ReleaseComObject(m_connectionPoint);
				Marshal.ReleaseComObject(m_subscription);
				m_connectionPoint = null;
				m_subscription = null;
			}
		}

		#endregion

		#region Private Members

		private IOPCEventSubscriptionMgt Mgt
		{
			get
			{
				if (m_subscription == null) throw new ObjectDisposedException(GetType().Name);
				return m_subscription;
			}
		}

		#endregion
	}
}
