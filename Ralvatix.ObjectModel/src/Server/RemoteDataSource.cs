/*
 * Gives the client access to data sources and parameters held on a project server.
 * RemoteDataSourcesService gets the DataSourceServer from the shared cache or from the project
 * server and asks it for descriptors and parameter descriptors per presentation. It caches them
 * under a key built from project item id, tree type id, node id and presentation name, and wraps
 * descriptors in proxies bound to that node. On socket or remoting failures it publishes the error
 * through RemoteErrorPublisher and returns the last result for the same key. The two factories
 * create the update timer and the service for a project item.
 */
namespace Ralvatix.ObjectModel.Server
{
	#region Using directives

	using System;
	using System.Linq;
	using System.Globalization;
	using System.Collections.Generic;

	using Ralvatix.Tools.Caching;
	using Ralvatix.Tools.Utilities;
	using Ralvatix.Tools.Parameters;
	using Ralvatix.Tools.DataSources;

	using Ralvatix.ObjectModel.Trees;
	using Ralvatix.ObjectModel.ProjectManaging;
	using Ralvatix.ObjectModel.PresentationManaging;
	using Ralvatix.ObjectModel.ReservationManaging;
	using Ralvatix.ObjectModel.Resources;

	#endregion //Using directives

	/// <summary>
	/// Ignores both arguments and returns a new DataSourcesUpdateTimer each time.
	/// </summary>
	internal sealed class RemoteDataSourceUpdateTimerFactory : IRemoteServiceFactory
	{
		public ProjectItemBoundObject Create(ProjectServer server, Guid projectItemId)
		{
			return new DataSourcesUpdateTimer();
		}
	}

	internal sealed class RemoteDataSourcesService : ProjectItemBoundObject, IDataSourcesAndParametersService, IReservationNotification
	{
		/// <summary>
		/// Мютекс для блокирования работы с сервером при колизии удаленных сервисов.
		/// </summary>
		private static object m_locker = new object();
		private ProjectServer m_server;
		/// <summary>
		/// The last successful descriptor result and its key, returned as a fallback when the
		/// server cannot be reached.
		/// </summary>
		private DataSourceDescriptor[] m_lastDataSourceDescriptors;
		private string m_lastDataSourceDescriptorsId;
		private IParameterDescriptor[] m_parameterDescriptor;
		private string m_parameterDescriptorId;
		/// <summary>
		/// Кэш настроек
		/// </summary>
		private readonly Cache m_dataSourceDescriptorsCache = new Cache();
		/// <summary>
		/// Кэш настроек
		/// </summary>
		private readonly Cache m_parametersCache = new Cache();

		/// <summary>
		/// Таймаут для кэша
		/// </summary>
		private readonly TimeSpan m_cacheRenewalInterval = TimeSpan.FromSeconds(3.0);

		public RemoteDataSourcesService(ProjectServer server)
		{
			Constraints.CheckNotNull(server, "server");

			m_server = server;
		}

		/// <summary>
		/// Looks in the process-wide Cache.Instance first. On a miss it asks the project server
		/// under m_locker, so ServerChanged cannot swap m_server mid-call, and stores the result
		/// with the 3-second renewal interval. If the result is not a DataSourceServer, it throws
		/// ObjectModelServerException.
		/// </summary>
		public DataSourceServer Server
		{
			get
			{
				var cache = Cache.Instance;
				//Кэш может быть очищен из-за связывания с серврером
				var dataSourceServer = cache.Get("RemoteDataSourceServer") as DataSourceServer;
				if(dataSourceServer == null)
				{
					object dataSourceServerObj;
					lock (m_locker)
						dataSourceServerObj = m_server.GetService(typeof(DataSourceServer));

					dataSourceServer = cache.AddItem("RemoteDataSourceServer", dataSourceServerObj, m_cacheRenewalInterval) as DataSourceServer;
				}

				if (dataSourceServer == null)
					throw new ObjectModelServerException(string.Format(CultureInfo.CurrentCulture, Strings.ErrorWhenLoadRemoteDataServiceNotSupported, typeof(DataSourceServer)));

				return dataSourceServer;
			}
		}

