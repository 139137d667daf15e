/*
 * Reports a set of invalid history sources belonging to a historical manager, and fixes them
 * through a dialog. The trouble keeps the manager and the list, and listens for the manager's
 * Unregistered event so it removes itself from its owning group once the manager is unregistered.
 * Fix opens FixInvalidHistorySourcesTroubleDialog with both and counts any result other than
 * Cancel as fixed.
 */
using System;
using System.Collections.Generic;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.VerificationServices;

using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.ObjectModel.HistoricalService.Design;
using Ralvatix.ObjectModel.HistoricalService.Resources;

using OBM = Ralvatix.ObjectModel;
using HST = Ralvatix.ObjectModel.HistoricalService;

namespace Ralvatix.ObjectModel.HistoricalService.VerificationServices
{
	internal class InvalidHistorySourcesTrouble : Trouble
	{
		private readonly IHistoricalManager m_historicalManager;
		private readonly IList<IHistorySource> m_invalidHistorySources;

		public InvalidHistorySourcesTrouble(string name, string description, IHistoricalManager historicalManager, IList<IHistorySource> invalidHistorySources) :
			base(name, description)
		{
			// Both arguments are required, because Fix hands them straight to the dialog.
			if (historicalManager == null)
			{
				throw new ArgumentNullException("historicalManager", Strings.ArgumentNull);
			}
			if (invalidHistorySources == null)
			{
				throw new ArgumentNullException("invalidHistorySources", Strings.ArgumentNull);
			}

			m_historicalManager = historicalManager;
			// The list reference is stored as given. The subscription that follows casts the
			// manager to IProjectItemBoundObject, so a manager that does not implement that
			// interface throws InvalidCastException from this constructor.
			m_invalidHistorySources = invalidHistorySources;

			((IProjectItemBoundObject)m_historicalManager).Unregistered += new EventHandler(OnInvalidHistorySourcesTrouble_Unregistered);
		}

		public override void Dispose()
		{
			base.Dispose ();
			((IProjectItemBoundObject)m_historicalManager).Unregistered -= new EventHandler(OnInvalidHistorySourcesTrouble_Unregistered);
		}

		private void OnInvalidHistorySourcesTrouble_Unregistered(object sender, EventArgs e)
		{
			// Owner is the trouble group that holds this trouble, and removing the trouble from
			// that group makes it disappear from the report.
			base.Owner.Troubles.Remove(this);
		}

		public override bool IsHasFix
		{
			get
			{
				return true;
			}
		}

		public override void Fix()
		{
			using (FixInvalidHistorySourcesTroubleDialog dialog = new FixInvalidHistorySourcesTroubleDialog(m_historicalManager, m_invalidHistorySources))
			{
				// In Windows Forms, closing the dialog with its close box returns Cancel, so only
				// a confirming result marks the trouble fixed.
				if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
				{
					base.IsFixed = true;
				}
			}
		}
	}
}
