/*
 * Groups verification troubles for one historical manager under a fixed group id. The constructor
 * subscribes to the manager's Unregistered event so the group removes itself from
 * VerificationManager's trouble groups when the manager goes away. Dispose unsubscribes even if
 * base disposal throws, and ReVerify saves open editors before checking the manager again.
 */
using System;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.Synchronization;
using Ralvatix.InterfaceProvider;

using OBM = Ralvatix.ObjectModel;
using HST = Ralvatix.ObjectModel.HistoricalService;

namespace Ralvatix.ObjectModel.HistoricalService.VerificationServices
{
	internal class HistoricalManagerTroubleGroup : TroubleGroup
	{
		public static readonly Guid GroupId = new Guid("{0BD30DF0-FB5D-4d29-9A67-AD6CE868C20E}");
	
		private HST.HistoricalManager m_manager;

		public HistoricalManagerTroubleGroup(HST.HistoricalManager manager) :
			base(HistoricalManagerTroubleGroup.GroupId)
		{
			if (manager == null)
			{
				// A null manager is rejected here because the event subscription below would
				// otherwise fail.
				throw new ArgumentNullException("manager", HST::Resources.Strings.ArgumentNull);
			}
			m_manager = manager;
			m_manager.Unregistered += new EventHandler(OnUnregistered);
		}

		public override string Name
		{
			get
			{
				return HST::Resources.Strings.HistoricalManager;
			}
		}

		public override void Dispose()
		{
			try
			{
				// A new delegate over the same method and instance compares equal, so this removes
				// the subscription added in the constructor.
				m_manager.Unregistered -= new EventHandler(OnUnregistered);
			}
			finally
			{
				base.Dispose ();
			}
		}

		public override void ReVerify()
		{
			Shell.Instance.EditorManager.SaveEditors();
			VerificationManager.Instance.ReVerify(m_manager);
		}

		private void OnUnregistered(object sender, EventArgs e)
		{
			// The group removes itself because no manager is left for it to describe.
			VerificationManager.Instance.TroubleGroups.Remove(this);
		}
	}
}
