/*
 * Keeps a connector's OPC AE server connection alive while its project item runs. When the item
 * enters Starting with refresh enabled, a timer is created and the server is started. Each tick
 * reconnects if no server exists, then polls the server status a configured number of times, and
 * if no poll reports Running it stops and restarts the server. Start and Stop share one server
 * instance between this runtime and the runtimes of the connector node's child nodes, and all
 * server work is serialized on one lock.
 */
using System;
using Ralvatix.ObjectModel.OPCAEConnector.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Ralvatix.Clients.OPCAEClient;
using Ralvatix.Clients.OPCClient;

// ReSharper disable RedundantCast

namespace Ralvatix.ObjectModel.OPCAEConnector
{
	/// <summary>
	/// Runtime for the connector node itself; the server it creates is handed to its own base
	/// subscription handling and to the child subscription runtimes.
	/// </summary>
	internal class OPCAEConnectorRuntime : OPCAESubscriptionRuntime
	{
		private readonly OPCAEConnectorObject m_connector;
		private readonly Guid m_serverId;
		private readonly string m_computerName;
		private readonly string m_projectItemName;
		private readonly string m_fullName;

		/// <summary>
		/// Holds the result of the latest Start made during Starting; null when that start
		/// succeeded.
		/// </summary>
		private Exception m_startUpException;

		/// <summary>
		/// Lock taken by the timer tick, Start, Stop and the status check; Monitor locks are
		/// reentrant, so the tick can call the others while holding it.
		/// </summary>
		private readonly object m_sync = new object();
		private TimerThread m_checkOPCServerStatusTimer;

		/// <summary>
		/// Set only while the timer tick restarts the server, so design-mode changes arriving
		/// meanwhile skip the timer and Stop handling.
		/// </summary>
		private bool m_isRestarting;

		/// <summary>
		/// Used as both the due time and the period of the TimerThread.
		/// </summary>
		private readonly int m_checkServerPeriod;
		/// <summary>
		/// Number of status queries the tick makes before restarting the server; with 0 the loop
		/// never runs and every tick restarts.
		/// </summary>
		private readonly int m_attemptsBeforeReinitializeServer;

		public OPCAEConnectorRuntime(TaggedObjectPrimaryTreeNode node)
			: base(node)
		{
			Constraints.CheckNotNull(node, "node");
			// The node must hold an OPCAEConnectorObject; any other stored object fails
			// construction with OPCException.
			var connector = ((TaggedObjectHolderTreeNode)node).StoredObject as OPCAEConnectorObject;
			if (connector == null) throw new OPCException(Strings.FailedToGetOPCAEConnector);

			m_connector = connector;
			m_serverId = connector.ServerId;
			m_computerName = connector.Computer;
			// Settings are copied from the connector at construction, so later edits to the
			// connector don't reach this runtime.
			m_projectItemName = ((ProjectItemBoundObject)node).ProjectItem.Name;
			m_fullName = ((ObjectTreeNode)node).FullName;
			m_isRefreshEnabled = connector.IsRefreshEnabled;
			m_checkServerPeriod = connector.CheckServerPeriod;
			m_attemptsBeforeReinitializeServer = connector.AttemptsToReinitializeServer;
		}

		/// <summary>
		/// Lets outside code drive the same phase handling that the override performs.
		/// </summary>
		public void ChangeDesignModePhase(ProjectItemState state)
		{
			OnDesignModeChanging(state);
		}

