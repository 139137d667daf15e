/*
 * Wraps an OPC HDA server COM object. A constructor creates it by CLSID or ProgID, on the local or
 * a named machine. Init then casts it to the sync-read interface and, where the server allows, to
 * async-read plus a connection point that routes every server callback into one InternalCallback.
 * The reader factories turn item ids into server handles through GetItemHandles and give the
 * shared read interface, with only the items that came back without error, to an OPCHDASyncRead or
 * OPCHDAAsyncRead. COM failures are rethrown as OPCException, and Dispose or the finalizer
 * detaches the callback before releasing the server.
 */
namespace Ralvatix.Clients.OPCHDAClient
{
	using System;
	using System.Runtime.ConstrainedExecution;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;
	using Ralvatix.Clients.OPCClient;
	using System.Collections.Generic;
	using Ralvatix.Clients.OPCHDAClient.Internal;
	using Ralvatix.Clients.OPCHDAClient.Resources;
	using Ralvatix.Tools.Utilities;

	public sealed class OPCHDAServer : IDisposable
	{
		#region Constants
		/// <summary>CATID for version 1.0 of the OPCHDAServer specification</summary>
		public static readonly Guid CATID_OPCHDAServer10 = new Guid(0x7DE5B060, 0xE089, 0x11d2, 0xA5, 0xE6, 0x00, 0x00, 0x86, 0x33, 0x93, 0x99);
		#endregion

		#region Private Members
		/// <summary>
		/// Root COM object; the read interfaces and connection point container below are casts of
		/// this same object, so they live only as long as it does.
		/// </summary>
		private IOPCHDAServer m_server;
		private IOPCHDASyncRead m_syncRead;
		private IOPCHDAAsyncRead m_asyncRead;
		private IConnectionPointContainer m_connectionPointContainer;
		/// <summary>
		/// Cookie returned by IConnectionPoint.Advise in InternalAdvise; InternalUnadvise passes it
		/// back to detach the callback.
		/// </summary>
		private int m_cookie = 0;
		private IConnectionPoint m_connectionPoint;
		#endregion

		#region Constructors
		public OPCHDAServer(Guid id) : 
			this(id, string.Empty)
		{
		}

		/// <summary>
		/// Shared counter for client ids; the reader factories pre-increment it, so the first id
		/// handed out is 2.
		/// </summary>
		private int m_currentClientId = 1;

		/// <summary>
		/// Single sink registered with the server; public Advise/Unadvise only edit its subscriber
		/// list and never touch the COM connection.
		/// </summary>
		private readonly InternalCallback m_callback = new InternalCallback();

		/// <summary>
		/// Any failure during type lookup, activation or the sync-read cast is wrapped with the
		/// CLSID and the target machine, shown as "localhost" when none is given.
		/// </summary>
		public OPCHDAServer(Guid id, string remoteMachine)
		{
			try
			{
				// The throwOnError overloads make an unknown CLSID fail here instead of returning
				// null.
				var type = string.IsNullOrEmpty(remoteMachine) ? Type.GetTypeFromCLSID(id, true) : Type.GetTypeFromCLSID(id, remoteMachine, true);
				Init(type);
			}
			catch (Exception exception)
			{
				throw new OPCException(Ralvatix.Clients.OPCHDAClient.Resources.Strings.ErrorCreateOPCServer.Format(id, string.IsNullOrEmpty(remoteMachine) ? "localhost" : remoteMachine), exception);
			}
		}

		public OPCHDAServer(string id) : 
			this(id, string.Empty)
		{
		}

		public OPCHDAServer(string id, string remoteMachine)
		{
			try
			{
				var type = string.IsNullOrEmpty(remoteMachine) ? Type.GetTypeFromProgID(id, true) : Type.GetTypeFromProgID(id, remoteMachine, true);
				Init(type);
			}
			catch (Exception exception)
			{
				throw new OPCException(Ralvatix.Clients.OPCHDAClient.Resources.Strings.ErrorCreateOPCServer.Format(id, string.IsNullOrEmpty(remoteMachine) ? "localhost" : remoteMachine), exception);
			}
		}

