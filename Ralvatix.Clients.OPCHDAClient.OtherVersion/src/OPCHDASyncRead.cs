/*
 * Runs synchronous raw-data and attribute reads for a fixed set of items obtained from
 * OPCHDAServer. The item, server-handle and client-id arrays are parallel, so index i in each
 * refers to the same item, and the lookups scan them linearly. Two unmanaged time buffers are
 * allocated once in the constructor, overwritten before every read and freed on dispose. After
 * disposal, both read methods throw ObjectDisposedException.
 */
namespace Ralvatix.Clients.OPCHDAClient
{	
	using System;
	using System.Runtime.InteropServices;
	using Ralvatix.Clients.OPCClient;
	using Ralvatix.Clients.OPCHDAClient.Internal;
	using Ralvatix.Clients.OPCHDAClient.Resources;
	using Ralvatix.Tools.Utilities;

	public sealed class OPCHDASyncRead : IDisposable
	{
		/// <summary>
		/// Shared with the server object, which owns and releases the COM reference; disposal here
		/// only drops it.
		/// </summary>
		private IOPCHDASyncRead m_reader;
		private readonly String[] m_itemIds;
		private readonly int[] m_serverIds;
		private readonly int[] m_clientIds;

		/// <summary>
		/// Reusable native OPCHDATime buffers passed to the server as start and end of each read
		/// window.
		/// </summary>
		private IntPtr m_startTime;
		private IntPtr m_endTime;

		internal OPCHDASyncRead(IOPCHDASyncRead reader, string[] itemIds, int[] serverIds, int[] clientIds )
		{
			m_reader = reader;
			m_itemIds = itemIds;
			m_serverIds = serverIds;
			m_clientIds = clientIds;

			m_startTime = Marshal.AllocCoTaskMem(OPCHDATime.Size);
			m_endTime = Marshal.AllocCoTaskMem(OPCHDATime.Size);
		}

		~OPCHDASyncRead() 
		{
			this.DisposeImpl();
		}

