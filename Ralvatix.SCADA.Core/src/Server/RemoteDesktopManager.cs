/*
 * Client-side desktop manager that takes its content from the server. The second constructor asks
 * the server's MnemoschemeProvider for the project item's serialized desktops, deserializes them
 * and copies them into itself with CopyFrom. If the server has no provider or the item has no
 * desktops, the manager stays empty.
 */
#region Using Directives

using System.Diagnostics.CodeAnalysis;

using System;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.Core.Desktops;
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
		DesktopManager,
		IDesktopManagerManager
	{
		#region Fields

		/// <summary>
		/// Always non-null, as enforced in the constructor; used to reach the server's services.
		/// </summary>
		ProjectServer m_server;
		#endregion

		#region Constructors

		public RemoteDesktopManager(ProjectServer server)
		{
			Constraints.CheckNotNull(server, "server");

			m_server = server;
		}

		/// <summary>
		/// The desktops of the server's project item, as its <see cref="DesktopManager"/> holds them.
		/// </summary>
		public RemoteDesktopManager(ProjectServer server, Guid projectItemId)
			: this(server)
		{
			var provider = (MnemoschemeProvider)m_server.GetService(typeof(MnemoschemeProvider));
			// A missing provider and a missing desktop manager are handled the same way: nothing
			// is copied.
			byte[] desktops = provider == null ? null : provider.GetDesktopManager(projectItemId);
			if (desktops != null)
				using (var stream = new System.IO.MemoryStream(desktops))
					CopyFrom((DesktopManager)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(stream));
		}
		#endregion
	}
}