		/// <summary>
		/// The presentation's owner's owner must be an ObjectTreeNode, or the cast throws. The
		/// cache key joins the four identifiers as strings with no separator.
		/// </summary>
		public DataSourceDescriptor[] GetDataSourcesDescriptors(IPresentation presentation)
		{
			string serverId = null;
			try
			{
				var node = (ObjectTreeNode)presentation.Owner.Owner;
				serverId = node.ProjectItem.Id.ToString() + node.Tree.TypeId + node.Id + presentation.Name;

				var retVal = (DataSourceDescriptor[])m_dataSourceDescriptorsCache.Get(serverId);
				if (retVal == null)
				{
					var descriptors = new List<DataSourceDescriptor>(Server.GetDataSourcesDescriptors(node.ProjectItem.Id, node.Tree.TypeId, node.Id, presentation.Name));
					// Each descriptor gets the presentation as Owner before DataSourcesSelect
					// wraps it in a registered proxy or a DataSourceDescriptorProxy.
					descriptors.ForEach(item => item.Owner = presentation);
					retVal = descriptors.Select(item => DataSourcesSelect(item, node, presentation)).ToArray();
					// Added without a renewal interval, whereas parameters use
					// m_cacheRenewalInterval.
					m_dataSourceDescriptorsCache.AddItem(serverId, retVal);
				}
				m_lastDataSourceDescriptors = retVal;
				m_lastDataSourceDescriptorsId = serverId;
				return retVal;
			}
			catch (System.Runtime.Serialization.SerializationException)
			{
				throw;
			}
			catch (System.Net.Sockets.SocketException ex)
			{
				RemoteErrorPublisher.Publish(this, ex);
				// Returns the last successful result for the same presentation, or null if there
				// is none.
				return serverId == m_lastDataSourceDescriptorsId ? m_lastDataSourceDescriptors : null;
			}
			catch (System.Runtime.Remoting.RemotingException ex)
			{
				RemoteErrorPublisher.Publish(this, ex);
				return serverId == m_lastDataSourceDescriptorsId ? m_lastDataSourceDescriptors : null;
			}
			catch (Exception exc)
			{
				RemoteErrorPublisher.Publish(this, exc);
				throw;
			}
		}

		public IParameterDescriptor[] GetParameters(IPresentation presentation)
		{
			string serverId = null;
			try
			{
				var node = (ObjectTreeNode)presentation.Owner.Owner;
				serverId = node.ProjectItem.Id.ToString() + node.Tree.TypeId + node.Id + presentation.Name;

				var retVal = (IParameterDescriptor[])m_parametersCache.Get(serverId);
				if (retVal == null)
				{
					var parameters = new List<IParameterDescriptor>(Server.GetParameters(node.ProjectItem.Id, node.Tree.TypeId, node.Id, presentation.Name));
					parameters.ForEach(item => item.Owner = presentation);
					// What AddItem returns becomes the result and is also kept as the fallback.
					retVal = (IParameterDescriptor[])m_parametersCache.AddItem(serverId, parameters.ToArray(), m_cacheRenewalInterval);
				}
				m_parameterDescriptor = retVal;
				m_parameterDescriptorId = serverId;
				return retVal;
			}
			catch (System.Net.Sockets.SocketException ex)
			{
				RemoteErrorPublisher.Publish(this, ex);
				return serverId == m_parameterDescriptorId ? m_parameterDescriptor : null;
			}
			catch (System.Runtime.Remoting.RemotingException ex)
			{
				RemoteErrorPublisher.Publish(this, ex);
				return serverId == m_parameterDescriptorId ? m_parameterDescriptor : null;
			}
			catch (Exception exc)
			{
				RemoteErrorPublisher.Publish(this, exc);
				throw;
			}
		}

		/// <summary>
		/// A proxy registered for the descriptor takes precedence; otherwise a DataSourceProxy is
		/// bound to the node's coordinates and to this service.
		/// </summary>
		public DataSource GetDataSource(DataSourceDescriptor dataSourceDescriptor, IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider, IPresentation presentation)
		{
			var node = (ObjectTreeNode)presentation.Owner.Owner;

			var dsProxy = DataSourceProxyRegistrator.GetDataSourceProxy(dataSourceDescriptor, dataRuntimeProvider);
			if (dsProxy != null)
				return dsProxy;
			else
				return new DataSourceProxy(dataSourceDescriptor, dataRuntimeProvider,
					node.ProjectItem.Id, node.Tree.TypeId, node.Id, presentation.Name, this);
		}

		#region IProjectBoundService Members

		/// <summary>
		/// Takes m_locker so the Server property never reads a half-swapped server.
		/// </summary>
		public void ServerChanged(ProjectServer server)
		{
			lock (m_locker)
				m_server = server;
		}

		#endregion

		private DataSourceDescriptor DataSourcesSelect(DataSourceDescriptor dataSourceDescriptor, ObjectTreeNode node, IPresentation presentation)
		{
			var descriptorProxy = DataSourceProxyRegistrator.GetDataSourceDescriptorProxy(dataSourceDescriptor);
			if (descriptorProxy != null)
				return descriptorProxy;
			else
				return new DataSourceDescriptorProxy(dataSourceDescriptor,
					 node.ProjectItem.Id, node.Tree.TypeId, node.Id, presentation.Name, this);
		}
	}

	internal sealed class RemoteDataSourceServiceFactory : IRemoteServiceFactory
	{
		public ProjectItemBoundObject Create(ProjectServer server, Guid projectItemId)
		{
			return new RemoteDataSourcesService(server);
		}
	}
}