		protected override void OnDesignModeChanging(ProjectItemState state)
		{
			// During a timer-driven restart only the base handling runs, so the timer is neither
			// rebuilt nor disposed and Stop isn't called a second time.
			if (m_isRestarting)
			{
				base.OnDesignModeChanging(state);
				return;
			}

			m_startUpException = null;

			switch (state)
			{
				case ProjectItemState.Starting:
					if (m_startUpException != null) SetErrorMessage(m_startUpException);
					if (m_isRefreshEnabled)
					{
						// The timer name joins the project item name and the node full name, e.g.
						// item Plant and node Conn1 give OPCAEConnectorObject[Plant.Conn1] -
						// Timer.
						m_checkOPCServerStatusTimer = new TimerThread(m_checkServerPeriod, m_checkServerPeriod, StringUtilities.Format("Ralvatix.ObjectModel.OPCAEConnector.OPCAEConnectorObject[{0}] - Timer", m_projectItemName + "." + m_fullName));
						m_checkOPCServerStatusTimer.Tick += OnCheckOPCServerStatusTimer;
						m_checkOPCServerStatusTimer.Start();

						// A failed start is not thrown: the error goes to SetErrorMessage and the
						// timer keeps running, so later ticks retry.
						m_startUpException = Start();
						if (m_startUpException != null) SetErrorMessage(m_startUpException);
					}
					break;
			}

			// Leaving for Design (the items pass Clearing, then store DesignTime) stops, unhooks and
			// disposes the timer, so a later AfterRun builds a fresh one.
			if (state == ProjectItemState.Clearing &&
				  m_checkOPCServerStatusTimer != null)
			{
				m_checkOPCServerStatusTimer.Stop();
				m_checkOPCServerStatusTimer.Tick -= OnCheckOPCServerStatusTimer;
				m_checkOPCServerStatusTimer.Dispose();
				m_checkOPCServerStatusTimer = null;
			}

			// Base handling runs after the timer is torn down and before Stop, so the server is
			// released only after the base has seen Stopping.
			base.OnDesignModeChanging(state);

			if (state == ProjectItemState.Stopping) Stop();
		}

		private void OnCheckOPCServerStatusTimer(object sender, EventArgs e)
		{
			lock (m_sync)
			{
				// With no server, the tick first tries to connect; on failure it reports the error
				// and waits for the next tick.
				if (m_server == null)
				{
					var exception = Start();
					if (exception != null)
					{
						SetErrorMessage(exception);
						return;
					}
					SetErrorMessage(null);
				}

				// Example: with 3 attempts, a server reporting Running on the second query returns
				// after two calls, while three non-running answers or failed queries lead to the
				// restart below.
				for (var i = 0; i < m_attemptsBeforeReinitializeServer; i++)
				{
					if (CheckOPCSeverStatus()) return;
				}

				// The flag guards OnDesignModeChanging while Stop and Start run; finally clears it
				// even if Stop throws.
				m_isRestarting = true;
				try
				{
					Stop();
					var exception = Start();
					if (exception != null)
					{
						SetErrorMessage(exception);
						return;
					}

					SetErrorMessage(null);
				}
				finally
				{
					m_isRestarting = false;
				}
			}
		}

		/// <summary>
		/// Creates the server, starts this runtime's subscription on it, then each child
		/// subscription runtime. Any exception ends the sequence and is returned instead of thrown,
		/// leaving m_server set if creation had succeeded.
		/// </summary>
		private Exception Start()
		{
			lock (m_sync)
			{
				Exception e = null;

				try
				{
					m_server = OPCAEServer.Create(m_serverId, m_computerName);
					Start(m_server);

					// Children are found through the connector's Owner node; nodes whose
					// DataAccess is not a subscription runtime are skipped.
					foreach (ObjectTreeNode node in ((ObjectTreeNode)m_connector.Owner).Nodes)
					{
						var runtime = ((ITaggedObjectTreeNode)node).DataAccess as OPCAESubscriptionRuntime;
						if (runtime != null) runtime.Start(m_server);
					}
				}
				catch (Exception exception)
				{
					e = exception;
				}

				return e;
			}
		}

		/// <summary>
		/// Mirrors Start: this runtime and each child runtime are detached from the server before
		/// it is disposed, and m_server ends null even when there was no server.
		/// </summary>
		private void Stop()
		{
			lock (m_sync)
			{
				if (m_server != null)
				{
					Stop(m_server);
					foreach (ObjectTreeNode node in ((ObjectTreeNode)m_connector.Owner).Nodes)
					{
						var runtime = ((ITaggedObjectTreeNode)node).DataAccess as OPCAESubscriptionRuntime;
						if (runtime != null) runtime.Stop(m_server);
					}
					m_server.Dispose();
				}
				m_server = null;
			}
		}

		/// <summary>
		/// Returns true only for a status reporting Running; a query exception is also written as
		/// the error message, while a null or non-running status returns false without touching it.
		/// </summary>
		private bool CheckOPCSeverStatus()
		{
			lock (m_sync)
			{
				Exception exception = null;
				ServerStatus status = null;
				try
				{
					status = m_server.QueryStatus();
				}
				catch (Exception e)
				{
					exception = e;
				}

				if (exception != null)
				{
					SetErrorMessage(exception);
					return false;
				}

				if (status != null && status.ServerState == ServerState.Running) return true;
				
			}
			return false;
		}
	}
}
