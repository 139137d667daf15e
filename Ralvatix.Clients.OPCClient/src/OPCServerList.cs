/*
 * Wraps a COM server-list object created on the local or a named remote machine. The constructor
 * creates that object and turns any failure into an OPCException. QueryServerNames lazily
 * enumerates classes in the given categories as OPCServerInfo values, reading one class id and
 * then its details per step. Dispose or the finalizer releases the COM object and leaves
 * m_serverList null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;

using Ralvatix.Clients.OPCClient.Interfaces;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Clients.OPCClient
{
	public sealed class OPCServerList : IDisposable
	{
		private IOPCServerList m_serverList;

		public OPCServerList() : this(string.Empty) { }

		public OPCServerList(string remoteMachine)
		{
			try
			{
				// A null or empty remoteMachine selects the local overload; the true flag makes a
				// missing registration throw, which the catch below wraps.
				Type serverList = string.IsNullOrEmpty(remoteMachine) 
					? Type.GetTypeFromCLSID(new Guid("{13486D51-4821-11D2-A494-3CB306C10000}"), true)
					: Type.GetTypeFromCLSID(new Guid("{13486D51-4821-11D2-A494-3CB306C10000}"), remoteMachine, true);

				m_serverList = (IOPCServerList)ComActivator.CreateInstance(serverList, remoteMachine);
			}
			catch (Exception serverListFailure)
			{
				throw new OPCException(StringUtilities.Format(Resources.Strings.ErrorCreateOPCServerList, string.IsNullOrEmpty(remoteMachine) ? "localhost" : remoteMachine), serverListFailure);
			}
		}

		~OPCServerList()
		{
			DisposeImpl();
		}

		/// <summary>
		/// As an iterator, nothing runs until enumeration starts. The finally block frees the
		/// category buffer and releases the enumerator when the loop ends, throws, or the caller
		/// stops early.
		/// </summary>
		public IEnumerable<OPCServerInfo> QueryServerNames(params Guid[] categories)
		{
			List<OPCServerInfo> servers = new List<OPCServerInfo>();
			IEnumGUID enumerator = null;

			// Allocate memory for categories array
			IntPtr unmanagerCategories = MemoryUtilities.CreateBufferOnCoTaskMem(categories);

			try
			{
				try
				{
					Guid continuation = Guid.Empty;
					m_serverList.EnumClassesOfCategories((uint)categories.Length, unmanagerCategories, 0, ref continuation, out enumerator);
				}
				catch (Exception enumFailure)
				{
					throw new OPCException(Resources.Strings.ErrorGetServerNames, enumFailure);
				}

				while (true)
				{
					Guid classid;
					string name;
					string remotePath;
					OPCServerInfo serverInfo;
					UInt32 returned;

					try
					{
						// One id is requested per call; returned == 0 marks the end of the
						// enumeration.
						enumerator.Next(1, out classid, out returned);
						if (returned == 0)
						{
							break;
						}
					}
					catch (Exception readFailure)
					{
						throw new OPCException(Resources.Strings.ErrorGetServerNames, readFailure);
					}

					try
					{
						m_serverList.GetClassDetails(ref classid, out name, out remotePath);
					}
					catch (Exception detailFailure)
					{
						// A details failure for one class is logged as a warning, and the class is
						// still yielded with empty strings, so one bad entry does not stop the
						// listing.
						OPCClientLog.Trace.TraceData(TraceEventType.Warning, 0, new OPCException(StringUtilities.Format(Resources.Strings.ErrorGetServerNamesGetClassDetails, classid), detailFailure));
						name = string.Empty;
						remotePath = string.Empty;
					}

					serverInfo = new OPCServerInfo(classid, name, remotePath);
					servers.Add(serverInfo);
					yield return serverInfo;
				}
			}
			finally
			{
				if (unmanagerCategories != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(unmanagerCategories);
				}

				if (enumerator != null)
				{
					Marshal.ReleaseComObject(enumerator);
				}
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			DisposeImpl();
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Nulling the field after release makes repeated calls do nothing.
		/// </summary>
		private void DisposeImpl()
		{
			if (m_serverList != null)
			{
				Marshal.ReleaseComObject(m_serverList);
			}
			m_serverList = null;
		}

		#endregion
	}
}
