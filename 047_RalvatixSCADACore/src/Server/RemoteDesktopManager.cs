#region Using Directives

using System.Diagnostics.CodeAnalysis;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.SCADA.Core.Server
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
		Justification = "Объединяет работу дескопнов")]
	internal class RemoteDesktopManager :
		ProjectItemBoundObject,
		IDesktopManagerManager
	{
		#region Fields

		/// <summary>
		/// Kept from the constructor and never null, since the constructor checks it.
		/// </summary>
		ProjectServer m_server;
		#endregion

		#region Constructors

		public RemoteDesktopManager(ProjectServer server)
		{
			Constraints.CheckNotNull(server, "server");

			m_server = server;
		}
		#endregion
	}
}