		/// <summary>
		/// Runs only if Dispose was never called, since Dispose suppresses finalization.
		/// </summary>
		~OPCHDAServer()
		{
			DisposeImpl();
		}

		#endregion

		#region Public Methods
		/// <summary>
		/// Reads the full historian status; the two times arrive as pointers to native FILETIME
		/// values that must be converted and then freed.
		/// </summary>
		public void QueryStatus(out OPCHDAServerStatus status, out DateTime currentTime, out DateTime startTime, out int majorVersion, out int minorVersion, out int buildNumber, out long maxReturnValues, out string statusString, out string vendorInfo)
		{
			UInt32 returnValues;
			Int16 major, minor, build;
			var currentTimePointer = IntPtr.Zero;
			var startTimePointer = IntPtr.Zero;
			try
			{
				m_server.GetHistorianStatus(out status, out currentTimePointer, out startTimePointer, out major, out minor, out build, out returnValues, out statusString, out vendorInfo);
				// Each pointer addresses a 64-bit FILETIME, read and converted as UTC.
				currentTime = DateTime.FromFileTimeUtc(Marshal.ReadInt64(currentTimePointer));
				startTime = DateTime.FromFileTimeUtc(Marshal.ReadInt64(startTimePointer));
			}
			catch (Exception exception)
			{
				throw new OPCException(Ralvatix.Clients.OPCHDAClient.Resources.Strings.ErrorQueryStatus, exception);
			}
			finally
			{
				// Frees the native time buffers on both success and failure; a zero pointer means
				// the server never allocated one.
				if (currentTimePointer != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(currentTimePointer);
				}
				if (startTimePointer != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(startTimePointer);
				}
			}
			// Reached only on success, because the catch always rethrows; widens the server's
			// 16-bit and unsigned values into the public out types.
			majorVersion = major;
			minorVersion = minor;
			buildNumber = build;
			maxReturnValues = returnValues;
		}

		/// <summary>
		/// Same call as QueryStatus but keeps only the status; both time buffers are still freed so
		/// the call does not leak them.
		/// </summary>
		public OPCHDAServerStatus GetServerStatus()
		{
			OPCHDAServerStatus status;
			try
			{
				string str1, str2;
				uint num;
				short num2, num3, num4;
				IntPtr local3, local4;
				this.m_server.GetHistorianStatus(out status, out local3, out local4, out num2, out num3, out num4, out num, out str1, out str2);
				if (local3 != IntPtr.Zero) Marshal.FreeCoTaskMem(local3);
				if (local4 != IntPtr.Zero) Marshal.FreeCoTaskMem(local4);
			}
			catch (Exception exception)
			{
				throw new OPCException(Ralvatix.Clients.OPCHDAClient.Resources.Strings.ErrorQueryStatus, exception);
			}
			return status;
		}

		/// <summary>
		/// Flattens the filters into three parallel arrays for CreateBrowse, then writes each
		/// per-filter result code back into the caller's FilterInfo at the same index.
		/// </summary>
		public OPCHDAServerBrowser CreateServerBrowser(FilterInfo[] filters)
		{
			var filterAttributeIds = new int[filters.Length];
			var codes = new OPCHDAOperatorCodes[filters.Length];
			var filterValues = new object[filters.Length];
			for (var i = 0; i < filters.Length; i++)
			{
				filterAttributeIds[i] = filters[i].FilterAttributeId;
				codes[i] = filters[i].Codes;
				filterValues[i] = filters[i].Filter;
			}
			try
			{
				using (var buffer = new IntegerValuesBuffer(filters.Length))
				{
					object browser;
					IntPtr errorsPointer;
					this.m_server.CreateBrowse((uint)(filters.Length), filterAttributeIds, codes, filterValues, out browser, out errorsPointer);
					var errors = buffer.GetResults(errorsPointer);
					for (var i = 0; i < filters.Length; i++)
					{
						// errors[i] belongs to filters[i] because the server reports results in
						// input order.
						filters[i].m_error = errors[i];
					}
					return new OPCHDAServerBrowser((IOPCHDABrowser)browser);
				}
			}
			catch (Exception exception)
			{
				throw new OPCException(Ralvatix.Clients.OPCHDAClient.Resources.Strings.ErrorCreateServerBrowser, exception);
			}
		}

