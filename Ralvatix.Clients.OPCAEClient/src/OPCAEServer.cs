/*
 * Wraps one COM IOPCEventServer object. Create activates it, locally or on another machine, and
 * wraps any failure in OPCException. Every public call goes through the Server property, which
 * throws ObjectDisposedException once Dispose has released the object. Results come back in
 * server-allocated CoTaskMem buffers. These are copied through Interop with free set to true, so
 * each buffer is released once it has been read. Area browsers are released in a finally block.
 */
namespace Ralvatix.Clients.OPCAEClient
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

	using Ralvatix.Clients.OPCAEClient.AEAPI;
	using Ralvatix.Clients.OPCAEClient.Internal;
	using Ralvatix.Clients.OPCClient;
	using Ralvatix.Clients.OPCClient.Interfaces;
	using Ralvatix.Tools.Alarms;

	#endregion

	/// <summary>
	/// A connection to one OPC Alarms &amp; Events server (IOPCEventServer).
	/// </summary>
	public class OPCAEServer : IDisposable
	{
		#region Private Fields

		/// <summary>
		/// Null after Dispose; the Server property checks this.
		/// </summary>
		private IOPCEventServer m_server;

		#endregion

		#region Constructors

		private OPCAEServer(IOPCEventServer server)
		{
			m_server = server;
		}

		/// <summary>
		/// Opens the server of the given CLSID on the computer (null or empty: this machine).
		/// </summary>
		public static OPCAEServer Create(Guid serverId, string computerName)
		{
			try
			{
				// Passing true makes a CLSID that cannot be resolved throw, and that exception is
				// wrapped below.
				Type serverType = string.IsNullOrEmpty(computerName)
					? Type.GetTypeFromCLSID(serverId, true)
					: Type.GetTypeFromCLSID(serverId, computerName, true);
				return new OPCAEServer((IOPCEventServer)ComActivator.CreateInstance(serverType, computerName));
			}
			catch (Exception exception)
			{
				// Any failure, activation included, is rethrown as OPCException with the same
				// message and the original as inner exception.
				throw new OPCException(exception.Message, exception);
			}
		}

		#endregion

		#region Public Methods

		public ServerStatus QueryStatus()
		{
			IntPtr pStatus;
			Server.GetStatus(out pStatus);
			// GetStruct copies the status and frees the server's buffer, so pStatus is not used
			// after this.
			OPCEventServerStatus status = Interop.GetStruct<OPCEventServerStatus>(pStatus);
			ServerStatus result = new ServerStatus();
			result.VendorInfo = status.szVendorInfo;
			// Major 2, minor 1 and build 30 give "2.1.30".
			result.ProductVersion = string.Format("{0}.{1}.{2}", status.wMajorVersion, status.wMinorVersion, status.wBuildNumber);
			result.ServerState = (ServerState)status.dwServerState;
			result.StartTime = Interop.GetDateTime(status.ftStartTime);
			result.CurrentTime = Interop.GetDateTime(status.ftCurrentTime);
			result.LastUpdateTime = Interop.GetDateTime(status.ftLastUpdateTime);
			return result;
		}

		public BrowseElement[] Browse(string parentNames, OPCAEBrowseType browseType, string filter)
		{
			Guid iid = typeof(IOPCEventAreaBrowser).GUID;
			object browserObject;
			Server.CreateAreaBrowser(ref iid, out browserObject);
			IOPCEventAreaBrowser browser = (IOPCEventAreaBrowser)browserObject;
			try
			{
				// With no parentNames, the browser lists from the position it starts at.
				if (!string.IsNullOrEmpty(parentNames))
				{
					browser.ChangeBrowsePosition(OPCBrowseDirection.To, parentNames);
				}
				IEnumString enumerator;
				// A null filter is passed as an empty string. A null enumerator gives an empty
				// result.
				browser.BrowseOPCAreas(browseType, filter ?? string.Empty, out enumerator);
				List<BrowseElement> elements = new List<BrowseElement>();
				if (enumerator == null) return elements.ToArray();
				string name;
				uint fetched;
				while (true)
				{
					// Fetches one name per call; fetched of 0 ends the loop.
					enumerator.RemoteNext(1, out name, out fetched);
					if (fetched == 0) break;
					string qualifiedName;
					// The qualified name is requested as an area or a source name to match
					// browseType.
					if (browseType == OPCAEBrowseType.Area)
						browser.GetQualifiedAreaName(name, out qualifiedName);
					else
						browser.GetQualifiedSourceName(name, out qualifiedName);
					elements.Add(new BrowseElement { Name = name, QualifiedName = qualifiedName, NodeType = browseType });
				}
				Marshal.ReleaseComObject(enumerator);
				return elements.ToArray();
			}
			finally
			{
				// The browser is released even when browsing throws.
				Marshal.ReleaseComObject(browser);
			}
		}

		public EventCategory[] QueryEventCategories(EventType eventType)
		{
			int count;
			IntPtr pIds, pNames;
			Server.QueryEventCategories((int)eventType, out count, out pIds, out pNames);
			// The number of ids sets the result length. A null id array gives no categories even
			// when count is nonzero.
			int[] ids = Interop.GetInts(pIds, count, true);
			string[] names = Interop.GetStrings(pNames, count, true);
			EventCategory[] result = new EventCategory[ids.Length];
			for (int i = 0; i < ids.Length; i++)
			{
				result[i] = new EventCategory { ID = ids[i], Name = names[i] };
			}
			return result;
		}

		/// <summary>
		/// The attributes the server can return with events of one category.
		/// </summary>
		public EventAttribute[] QueryEventAttributes(int eventCategory)
		{
			int count;
			IntPtr pIds, pDescriptions, pTypes;
			Server.QueryEventAttributes(eventCategory, out count, out pIds, out pDescriptions, out pTypes);
			int[] ids = Interop.GetInts(pIds, count, true);
			string[] descriptions = Interop.GetStrings(pDescriptions, count, true);
			// Without a type array, types stays empty and each attribute's DataType falls back to
			// object.
			short[] types = new short[pTypes == IntPtr.Zero ? 0 : count];
			if (pTypes != IntPtr.Zero)
			{
				Marshal.Copy(pTypes, types, 0, count);
				Marshal.FreeCoTaskMem(pTypes);
			}
			EventAttribute[] result = new EventAttribute[ids.Length];
			for (int i = 0; i < ids.Length; i++)
			{
				result[i] = new EventAttribute { ID = ids[i], Name = descriptions[i], DataType = i < types.Length ? GetAttributeType((VarEnum)types[i]) : typeof(object) };
			}
			return result;
		}

		/// <summary>
		/// Maps a VARTYPE to a CLR type. For example, VT_I4 gives int. Any other value, including
		/// array or by-ref combinations, gives object.
		/// </summary>
		private static Type GetAttributeType(VarEnum type)
		{
			switch (type)
			{
				case VarEnum.VT_BOOL: return typeof(bool);
				case VarEnum.VT_I1: return typeof(sbyte);
				case VarEnum.VT_UI1: return typeof(byte);
				case VarEnum.VT_I2: return typeof(short);
				case VarEnum.VT_UI2: return typeof(ushort);
				case VarEnum.VT_I4: return typeof(int);
				case VarEnum.VT_UI4: return typeof(uint);
				case VarEnum.VT_I8: return typeof(long);
				case VarEnum.VT_UI8: return typeof(ulong);
				case VarEnum.VT_R4: return typeof(float);
				case VarEnum.VT_R8: return typeof(double);
				case VarEnum.VT_DATE: return typeof(DateTime);
				case VarEnum.VT_BSTR: return typeof(string);
				default: return typeof(object);
			}
		}

		public string[] QueryConditionNames(string source)
		{
			int count;
			IntPtr pNames;
			Server.QuerySourceConditions(source, out count, out pNames);
			return Interop.GetStrings(pNames, count, true);
		}

		public string[] QuerySubConditionNames(string conditionName)
		{
			int count;
			IntPtr pNames;
			Server.QuerySubConditionNames(conditionName, out count, out pNames);
			return Interop.GetStrings(pNames, count, true);
		}

		public Condition GetConditionState(string source, string conditionName, int[] attributeIds)
		{
			// A null attributeIds requests zero attributes.
			if (attributeIds == null) attributeIds = new int[0];
			IntPtr pState;
			Server.GetConditionState(source, conditionName, attributeIds.Length, attributeIds, out pState);
			// PtrToStructure copies the fields. The server's buffers stay allocated until the
			// calls below release them.
			OPCConditionState state = (OPCConditionState)Marshal.PtrToStructure(pState, typeof(OPCConditionState));
			Condition condition = new Condition((NewState)state.wState);
			condition.Name = conditionName;
			// An inactive condition has no active sub-condition (null names).
			condition.ActiveSubCondition = state.szActiveSubCondition == null ? null : new SubCondition
			{
				Name = state.szActiveSubCondition,
				Definition = state.szASCDefinition,
				Severity = state.dwASCSeverity,
				Description = state.szASCDescription,
			};
			// Keeps the low 16 bits as a non-negative int.
			condition.Quality = state.wQuality & 0xFFFF;
			condition.LastAckTime = Interop.GetDateTime(state.ftLastAckTime);
			condition.SubCondLastActive = Interop.GetDateTime(state.ftSubCondLastActive);
			condition.CondLastActive = Interop.GetDateTime(state.ftCondLastActive);
			condition.CondLastInactive = Interop.GetDateTime(state.ftCondLastInactive);
			// Null acknowledger and comment strings become empty strings.
			condition.AcknowledgerID = state.szAcknowledgerID ?? string.Empty;
			condition.Comment = state.szComment ?? string.Empty;
			// The results of these calls are discarded. They run only to release the sub-condition
			// arrays (dwNumSCs entries) and the attribute and error arrays (dwNumEventAttrs
			// entries).
			Interop.GetStrings(state.pszSCNames, state.dwNumSCs, true);
			Interop.GetStrings(state.pszSCDefinitions, state.dwNumSCs, true);
			Interop.GetInts(state.pdwSCSeverities, state.dwNumSCs, true);
			Interop.GetStrings(state.pszSCDescriptions, state.dwNumSCs, true);
			Interop.GetVariants(state.pEventAttributes, state.dwNumEventAttrs, true);
			Interop.GetInts(state.pErrors, state.dwNumEventAttrs, true);
			// The struct's own fields are destroyed before the block that holds them is freed.
			Marshal.DestroyStructure(pState, typeof(OPCConditionState));
			Marshal.FreeCoTaskMem(pState);
			return condition;
		}

		/// <summary>
		/// Acknowledges the conditions; returns one result code per acknowledgement (0 is S_OK).
		/// </summary>
		public int[] AcknowledgeCondition(string acknowledgerId, string comment, EventAcknowledgement[] acknowledgements)
		{
			// Builds parallel arrays in which index i of each describes acknowledgements[i]. A
			// null array throws NullReferenceException.
			int count = acknowledgements.Length;
			string[] sources = new string[count];
			string[] conditions = new string[count];
			FILETIME[] activeTimes = new FILETIME[count];
			int[] cookies = new int[count];
			for (int i = 0; i < count; i++)
			{
				sources[i] = acknowledgements[i].SourceName;
				conditions[i] = acknowledgements[i].ConditionName;
				// An ActiveTime of DateTime.MinValue is sent as a zero FILETIME.
				activeTimes[i] = Interop.GetFILETIME(acknowledgements[i].ActiveTime);
				cookies[i] = acknowledgements[i].Cookie;
			}
			IntPtr pErrors;
			Server.AckCondition(count, acknowledgerId, comment, sources, conditions, activeTimes, cookies, out pErrors);
			// One result code per acknowledgement, read from the server's buffer and then freed.
			return Interop.GetInts(pErrors, count, true);
		}

		public void EnableConditionBySource(string[] sources)
		{
			Server.EnableConditionBySource(sources.Length, sources);
		}

		public void DisableConditionBySource(string[] sources)
		{
			Server.DisableConditionBySource(sources.Length, sources);
		}

		public Subscription CreateSubscription(SubscriptionState state)
		{
			Guid iid = typeof(IOPCEventSubscriptionMgt).GUID;
			object subscription;
			int revisedBufferTime, revisedMaxSize;
			// Passes 0 as the client subscription handle. The revised buffer time and maximum size
			// are not used, so the Subscription is built from the requested state.
			Server.CreateEventSubscription(state.Active, state.BufferTime, state.MaxSize, 0, ref iid, out subscription,
				out revisedBufferTime, out revisedMaxSize);
			return new Subscription((IOPCEventSubscriptionMgt)subscription, state);
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// A second Dispose finds null and does nothing.
			if (m_server != null)
			{
				Marshal.ReleaseComObject(m_server);
			}
			m_server = null;
		}

		#endregion

		#region Private Members

		private IOPCEventServer Server
		{
			get
			{
				// The message uses the runtime type name, so a subclass reports its own name.
				if (m_server == null) throw new ObjectDisposedException(GetType().Name);
				return m_server;
			}
		}

		#endregion
	}
}
