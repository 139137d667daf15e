/*
 * A verification trouble group for one NotificationManager, identified by a fixed GUID. On
 * construction it subscribes to the manager's Unregistered event and removes itself from the
 * global VerificationManager's groups when that event fires. Dispose unsubscribes before disposing
 * the base.
 */
using System;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;


namespace Ralvatix.ObjectModel.NotificationService.VerificationServices
{
	sealed class NotificationManagerTroubleGroup : TroubleGroup
	{
		internal static readonly Guid GroupId = new Guid("32DC9E0C-8170-493b-872E-8BDBB53647B2");

		readonly NotificationManager _manager;

		internal NotificationManagerTroubleGroup(NotificationManager manager) :
            base(GroupId)
		{
            Constraints.ParameterNotNull(manager, "namager");
            _manager = manager;
            _manager.Unregistered += OnManager_Unregistered;
		}

		void OnManager_Unregistered(object sender, EventArgs e)
		{
			VerificationManager.Instance.TroubleGroups.Remove(this);
		}

		public override string Name
		{
			get
			{
				return Strings.NotificationManager;
			}
		}

		public override void ReVerify()
		{
			// Open editors are saved first so that the verification of the manager that follows
			// sees their pending changes.
			Ralvatix.InterfaceProvider.Shell.Instance.EditorManager.SaveEditors();
            VerificationManager.Instance.Verify(_manager);
		}

        public override void Dispose()
        {
            this._manager.Unregistered -= OnManager_Unregistered;
            base.Dispose();
        }
	}
}
