/*
 * Verifies the history settings groups of a HistoricalManager and offers a repair dialog. Register
 * attaches one rule instance to the HistoricalManager type. On each Check the rule asks the
 * manager to test every group by id, collects the groups that fail with a non-empty data source
 * link, and files them as one InvalidHistorySettingsGroupsTrouble. That trouble holds the manager
 * and the collected map. It removes itself from its trouble group when the manager is
 * unregistered, and it stops listening on Dispose.
 */
using System;
using System.Collections.Generic;

using Ralvatix.Tools;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalService.Design;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalService.VerificationServices;
using OM = Ralvatix.ObjectModel;
using OB = Ralvatix.ObjectModel.Binding;
using HST = Ralvatix.ObjectModel.HistoricalService;

namespace Ralvatix.ObjectModel.HistoricalService.VerificationServices
{
	internal class HistorySettingsGroupsShouldBeValidRule : Rule
	{
		/// <summary>
		/// The constructor is protected, so outside subclasses the rule is only instantiated
		/// through Register.
		/// </summary>
		protected HistorySettingsGroupsShouldBeValidRule()
		{
		}

		public static void Register()
		{
			VerificationManager.RegisterRule(typeof(OM.HistoricalService.HistoricalManager), new OM.HistoricalService.VerificationServices.HistorySettingsGroupsShouldBeValidRule());
		}

		protected override void Check(object target, TroubleGroup group)
		{
			// The direct cast throws for any target that is not a HistoricalManager.
			OM.HistoricalService.HistoricalManager historicalManager = (OM.HistoricalService.HistoricalManager)target;
			Dictionary<IHistorySettingsGroup, string> invalidHistoryGroups = new Dictionary<IHistorySettingsGroup, string>();
			foreach (IHistorySettingsGroup historySettingsGroup in historicalManager.HistorySettingsGroups)
			{
				string dataSourceLink;
				// A failed group with an empty link is skipped and produces no trouble.
				if (!historicalManager.CheckHistorySettingsGroup(historySettingsGroup.Id, out dataSourceLink))
				{
					if (!string.IsNullOrEmpty(dataSourceLink))
					{
						// Maps the group to the link returned by the check, and the whole map is
						// handed to the trouble.
						invalidHistoryGroups.Add(historySettingsGroup, dataSourceLink);
					}
				}
			}
			// All invalid groups are gathered into a single trouble rather than one per group.
			if (invalidHistoryGroups.Count > 0)
			{
				group.Troubles.Add(new InvalidHistorySettingsGroupsTrouble(Strings.TroubleName_InvalidHistorySettingsGroups, Strings.TroubleDescription_InvalidHistorySettingsGroups, historicalManager, invalidHistoryGroups));
			}
		}
	}

	internal class InvalidHistorySettingsGroupsTrouble : Trouble
	{
		private readonly IHistoricalManager m_historicalManager;
		/// <summary>
		/// Stored as passed, not copied; each Check builds a new map, so troubles never share one.
		/// </summary>
		private readonly Dictionary<IHistorySettingsGroup, string> m_invalidHistoryGroups;

		public InvalidHistorySettingsGroupsTrouble(string name, string description, IHistoricalManager historicalManager, Dictionary<IHistorySettingsGroup, string> invalidHistoryGroups)
			: base(name, description)
		{
			Constraints.CheckNotNull(historicalManager, "historicalManager");
			Constraints.CheckNotNull(invalidHistoryGroups, "invalidHistoryGroups");

			m_historicalManager = historicalManager;
			m_invalidHistoryGroups = invalidHistoryGroups;

			((IProjectItemBoundObject)m_historicalManager).Unregistered += this.OnInvalidHistorySourcesTrouble_Unregistered;
		}

		/// <summary>
		/// Detaches from the manager's Unregistered event after base cleanup, so the manager's
		/// event no longer references a disposed trouble.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			((IProjectItemBoundObject)m_historicalManager).Unregistered -= this.OnInvalidHistorySourcesTrouble_Unregistered;
		}

		private void OnInvalidHistorySourcesTrouble_Unregistered(object sender, EventArgs e)
		{
			// Owner is the trouble group this trouble was added to; removing it clears the stale
			// report once its manager is unregistered.
			base.Owner.Troubles.Remove(this);
		}

		public override bool IsHasFix
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Opens the settings groups editor for the user to repair links; IsFixed is not set here,
		/// so the trouble stays until re-verification.
		/// </summary>
		public override void Fix()
		{
			// The dialog needs the concrete manager's IsReadOnly and UndoPolicy, so the stored
			// interface is cast back; this throws if another implementation was passed to the
			// constructor.
			OM.HistoricalService.HistoricalManager manager = (OM.HistoricalService.HistoricalManager)m_historicalManager;
			// A read-only manager opens the dialog in read-only mode, so nothing can be changed.
			using (PropertySheetSimpleDialog dialog = new PropertySheetSimpleDialog(manager.IsReadOnly))
			{
				dialog.Text = HST.Resources.Strings.HistorySettingsGroups;
				// Edits go through the manager's undo policy under one undo message.
				dialog.UndoPolicy = manager.UndoPolicy;
				dialog.UndoMessage = HST.Resources.Strings.HistoricalManagerSettingsChanged;
				dialog.Icon = HST::Resources.LR.GetIcon("SettingsFolder.ico");

				HST.Design.HistorySettingsGroupsControl historySettingsGroupsControl = new HST.Design.HistorySettingsGroupsControl(manager);
				dialog.SetControl(historySettingsGroupsControl);

				dialog.ShowInTaskbar = false;
				// Blocks until the user closes the dialog; the using block then disposes it.
				dialog.ShowDialog();
			}
		}
	}
}
