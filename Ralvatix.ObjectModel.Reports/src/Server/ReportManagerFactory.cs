using System;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;

namespace Ralvatix.ObjectModel.Reports.Server
{
	/// <summary>
	/// Класс - фабрика для создания удаленных менеджеров отчетов
	/// </summary>
	class ReportManagerFactory : IRemoteServiceFactory
	{
		#region Члены IRemoteServiceFactory

		/// <summary>
		/// Ignores projectItemId and builds a new manager bound to the server on every call, so no
		/// per-item state is shared between instances.
		/// </summary>
		public virtual ProjectItemBoundObject Create(ProjectServer server, Guid projectItemId)
		{
			return new RemoteReportManager(server);
		}

		#endregion
	}
}