		/// <summary>
		/// Returns the first item whose client id matches, or an empty string and false.
		/// </summary>
		public bool TryGetItemIdCromClientId(int clientId, out String itemId)
		{
			for (var i = 0; i < m_itemIds.Length; i++)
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

		public bool TryGetClientIdFromItemId(string itemId, out int clientId)
		{
			for (var i = 0; i < m_itemIds.Length; i++)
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
		/// Handles are the ones the server returned for items that resolved successfully; -1 means
		/// the item is not part of this reader.
		/// </summary>
		public bool TryGetServerIdFromItemId(string itemId, out int serverId)
		{
			for (var i = 0; i < m_itemIds.Length; i++)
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
		/// Reads raw values for every item in this reader. items[i] matches m_serverIds[i], and
		/// each item's Error is set from the parallel error array.
		/// </summary>
		public void ReadRaw(DateTime startTime, DateTime endTime, int numberOfValues, bool bounds, out OPCHDAItem[] items)
		{
			if (m_reader == null) throw new ObjectDisposedException("OPCHDASyncRead");
			items = new OPCHDAItem[m_serverIds.Length];
			try
			{
				using (var errorBuffer = new IntegerValuesBuffer(m_serverIds.Length))
				{
					using (var resultBuffer = new OPCHDAItemBuffer(m_serverIds.Length))
					{
						var start = new OPCHDATime(startTime);
						// Write advances position, and each buffer starts at offset 0, so position
						// is reset before writing the second time.
						int position = 0;
						start.Write(m_startTime, ref position);
						position = 0;
						var end = new OPCHDATime(endTime);
						end.Write(m_endTime, ref position);

						IntPtr resultPointer, errorsPointer;

                        // The stopwatch is created only when Verbose tracing is on, so timing
                        // costs nothing otherwise.
                        System.Diagnostics.Stopwatch sw = null;

                        if (OPCHDAClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Verbose))
                        {
                            sw = new System.Diagnostics.Stopwatch();
                            sw.Start();
                        }
						// bounds is passed as 1 or 0 rather than as a managed bool.
						this.m_reader.ReadRaw(m_startTime, m_endTime, numberOfValues, bounds ? 1 : 0, m_serverIds.Length, m_serverIds, out resultPointer, out errorsPointer);

                        items = resultBuffer.GetResults(resultPointer);

                        if (OPCHDAClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Verbose))
                        {
                            if (sw != null)
                            {
                                sw.Stop();
                                // The logged value count is that of the first item only, or 0 when
                                // the reader holds no items.
                                OPCHDAClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Verbose, 0, "HDA ReadRaw: start - {0} end - {1} values - {2} interval - {3}".Format(startTime.ToLocalTime(), endTime.ToLocalTime(), items.Length > 0 ? items[0].Count : 0, sw.ElapsedMilliseconds));
                            }
                        }

						var errors = errorBuffer.GetResults(errorsPointer);
						for (var i = 0; i < m_serverIds.Length; i++)
						{
							items[i].Error = errors[i];
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new OPCException(Strings.ErrorSyncReadRaw, ex);
			}
		}

		/// <summary>
		/// Reads the attributes over the last second: the window ends at the current UTC time and
		/// starts one second earlier.
		/// </summary>
		public void ReadAttribute(String itemId, Int32[] attributes, out OPCHDATagAttribute[] values, out int[] errors )
		{
			var endTime = DateTime.UtcNow;
			var startTime = endTime;
			startTime = startTime.AddSeconds(-1);
			ReadAttribute(itemId, startTime, endTime, attributes, out values, out errors );
		}

		public void ReadAttribute(String itemId, DateTime startTime, DateTime endTime, Int32[] attributes, out OPCHDATagAttribute[] values, out int[] errors )
		{
			if (m_reader == null) throw new ObjectDisposedException("OPCHDASyncRead");
			int serverId;
			// Items whose handle lookup failed are absent, so they cannot be read. This exception
			// is raised outside the try and so is not wrapped again.
			if (!TryGetServerIdFromItemId(itemId, out serverId)) 
			{
				throw new OPCException(Strings.ErrorItemIdNotFound.Format(itemId));
			}
			values = new OPCHDATagAttribute[attributes.Length];
			try
			{
				using (var errorBuffer = new IntegerValuesBuffer(attributes.Length))
				{
					using (var resultBuffer = new OPCHDATagAttributeBuffer(attributes.Length))
					{
						var start = new OPCHDATime(startTime);
						int position = 0;
						start.Write(m_startTime, ref position);
						position = 0;
						var end = new OPCHDATime(endTime);
						end.Write(m_endTime, ref position);

						IntPtr resultPointer, errorsPointer;

                        System.Diagnostics.Stopwatch sw = null;

                        if (OPCHDAClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Verbose))
                        {
                            sw = new System.Diagnostics.Stopwatch();
                            sw.Start();
                        }
						// One server handle is used, with one result and error per requested
						// attribute id, in the same order as attributes.
						this.m_reader.ReadAttribute(m_startTime, m_endTime, serverId, attributes.Length, attributes, out resultPointer, out errorsPointer);

						values = resultBuffer.GetResults(resultPointer);


                        if (OPCHDAClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Verbose))
                        {
                            if (sw != null)
                            {
                                sw.Stop();
                                OPCHDAClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Verbose, 0, "HDA ReadAttribute: start - {0} end - {1} values - {2} interval - {3}".Format(startTime.ToLocalTime(), endTime.ToLocalTime(), values.Length > 0 ? values[0].DataValues.Length : 0, sw.ElapsedMilliseconds));
                            }
                        }


                        errors = errorBuffer.GetResults(errorsPointer);
					}
				}
			}
			catch (Exception ex)
			{
				throw new OPCException(Strings.ErrorSyncReadAttribute.Format(itemId), ex);
			}
		}


		public void Dispose() 
		{
			this.DisposeImpl();
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Guarded by m_reader, so the time buffers are freed once even if both Dispose and the
		/// finalizer run.
		/// </summary>
		private void DisposeImpl() 
		{
			if (m_reader != null)
			{
				m_reader = null;
					
				if (m_startTime != IntPtr.Zero) Marshal.FreeCoTaskMem(m_startTime);
				m_startTime = IntPtr.Zero;
				if (m_endTime != IntPtr.Zero) Marshal.FreeCoTaskMem(m_endTime);
				m_endTime = IntPtr.Zero;
			}
		}

		
	}
}
