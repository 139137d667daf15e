/*
 * Wraps a server-side synchronous history reader for a fixed set of items. The items are held as
 * three parallel arrays of item ids, server handles and client handles, whose entries at the same
 * index belong together. The lookup methods search those arrays linearly. Each read writes its
 * start and end times into two native buffers allocated once in the constructor, calls the reader,
 * and converts the returned native arrays with helper buffers that are disposed at the end of the
 * call. A null reader marks the object as disposed, so every read checks it first; Dispose
 * releases the server item handles before DisposeImpl frees the buffers.
 */
namespace Ralvatix.Clients.OPCHDAClient
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.InteropServices;
	using Ralvatix.Clients.OPCClient;
	using Ralvatix.Clients.OPCHDAClient.Internal;
	using Resources;
	using Ralvatix.Tools.Utilities;
	using System.Diagnostics;

	/// <summary>
	/// Synchronous read object.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "It will be done with parent object")]
	public sealed class OPCHDASyncRead : IDisposable
	{
		#region Private members

		/// <summary>
		/// Owner of the item handles; Dispose asks it to release m_serverIds, while the finalizer
		/// does not.
		/// </summary>
		private readonly OPCHDAServer _server;
		/// <summary>
		/// Set to null by DisposeImpl. The read methods treat null as disposed and throw
		/// ObjectDisposedException before entering their try blocks, so that exception is never
		/// wrapped in OPCException.
		/// </summary>
		private IOPCHDASyncRead m_reader;		
		/// <summary>
		/// Parallel to m_serverIds and m_clientIds: index i in each array describes the same item.
		/// The lookups loop up to m_itemIds.Length, so the other two arrays must be at least as
		/// long.
		/// </summary>
		private readonly string[] m_itemIds;
		private readonly int[] m_serverIds;
		private readonly int[] m_clientIds;
		/// <summary>
		/// Native buffers of OPCHDATime.Size bytes, reused by every read to pass the start and end
		/// times. They are freed only in DisposeImpl; each read frees just their contents in its
		/// finally block.
		/// </summary>
		private IntPtr m_startTime;
		private IntPtr m_endTime;
		#endregion

		#region Construction

		internal OPCHDASyncRead(OPCHDAServer server, IOPCHDASyncRead reader, string[] itemIds, int[] serverIds, int[] clientIds)
		{
			_server = server;
			m_reader = reader;
			this.m_itemIds = itemIds;
			this.m_serverIds = serverIds;
			this.m_clientIds = clientIds;
			// Allocated once here, so reads need no per-call allocation for the time arguments.
			m_startTime = Marshal.AllocCoTaskMem(OPCHDATime.Size);
			m_endTime = Marshal.AllocCoTaskMem(OPCHDATime.Size);
		}

		/// <summary>
		/// Finalizer
		/// </summary>
		~OPCHDASyncRead()
		{
			// Only the native buffers are released here; the item handles are released through the
			// server only by Dispose.
			DisposeImpl();
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Gets item identifier that associated with the specific client id from id cache.
		/// </summary>
		/// <param name="clientId">The client id.</param>
		/// <param name="itemId">The corresponding item id.</param>
		/// <returns><c>true</c> if successful; otherwise, <c>false</c>.</returns>
		public bool TryGetItemIdFromClientId(int clientId, out string itemId)
		{
			// Linear search over the parallel arrays; if client ids repeat, the first index wins.
			// On a miss itemId is the empty string and the result is false.
			for (int i = 0; i < m_itemIds.Length; i++)
			{
				if (clientId == m_clientIds[i])
				{
					itemId = m_itemIds[i];
					return true;
				}
			}

			itemId = string.Empty;
			return false;
		}

		/// <summary>
		/// Gets client id that associated with the specific item id from id cache.
		/// </summary>
		/// <param name="itemId">The item id.</param>
		/// <param name="clientId">The corresponding client id.</param>
		/// <returns><c>true</c> if successful; otherwise, <c>false</c>.</returns>
		public bool TryGetClientIdFromItemId(string itemId, out int clientId)
		{
			// Compares ids with string ==, which is ordinal and case-sensitive, and the first
			// matching index wins. A miss returns false with clientId set to -1.
			for (int i = 0; i < m_itemIds.Length; i++)
			{
				if (m_itemIds[i] == itemId)
				{
					clientId = m_clientIds[i];
					return true;
				}
			}

			clientId = -1;
			return false;
		}

		/// <summary>
		/// Gets server id that associated with the specific item id from id cache.
		/// </summary>
		/// <param name="itemId">The item id.</param>
		/// <param name="serverId">The corresponding server id.</param>
		/// <returns><c>true</c> if successful; otherwise, <c>false</c>.</returns>
		public bool TryGetServerIdFromItemId(string itemId, out int serverId)
		{
			// Same search, but it returns the server handle. Both ReadAttribute overloads depend
			// on it and throw OPCException with ErrorItemIdNotFound when it fails.
			for (int i = 0; i < m_itemIds.Length; i++)
			{
				if (m_itemIds[i] == itemId)
				{
					serverId = m_serverIds[i];
					return true;
				}
			}

			serverId = -1;
			return false;
		}

        /// <summary>
        /// Reads raw item values
        /// </summary>
        /// <param name="startTime">Start time.</param>
        /// <param name="endTime">End time.</param>
        /// <param name="numberOfValues">Number of values.</param>
        /// <param name="bounds">if set to <c>true</c> then return bouding values.</param>
        /// <param name="items">Items.</param>
        public void ReadRaw(DateTime startTime, DateTime endTime, int numberOfValues, bool bounds, out OPCHDAItem[] items)
		{
			if (m_reader == null)
			{
				throw new ObjectDisposedException("OPCHDASyncRead");
			}
			// Preallocated so the out parameter is always assigned; on success it is replaced by
			// the array that results.GetResults builds.
			items = new OPCHDAItem[m_serverIds.Length];

			try
			{
				// Both buffers are sized to the item count and disposed when the call ends, after
				// their GetResults calls have converted the native arrays the reader returned.
				using (IntegerValuesBuffer errors = new IntegerValuesBuffer(m_serverIds.Length))
				{
					using (OPCHDAItemBuffer results = new OPCHDAItemBuffer(m_serverIds.Length))
					{
						int localValue = 0;
						try
						{
						// The ref counter is reset to 0 before every Write and Free call, so no
						// call sees the value left by the previous one.
						new OPCHDATime(startTime).Write(m_startTime, ref localValue);
						localValue = 0;
						new OPCHDATime(endTime).Write(m_endTime, ref localValue);
						Stopwatch watch = null;
						// The stopwatch exists only when verbose tracing is on; the later check
						// also requires watch to be non-null before it is used.
						if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Verbose))
						{
							watch = new Stopwatch();
							watch.Start();
						}
						// bounds is passed as 1 or 0, and all server handles go in one call.
						// itemResults and itemErrors are native arrays that are decoded below.
						m_reader.ReadRaw(m_startTime, m_endTime, numberOfValues, bounds ? 1 : 0, m_serverIds.Length, m_serverIds, out var itemResults, out var itemErrors);
						// The error codes are decoded first because the item results are converted
						// using them. items then holds one entry per server handle, in the same
						// order.
						int[] itemErrorCodes = errors.GetResults(itemErrors);
						items = results.GetResults(itemResults, itemErrorCodes);
						if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Verbose) && watch != null)
						{
							watch.Stop();
							// The logged value count is that of the first item only, or 0 when
							// there are no items.
							OPCHDAClientLog.Trace.TraceData(TraceEventType.Verbose, 0, StringUtilities.Format("HDA ReadRaw: start - {0} end - {1} values - {2} interval - {3}", startTime.ToLocalTime(), endTime.ToLocalTime(), items.Length > 0 ? items[0].Count : 0, watch.ElapsedMilliseconds));
						}

						// Copies each per-item error code onto the matching item, so callers can
						// check Error on every entry.
						for (int i = 0; i < m_serverIds.Length; i++)
						{
							items[i].Error = itemErrorCodes[i];
						}
						}
						finally
						{
							localValue = 0;
							// Frees only what Write stored in the buffers; the buffers themselves
							// stay allocated for the next read.
							OPCHDATime.Free(m_startTime, ref localValue);
							localValue = 0;
							OPCHDATime.Free(m_endTime, ref localValue);
						}
					}
				}
			}
			catch (Exception exception)
			{
				// Any failure inside the try surfaces as OPCException, with the original exception
				// kept as the inner exception.
				throw new OPCException(Strings.ErrorSyncReadRaw, exception);
			}
		}

        /// <summary>
        /// Reads item attributes.
        /// </summary>
        /// <param name="itemId">Item Id.</param>
        /// <param name="attributes">Attribute numbers.</param>
        /// <param name="values">Tag attributes in time ranges.</param>
        /// <param name="errors">Errors.</param>
        public void ReadAttribute(string itemId, int[] attributes, out OPCHDATagAttribute[] values, out int[] errors)
		{
			// First tries the string overload with NOW as start and an empty end. Only when that
			// returns false does it fall back to a DateTime window.
			if (!ReadAttribute(itemId, "NOW", "", attributes, out values, out errors))
			{
				DateTime endTime = DateTime.UtcNow;
				DateTime startTime = endTime.AddSeconds(-1);
				// The variable endTime now holds the instant one month before the current time and
				// is passed as the start, while startTime, one second before now, is passed as the
				// end. For a call made at 12:00:00 the window runs from the same clock time a
				// month earlier up to 11:59:59.
				endTime = endTime.AddMonths(-1);

				// The values and errors from the failed first attempt are overwritten here.
				ReadAttribute(itemId, endTime, startTime, attributes, out values, out errors);
			}
		}

        /// <summary>
        /// Reads item attributes.
        /// </summary>
        /// <param name="itemId">Item Id.</param>
        /// <param name="startTime">Start time.</param>
        /// <param name="endTime">End time.</param>
        /// <param name="attributes">Attribute numbers.</param>
        /// <param name="values">Tag attributes in time ranges.</param>
        /// <param name="errors">Errors.</param>
        public void ReadAttribute(string itemId, DateTime startTime, DateTime endTime, int[] attributes, out OPCHDATagAttribute[] values, out int[] errors)
		{
			if (m_reader == null)
			{
				throw new ObjectDisposedException("OPCHDASyncRead");
			}
			// Only one item is read, so its id must belong to this reader's set; an unknown id
			// throws before any native memory is touched.
			if (!TryGetServerIdFromItemId(itemId, out var serverId))
			{
				throw new OPCException(StringUtilities.Format(Strings.ErrorItemIdNotFound, itemId));
			}
			values = new OPCHDATagAttribute[attributes.Length];

			try
			{
				using (IntegerValuesBuffer errorsBuffer = new IntegerValuesBuffer(attributes.Length))
				{
					using (OPCHDATagAttributeBuffer results = new OPCHDATagAttributeBuffer(attributes.Length))
					{
						int localValue = 0;
						try
						{
							new OPCHDATime(startTime).Write(m_startTime, ref localValue);
							localValue = 0;
							new OPCHDATime(endTime).Write(m_endTime, ref localValue);
							Stopwatch watch = null;
							if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Verbose))
							{
								watch = new Stopwatch();
								watch.Start();
							}
							// Marshal.ThrowExceptionForHR turns a failing HRESULT into an
							// exception, which the catch below wraps. Unlike the string overload,
							// no code is treated as a soft failure.
							Marshal.ThrowExceptionForHR(unchecked((int)m_reader.ReadAttribute(m_startTime, m_endTime, serverId, attributes.Length, attributes, out var pValues, out var itemErrors)));
							errors = errorsBuffer.GetResults(itemErrors);
							// Attribute results are decoded with the per-attribute error codes, in
							// the order of the attributes array.
							values = results.GetResults(pValues, errors);

							if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Verbose) && watch != null)
							{
								watch.Stop();
								// Logs the number of values of the first attribute only.
								OPCHDAClientLog.Trace.TraceData(TraceEventType.Verbose, 0, StringUtilities.Format("HDA ReadAttribute: start - {0} end - {1} values - {2} interval - {3}", startTime.ToLocalTime(), endTime.ToLocalTime(), values.Length > 0 ? values[0].DataValues.Length : 0, watch.ElapsedMilliseconds));
							}
						}
						finally
						{
							localValue = 0;
							OPCHDATime.Free(m_startTime, ref localValue);
							localValue = 0;
							OPCHDATime.Free(m_endTime, ref localValue);
						}
					}
				}
			}
			catch (Exception exception)
			{
				throw new OPCException(StringUtilities.Format(Strings.ErrorSyncReadAttribute, itemId), exception);
			}
		}

		/// <summary>
		/// Try to read item attributes.
		/// </summary>
		/// <param name="itemId">Item Id.</param>
		/// <param name="startTime">Start time.</param>
		/// <param name="endTime">End time.</param>
		/// <param name="attributes">Attribute numbers.</param>
		/// <param name="values">Tag attributes in time ranges.</param>
		/// <param name="errors">Errors.</param>
		/// <returns>Result.</returns>
		public bool ReadAttribute(string itemId, string startTime, string endTime, int[] attributes, out OPCHDATagAttribute[] values, out int[] errors)
		{
			if (m_reader == null)
			{
				throw new ObjectDisposedException("OPCHDASyncRead");
			}
			if (!TryGetServerIdFromItemId(itemId, out var serverId))
			{
				throw new OPCException(StringUtilities.Format(Strings.ErrorItemIdNotFound, itemId));
			}
			values = new OPCHDATagAttribute[attributes.Length];

			try
			{
				using (IntegerValuesBuffer errorsBuffer = new IntegerValuesBuffer(attributes.Length))
				{
					using (OPCHDATagAttributeBuffer results = new OPCHDATagAttributeBuffer(attributes.Length))
					{
						int localValue = 0;
						try
						{
							// Here the times are built from strings rather than DateTime values,
							// such as the NOW and empty string passed by the overload without
							// times.
							new OPCHDATime(startTime).Write(m_startTime, ref localValue);
							localValue = 0;
							new OPCHDATime(endTime).Write(m_endTime, ref localValue);
							Stopwatch watch = null;
							if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Verbose))
							{
								watch = new Stopwatch();
								watch.Start();
							}
							// The raw HRESULT is kept rather than thrown at once, so that one
							// specific code can be handled separately.
							var error = m_reader.ReadAttribute(m_startTime, m_endTime, serverId, attributes.Length, attributes, out var pValues, out var itemErrors);
							// For this code the method returns false with an empty errors array,
							// and values keeps its default entries; the finally block still frees
							// the time contents. The overload without times uses this false result
							// to retry with DateTime bounds.
							if (error == 0x80070057u)
							{
								errors = new int[0];
								return false;
							}
							// Every other failing code throws and is wrapped as OPCException
							// below.
							Marshal.ThrowExceptionForHR(unchecked((int)error));
							errors = errorsBuffer.GetResults(itemErrors);
							values = results.GetResults(pValues, errors);

							if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Verbose) && watch != null)
							{
								watch.Stop();
								OPCHDAClientLog.Trace.TraceData(TraceEventType.Verbose, 0, StringUtilities.Format("HDA ReadAttribute: start - {0} end - {1} values - {2} interval - {3}", startTime, endTime, values.Length > 0 ? values[0].DataValues.Length : 0, watch.ElapsedMilliseconds));
							}
						}
						finally
						{
							localValue = 0;
							OPCHDATime.Free(m_startTime, ref localValue);
							localValue = 0;
							OPCHDATime.Free(m_endTime, ref localValue);
						}
					}
				}
			}
			catch (Exception exception)
			{
				throw new OPCException(StringUtilities.Format(Strings.ErrorSyncReadAttribute, itemId), exception);
			}
			return true;
		}

		#region IDisposable Members

		/// <summary>
		/// Releases all resources used by an instance of the <see cref="OPCHDASyncRead"/> class.
		/// </summary>
		public void Dispose()
		{
			// Handles are released only on the first Dispose, because DisposeImpl sets m_reader to
			// null and later calls skip this branch.
			if (m_reader != null)
			{
				_server.ReleaseItemHandles(m_serverIds);
			}
			DisposeImpl();
			// The finalizer would only repeat DisposeImpl, which has already run.
			GC.SuppressFinalize(this);
		}

		#endregion

		/// <summary>
		/// The m_reader guard means that repeated calls from Dispose and the finalizer free each
		/// buffer at most once. The pointers are reset to IntPtr.Zero after freeing.
		/// </summary>
		private void DisposeImpl()
		{
			if (m_reader != null)
			{
				m_reader = null;
				if (m_startTime != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(m_startTime);
				}
				m_startTime = IntPtr.Zero;
				if (m_endTime != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(m_endTime);
				}
				m_endTime = IntPtr.Zero;
			}
		}

		#endregion
	}
}
