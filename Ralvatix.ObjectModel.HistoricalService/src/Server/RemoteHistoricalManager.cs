using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Ralvatix.ObjectModel.HistoricalService.Server
{
	/// <summary>
	/// Provides behavior of <see cref="IHistoricalManager"/> on server side to support access from client side to remote server.
	/// </summary>
	internal class RemoteHistoricalManager : ProjectItemBoundObject, IHistoricalManager, IReservationNotification
	{
		#region Fields

		/// <summary>
		/// Static, so every manager instance shares one lock around reading and replacing m_server.
		/// </summary>
		private static object m_locker = new object();
		private ProjectServer m_server;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="RemoteHistoricalManager"/> class on server side.
		/// </summary>
		public RemoteHistoricalManager(ProjectServer server)
			: base()
		{
			Constraints.CheckNotNull(server, "server");
			m_server = server;
		}

		#region Properties

		/// <summary>
		/// Gets the <see cref="HistoricalServer"/>.
		/// </summary>
		/// <value>The <see cref="HistoricalServer"/>.</value>
		public HistoricalServer Server
		{
			get
			{
				HistoricalServer server;
				lock (m_locker)
				{
					// Read under the lock because ServerChanged may swap m_server on another
					// thread.
					server = (HistoricalServer)m_server.GetService(typeof(HistoricalServer));
				}
				// A server without a registered HistoricalServer service cannot answer any query;
				// this fails loudly instead of returning null to callers.
				if (server == null)
				{
					throw new ObjectModelServerException(string.Format(CultureInfo.CurrentCulture, Strings.ErrorWhenLoadRemoteDataServiceNotSupported, typeof(HistoricalServer)));
				}
				return server;
			}
		}

		#endregion

		#region IHistoricalManager  Members

		/// <summary>
		/// A collection change event.
		/// </summary>
		public event CollectionChangeEventHandler HistorySourcesChanged;

		/// <summary>
		/// A collection change event.
		/// </summary>
		public event CollectionChangeEventHandler HistorySettingsGroupsChanged;

		/// <summary>
		/// A error event of history source.
		/// </summary>
		public event EventHandler<HistorySourceIOErrorEventArgs> IOError;

		/// <summary>
		/// Restart to query data
		/// </summary>
		public event EventHandler RestartQueryData;

		/// <summary>
		/// Gets <see cref="IHistorySource"/> collection.
		/// </summary>
		/// <value>The <see cref="IHistorySource"/> collection.</value>
		public IHistorySourceCollection HistorySources
		{
			// The server side exposes no source or settings-group collections; callers get null
			// here.
			get { return null; }
		}

		/// <summary>
		/// Gets <see cref="IHistorySettingsGroup"/> collection.
		/// </summary>
		/// <value>The <see cref="IHistorySettingsGroupCollection"/> collection.</value>
		public IHistorySettingsGroupCollection HistorySettingsGroups
		{
			get { return null; }
		}

		/// <summary>
		/// Creates a <see cref="IHistorySyncReader"/> which can be used to read history values synchronously.
		/// </summary>
		/// <param name="nodeLocator">The locator of the ObjectTreeNode.</param>
		/// <param name="context">The context used to determine exact ObjectTreeNode.</param>
		/// <param name="tag">The name of tag.</param>
		/// <param name="attribute">The name of attribute in the tag.</param>
		/// <param name="historySettingsGroupName">The name of <see cref="IHistorySettingsGroup"/>. The meaning and values of this parameter are compeletely accordance with the underlying data source.</param>
		/// <returns>The asynchronous reader.</returns>
		public IHistorySyncReaderEx QueryHistorySyncReader(ObjectTreeNodeLocator nodeLocator, object context, string tag, string attribute, string historySettingsGroupName)
		{
			return new RemoteHistorySyncReader(this, nodeLocator, context, tag, attribute, historySettingsGroupName);
		}

		/// <summary>
		/// Creates a <see cref="IHistorySyncWriter"/> which can be used to write history values synchronously.
		/// </summary>
		/// <param name="nodeLocator">The locator of the ObjectTreeNode.</param>
		/// <param name="context">The context used to determine exact ObjectTreeNode.</param>
		/// <param name="tag">The name of tag.</param>
		/// <param name="attribute">The name of attribute in the tag.</param>
		/// <param name="historySettingsGroupName">The name of <see cref="IHistorySettingsGroup"/>. The meaning and values of this parameter are compeletely accordance with the underlying data source.</param>
		/// <returns>The synchronous writer.</returns>
		public IHistorySyncWriter QueryHistorySyncWriter(ObjectTreeNodeLocator nodeLocator, object context, string tag, string attribute, string historySettingsGroupName)
		{
			return null;
		}

		/// <summary>
		/// Creates a <see cref="IHistoryAsyncReader1Ex"/> which can be used to read history values asynchronously.
		/// </summary>
		/// <param name="nodeLocator">The locator of the ObjectTreeNode.</param>
		/// <param name="context">The context used to determine exact ObjectTreeNode.</param>
		/// <param name="tag">The name of tag.</param>
		/// <param name="attribute">The name of attribute in the tag.</param>
		/// <param name="historySettingsGroupName">The name of <see cref="IHistorySettingsGroup"/>. The meaning and values of this parameter are compeletely accordance with the underlying data source.</param>
		/// <returns>The asynchronous reader.</returns>
		public IHistoryAsyncReader1Ex QueryHistoryAsyncReader(Ralvatix.ObjectModel.Binding.ObjectTreeNodeLocator nodeLocator, object context, string tag, string attribute, string historySettingsGroupName)
		{
			return null;
		}


		/// <summary>
		/// Creates a <see cref="IHistoricalManager.ExternalResourcesLoadingController"/> which can control loading data operations. 
		/// </summary>
		/// <param name="historySettingsGroupName">The name of <see cref="IHistorySettingsGroup"/>. The meaning and values of this parameter are compeletely accordance with the underlying data source.</param>
		/// <returns>The <see cref="IHistoricalManager.ExternalResourcesLoadingController"/>.</returns>
		public IExternalResourcesLoadingController QueryExternalResourcesLoadingController(string historySettingsGroupName)
		{
			Constraints.CheckNotNull(historySettingsGroupName, "historySettingsGroupName");
			return new ExternalResourcesLoadingController(this, historySettingsGroupName);
		}

		/// <summary>
		/// Gets a last point value from <see cref="IHistoricalManager"/>.
		/// </summary>
		/// <param name="locator">The locator of the ObjectTreeNode whose attributes will be retrived.</param>
		/// <param name="client">The client can be used to determine the exact ObjectTreeNode.</param>
		/// <param name="tag">The name of tag.</param>
		/// <param name="attribute">The name of attribute in the tag.</param>
		/// <param name="settingsGroupName">The name of <see cref="IHistorySettingsGroup"/>. The meaning and values of this parameter are compeletely accordance with the underlying data source.</param>
		/// <param name="attributeValue">When this method returns, contains the last <see cref="AttributeValue"/> from <see cref="IHistoricalManager"/>.</param>
		/// <returns>true if there is a last point value;false if there is no last point value.</returns>
		public bool GetLatestPointValue(ObjectTreeNodeLocator locator, object client, string tag, string attribute,
				string settingsGroupName, out AttributeValue attributeValue)
		{

			Constraints.CheckNotNull(locator, "locator");
			Constraints.CheckNotNull(client, "client");
			Constraints.CheckNotNullOrEmpty(tag, "tag");
			Constraints.CheckNotNullOrEmpty(attribute, "attribute");
			Constraints.CheckNotNullOrEmpty(settingsGroupName, "settingsGroupName");
			try
			{
				// The reader is built before the group check, but nothing is read until the group
				// is confirmed to exist.
				IHistorySyncReaderEx reader = this.QueryHistorySyncReader(locator, client, tag, attribute, settingsGroupName);
				AttributeValue[] attributeValues = new AttributeValue[1];
				// A null result means the settings group is unknown for this project item; the
				// throw is caught below and turned into a false result.
				if (Server.CheckSetingsGroupExists(settingsGroupName, ProjectItem.Id) == null)
				{
					throw new Exception(string.Format(Strings.HistorySettingsGroupNotFound, settingsGroupName));
				}
				// Start and end are both now and count is 1 with bounds on, asking for the single
				// latest point.
				reader.ReadRaw(DateTime.UtcNow, DateTime.UtcNow, 1, true, out attributeValues);
				// An empty result array yields a default AttributeValue rather than an index
				// error.
				attributeValue = (attributeValues.Any()) ? attributeValues[0] : new AttributeValue();
				// Only a value whose type is not Empty counts as a real last point.
				return attributeValues.Any() && attributeValues.All(x => x.ValueType != AttributeValue.TypeCode.Undefined);
			}
			catch (Exception ex)
			{
				// Any failure, including a missing group, is traced and reported as "no value"
				// instead of propagating.
				HistoricalServiceLog.Trace.TraceInformation(ex.ToString());
				attributeValue = new AttributeValue();
				return false;
			}
		}

		/// <summary>
		/// Storage replication is not supported on the server side.
		/// </summary>
		public void ReplicateStorage(Guid settingsGroupId)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Getting the name of a history source database is not supported on the server side.
		/// </summary>
		/// <param name="managerHistorySource"><see cref="IHistoricalManager.IHistorySource"/>.</param>
		public string GetSourceName(IHistorySource managerHistorySource)
		{
			throw new NotSupportedException();
		}

		#endregion

		/// <summary>
		/// Reinitializes this instance when the client has changed the ProjectServer.
		/// </summary>
		public void ServerChanged(ProjectServer server)
		{
			lock (m_locker)
			{
				// Later Server lookups resolve against the new ProjectServer.
				m_server = server;
			}
			// Copy the delegate first so a concurrent unsubscribe cannot null it between the check
			// and the call.
			var handler = this.RestartQueryData;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Returns a memberwise copy of the current instance.
		/// </summary>
		/// <returns>A memberwise copy of the current instance.</returns>
		public override object Clone()
		{
			// The clone drops these handlers so subscribers of the original are not notified by
			// the copy; RestartQueryData is not cleared.
			RemoteHistoricalManager clone = (RemoteHistoricalManager)base.Clone();
			clone.HistorySourcesChanged = null;
			clone.HistorySettingsGroupsChanged = null;
			clone.IOError = null;
			return clone;
		}

		#region Nested Types

		/// <summary>
		/// Every member forwards to HistoricalServer with this project item's id and the group name
		/// fixed at creation, so state is read live on each call.
		/// </summary>
		private sealed class ExternalResourcesLoadingController : IExternalResourcesLoadingController
		{
			#region Fields

			private readonly RemoteHistoricalManager m_manager;
			private readonly string m_historySettingsGroupName;

			#endregion

			public ExternalResourcesLoadingController(RemoteHistoricalManager manager, string historySettingsGroupName)
			{
				m_manager = manager;
				m_historySettingsGroupName = historySettingsGroupName;
			}

			#region External resources loading controller Members

			public bool IsLoading
			{
				get
				{
					return m_manager.Server.IsLoadingDataFromExternalResources(m_manager.ProjectItem.Id, m_historySettingsGroupName);
				}
			}

			public bool IsLoaded
			{
				get
				{
					return m_manager.Server.IsLoadedDataFromExternalResources(m_manager.ProjectItem.Id, m_historySettingsGroupName);
				}
			}

			public bool IsErrorWhenLoading
			{
				get
				{
					return m_manager.Server.IsErrorWhenLoadingFromExternalResources(m_manager.ProjectItem.Id, m_historySettingsGroupName);
				}
			}

			public void LoadData()
			{
				m_manager.Server.LoadDataFromExternalResources(m_manager.ProjectItem.Id, m_historySettingsGroupName);
			}

			public void CancelLoadingData()
			{
				m_manager.Server.CancelLoadDataFromExternalResources(m_manager.ProjectItem.Id, m_historySettingsGroupName);
			}

			#endregion
		}

		#endregion
	}
}