		/// <summary>
		/// Asks the server to check each item's FullId; errors[i] is the server's result for
		/// itemIds[i].
		/// </summary>
		public void ValidateItems(OPCHDATagItem[] itemIds, out int[] errors)
		{
			try
			{
				using (var buffer = new IntegerValuesBuffer(itemIds.Length))
				{
					var errorsPointer = IntPtr.Zero;
					var list = new List<string>();
					foreach (var item in itemIds)
					{
						list.Add(item.FullId);
					}
					m_server.ValidateItemIDs((uint)(itemIds.Length), list.ToArray(), out errorsPointer);
					errors = buffer.GetResults(errorsPointer);
				}
			}
			catch (Exception exception)
			{
				throw new OPCException(Ralvatix.Clients.OPCHDAClient.Resources.Strings.ErrorCreateSyncRead, exception);
			}
		}

		public OPCHDASyncRead CreateSyncRead(string[] itemIds, out int[] errors )
		{
			return CreateSyncRead(itemIds,out errors, false);
		} 

		/// <summary>
		/// Gets a server handle for each item id, then builds a reader over only those items whose
		/// result code is 0. With noThrow set, a failure is traced and the method returns null
		/// instead of throwing.
		/// </summary>
		public OPCHDASyncRead CreateSyncRead(string[] itemIds, out int[] errors, bool noThrow )
		{
			var clientIds = new int[itemIds.Length];
			for (var i = 0; i < clientIds.Length; i++)
			{
				// Ids come from the instance-wide counter, so they stay unique across readers from
				// this server. For example, with the counter at 1, three items get 2, 3 and 4.
				clientIds[i] =  ++m_currentClientId;
			}
			try
			{
				using (var errBuffer = new IntegerValuesBuffer(itemIds.Length))
				{
					using (var srvHndBuffer = new IntegerValuesBuffer(itemIds.Length))
					{
						var serverIdsPointer = IntPtr.Zero;
						var errorsPointer = IntPtr.Zero;
						m_server.GetItemHandles((uint)(itemIds.Length), itemIds, clientIds, out serverIdsPointer, out errorsPointer);
						errors = errBuffer.GetResults(errorsPointer);
						var serverIds = srvHndBuffer.GetResults(serverIdsPointer);
						var successItemIds = new List<string>(itemIds.Length);
						var successServerIds = new List<int>(itemIds.Length);
						var successClientIds = new List<int>(itemIds.Length);
						// Keeps item, server and client ids at matching indexes. For items [A, B,
						// C] with errors [0, x, 0], the reader gets [A, C] and their two handles.
						for (var i = 0; i < errors.Length; i++)
						{
							if (errors[i] == 0)
							{
								successItemIds.Add(itemIds[i]);
								successServerIds.Add(serverIds[i]);
								successClientIds.Add(clientIds[i]);
							}
						}
						// The reader shares this server's sync-read interface rather than owning
						// its own.
						return new OPCHDASyncRead(m_syncRead, successItemIds.ToArray(), successServerIds.ToArray(), successClientIds.ToArray());
					}
				}
			}
			catch (Exception ex)
			{
				if (noThrow)
				{
					OPCHDAClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, ex);
				}
				else
				{
					throw new OPCException(Strings.ErrorCreateSyncRead, ex);
				}
			}
			// Reached only through the noThrow path: errors is replaced with a new array the
			// length of itemIds, and no reader is returned.
			errors = new int[itemIds.Length];
			return null;
		} 


		public OPCHDAAsyncRead CreateAsyncRead(string[] itemIds, out int[] errors )
		{
			return CreateAsyncRead(itemIds, out errors, false);
		}

