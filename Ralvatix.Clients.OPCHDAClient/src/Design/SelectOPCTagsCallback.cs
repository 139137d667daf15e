using System;
using System.Collections.Generic;
using System.Diagnostics;

using Ralvatix.Clients.OPCClient;

namespace Ralvatix.Clients.OPCHDAClient.Design
{
	/// <summary>
	/// OPC Tags Selection callback implementation.
	/// </summary>
	public class SelectOPCTagsCallback : IDisposable, ISelectOPCTagsCallback
	{
		#region Private Fields

		private readonly string _computerName;
		private OPCServerInfo _opcServerInfo;
		/// <summary>
		/// Created lazily, reused across calls, and dropped after any failure so the next call
		/// reconnects.
		/// </summary>
		private OPCHDAServer _server;

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SelectOPCTagsCallback" /> class.
		/// </summary>
		/// <param name="computerName">
		/// Name of the computer on which OPC HDA server resides.
		/// </param>
		/// <param name="opcServerInfo">
		/// OPC HDA Server information.
		/// </param>
		public SelectOPCTagsCallback(string computerName, OPCServerInfo opcServerInfo)
		{
			_computerName = computerName;
			_opcServerInfo = opcServerInfo;
		}

		/// <summary>
		/// Closes the OPC HDA server connection.
		/// </summary>
		public void Dispose()
		{
			CloseOPCServer();
		}

		#endregion

		#region Delegates

		private delegate void BrowseOPCHDAItemsDelegate(OPCHDAServerBrowser browser);

		#endregion

		/// <summary>
		/// Gets the branch children of the specified branch.
		/// </summary>
		/// <param name="branch">
		/// The branch path as hierarchical collection of branch name identifiers.
		/// If <c>null</c> returns root branches.
		/// </param>
		public ICollection<string> GetBranches(IEnumerable<string> branch)
		{
			List<string> result = new List<string>();
			// The delegate fills result while the browser is positioned at the branch. The list is
			// returned only after the position has been restored.
			this.BrowseOPCHDAItems(
				branch,
				(OPCHDAServerBrowser browser) =>
					{
						// Add the branches
						foreach (string id in browser.GetItemIds(OPCHDABrowseType.Branch))
						{
							result.Add(id);
						}
					});

			return result;
		}

		/// <summary>
		/// Gets the leaves attached to the specified branch.
		/// </summary>
		/// <param name="branch">
		/// The branch path as hierarchical collection of branch name identifiers.
		/// If <c>null</c> returns root leaves.
		/// </param>
		public ICollection<OPCHDATagItem> GetTags(IEnumerable<string> branch)
		{
			List<OPCHDATagItem> result = new List<OPCHDATagItem>();
			this.BrowseOPCHDAItems(
				branch,
				(OPCHDAServerBrowser browser) =>
					{
						// Add the leaves
						foreach (string id in browser.GetItemIds(OPCHDABrowseType.Leaf))
						{
							// Resolved at the current browse position, so the full id reflects the
							// branch that was descended into.
							string fullId = browser.GetItemId(id);
							OPCHDATagItem item = new OPCHDATagItem();
							item.Id = id;
							item.FullId = fullId;
							result.Add(item);
						}
					});

			return result;
		}

		/// <summary>
		/// Validates the specified tags on server.
		/// </summary>
		/// <param name="itemsIds">The array of tag identifiers to verify.</param>
		/// <param name="errors">The resulting array of error occured.</param>
		public void VerifyTags(OPCHDATagItem[] itemsIds, out int[] errors)
		{
			try
			{
				this.EnsureOPCServer();
				_server.ValidateItems(itemsIds, out errors);
			}
			catch
			{
				// Drops the connection so the next call reconnects. The original exception is
				// rethrown unchanged.
				this.CloseOPCServer();
				throw;
			}
		}

		/// <summary>
		/// Ensures the OPC server instance exists.
		/// </summary>
		private void EnsureOPCServer()
		{
			if (_server == null)
			{
				_server = new OPCHDAServer(_opcServerInfo.Id, _computerName);
			}
		}

		/// <summary>
		/// Closes the OPC server.
		/// </summary>
		private void CloseOPCServer()
		{
			if (_server != null)
			{
				_server.Dispose();
				_server = null;
			}
		}

		/// <summary>
		/// Browses the OPC HDA items.
		/// </summary>
		/// <param name="branch">
		/// The branch path as hierarchical collection of branch name identifiers.
		/// If <c>null</c> then browse the root.
		/// </param>
		/// <param name="browseDelegate">
		/// The delegate to use to process OPC server browser.
		/// </param>
		private void BrowseOPCHDAItems(IEnumerable<string> branch, BrowseOPCHDAItemsDelegate browseDelegate)
		{
			try
			{
				this.EnsureOPCServer();

				// Create HDA browser
				OPCHDAServerBrowser serverBrowser = _server.CreateServerBrowser(new FilterInfo[] { });

				// Counts only successful Down moves, so the finally block climbs back exactly as
				// far. If a Down move throws, the outer catch closes the server instead of
				// climbing back.
				int movingCount = 0;
				// Got to the specified branch
				if (branch != null)
				{
					foreach (string currBranch in branch)
					{
						serverBrowser.ChangeBrowsePosition(OPCHDABrowseDirection.Down, currBranch);
						movingCount++;
					}
				}
				try
				{
					// Call delegate
					browseDelegate(serverBrowser);
				}
				finally
				{
					// Restore original position
					if (branch != null)
					{
						for (int i = 0; i < movingCount; i++)
						{
							// Each Up move is tried on its own. A failure is only logged, so it
							// neither stops the remaining moves nor replaces the delegate's
							// exception.
							try
							{
								serverBrowser.ChangeBrowsePosition(OPCHDABrowseDirection.Up, String.Empty);
							}
							catch (Exception exc)
							{
								OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, exc);
							}
						}
					}
				}
			}
			catch
			{
				// Any browse failure discards the connection, so a later call starts from a fresh
				// server.
				CloseOPCServer();
				throw;
			}
		}
	}
}