		/// <summary>
		/// Same handle lookup and filtering as CreateSyncRead, but the result wraps m_asyncRead,
		/// which is null when Init could not set up async support.
		/// </summary>
		public OPCHDAAsyncRead CreateAsyncRead(string[] itemIds, out int[] errors, bool noThrow )
		{
			var clientIds = new int[itemIds.Length];
			for (var i = 0; i < clientIds.Length; i++)
			{
				clientIds[i] =  ++m_currentClientId;
			}
			try
			{
				using (var errBuffer = new IntegerValuesBuffer(itemIds.Length))
				{
					using (var srvHndBuffer = new IntegerValuesBuffer(itemIds.Length))
					{
						var serverIdsPointer = IntPtr.Zero;
						var errorsPointer = IntPtr.Zero;
						m_server.GetItemHandles((uint)(itemIds.Length), itemIds, clientIds, out serverIdsPointer, out errorsPointer);
						errors = errBuffer.GetResults(errorsPointer);
						var serverIds = srvHndBuffer.GetResults(serverIdsPointer);
						var successItemIds = new List<string>(itemIds.Length);
						var successServerIds = new List<int>(itemIds.Length);
						var successClientIds = new List<int>(itemIds.Length);
						for (var i = 0; i < errors.Length; i++)
						{
							if (errors[i] == 0)
							{
								successItemIds.Add(itemIds[i]);
								successServerIds.Add(serverIds[i]);
								successClientIds.Add(clientIds[i]);
							}
						}
						return new OPCHDAAsyncRead(m_asyncRead, successItemIds.ToArray(), successServerIds.ToArray(), successClientIds.ToArray());
					}
				}
			}
			catch (Exception ex)
			{
				if (noThrow)
				{
					OPCHDAClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, ex);
				}
				else
				{
					throw new OPCException(Strings.ErrorCreateAsyncRead, ex);
				}
			}
			errors = new int[itemIds.Length];
			return null;
		}

		/// <summary>
		/// False when the async cast or callback registration failed in Init.
		/// </summary>
		public bool IsAsyncSupported
		{
			get { return m_asyncRead != null; }
		}

		/// <summary>
		/// Callbacks added here receive every completion the server reports through the single
		/// registered sink, whichever async reader started the transaction.
		/// </summary>
		public void Advise(OPCHDADataCallback callback)
		{
			m_callback.Advise(callback);
		}

		public void Unadvise(OPCHDADataCallback callback)
		{
			m_callback.Unadvise(callback);
		}

		/// <summary>
		/// Returns handles obtained by GetItemHandles to the server; each per-handle result code is
		/// written to the trace at Information level when that level is enabled.
		/// </summary>
		internal void ReleaseItemHandles(int[] serverIds )
		{
			try
			{
				using (var errBuffer = new IntegerValuesBuffer(serverIds.Length))
				{
					var errorsPointer = IntPtr.Zero;
					m_server.ReleaseItemHandles((uint)(serverIds.Length), serverIds, out errorsPointer);
					var errors = errBuffer.GetResults(errorsPointer);
					for (var i = 0; i < errors.Length; i++)
					{
						if (OPCHDAClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Information))
						{
							OPCHDAClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0, "Ошибка при освобождении OPC HDA элемента - {0}".Format(errors[i]));
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new OPCException(Strings.ErrorCreateServerBrowser, ex);
			}
		}

		public void Dispose()
		{
			DisposeImpl();
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The sync-read cast is required and an InvalidCastException propagates to the
		/// constructor. Async support is optional: any failure while casting or advising leaves
		/// both async fields null and is only traced.
		/// </summary>
		private void Init(Type serverType) 
		{
			this.m_server = (IOPCHDAServer) Activator.CreateInstance(serverType);
			this.m_syncRead = (IOPCHDASyncRead)this.m_server;

			try
			{
				this.m_asyncRead = (IOPCHDAAsyncRead) this.m_server;
				this.m_connectionPointContainer = (IConnectionPointContainer)this.m_server;
				InternalAdvise(m_callback);
			}
			catch (Exception ex)
			{
				// Clearing both fields makes IsAsyncSupported report false even when the cast
				// succeeded but advising failed.
				m_asyncRead = null;
				m_connectionPointContainer = null;
				OPCHDAClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, ex);
			}
		}

		/// <summary>
		/// Detaches the callback before releasing the server, because the connection point belongs
		/// to that server. Nulling m_server makes a second call do nothing.
		/// </summary>
		private void DisposeImpl() 
		{
			if (m_server != null) 
			{
			    InternalUnadvise();
				Marshal.ReleaseComObject(m_server); 
			}
			m_server = null;
		}

		/// <summary>
		/// Finds the server's data callback connection point and subscribes a wrapper around the
		/// given sink; the cookie and connection point are stored only after both steps succeed.
		/// </summary>
		private void InternalAdvise(OPCHDADataCallback callback)
		{
			if (m_connectionPointContainer == null || m_asyncRead == null) throw new OPCException(Strings.AsyncOperationsNotSupported);

			// Interface id of the HDA data callback, used to look up the matching connection
			// point.
			var dataCallbackID = new Guid("1F1217B9-DEE0-11d2-A5E5-000086339399");
			// Get Connection Point Req'd: IConnectionPointContainer
			IConnectionPoint cp;
			try
			{
				m_connectionPointContainer.FindConnectionPoint(ref dataCallbackID, out cp);
			}
			catch (Exception e)
			{
				throw new OPCException(Strings.AsyncOperationsNotSupported, e);
			}
			if (cp == null) throw new OPCException(Strings.AsyncOperationsNotSupported);
			int cookie;
			// The server holds the wrapper object; its calls reach the sink passed in, which from
			// Init is m_callback.
			try
			{
				// Connect Req'd: IConnectionPoint
				cp.Advise(new OPCHDADataCallbackImpl(callback), out cookie);
			}
			catch (Exception e)
			{
				throw new OPCException(Strings.AsyncOperationsNotSupported, e);
			}
			m_cookie = cookie;
			m_connectionPoint = cp;
		}

		/// <summary>
		/// Does nothing if advising never succeeded. The connection point is released and cleared
		/// even when Unadvise fails, so a repeat call is a no-op.
		/// </summary>
		private void InternalUnadvise()
		{
			if (m_connectionPoint == null) return;
			try
			{
				// Disconnect Req'd: IConnectionPoint
				m_connectionPoint.Unadvise(m_cookie);
			}
			catch (Exception ex)
			{
				OPCHDAClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, ex);
			}
			finally
			{
				Marshal.ReleaseComObject(m_connectionPoint);
				m_connectionPoint = null;
			}
		}

		/// <summary>
		/// Fans each server notification out to every subscribed callback.
		/// </summary>
		class InternalCallback : OPCHDADataCallback
		{
			private readonly List<OPCHDADataCallback> m_callbacks = new List<OPCHDADataCallback>();

			public void Advise(OPCHDADataCallback callback)
			{
				lock (m_callbacks)
				{
					// Duplicates are allowed, so a callback added twice is called twice; Remove
					// drops one occurrence per call.
					m_callbacks.Add(callback);
				}
			}

			public void Unadvise(OPCHDADataCallback callback)
			{
				lock (m_callbacks)
				{
					m_callbacks.Remove(callback);
				}
			}

			/// <summary>
			/// An exception from one subscriber here stops the loop and leaves this method; only
			/// OnReadAttributeComplete isolates subscribers. Every handler returns 0 to the server.
			/// </summary>
			public override int OnReadComplete(int transactionId, int status, OPCHDAItem[] itemValues)
			{
				foreach (OPCHDADataCallback c in GetCallbacks())
				{
					c.OnReadComplete(transactionId, status, itemValues);
				}
				return 0;
			}

			public override int OnReadAttributeComplete(int transactionId, int status, int clientId, OPCHDATagAttribute[] attributeValues, int[] errors)
			{
				foreach (OPCHDADataCallback c in GetCallbacks())
				{
					try
					{
						c.OnReadAttributeComplete(transactionId, status, clientId, attributeValues, errors);
					}
					catch (Exception ex)
					{
						OPCHDAClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, ex);
					}
				}

				return 0;
			}

			public override int OnCancelComplete(int cancelId) 
			{
				foreach (OPCHDADataCallback c in GetCallbacks())
				{
					c.OnCancelComplete(cancelId);
				}
				return 0;
			}

			/// <summary>
			/// Copies the list under the lock so subscribers can be added or removed while a
			/// dispatch iterates the snapshot.
			/// </summary>
			internal OPCHDADataCallback[] GetCallbacks()
			{
				OPCHDADataCallback[] callbacks;
				lock (m_callbacks)
				{
					callbacks = m_callbacks.ToArray();
				}
				return callbacks;
			}
		}
		#endregion
	}
}
