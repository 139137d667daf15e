/*
 * Reports that a history group data source points to an attribute locator that cannot be resolved,
 * and offers a fix. Fix runs a chain of lookups: the data source's owner, the object tree node
 * reached through its object provider, the locator's entry in HistoryGroup, the provider as a
 * service provider, and finally the historical manager. Any lookup that comes up empty marks the
 * trouble fixed and returns without further changes.
 */
using System;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.VerificationServices;

using Ralvatix.ObjectModel.HistoricalService.DataSources;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Trees;

using OBM = Ralvatix.ObjectModel;
using HST = Ralvatix.ObjectModel.HistoricalService;


namespace Ralvatix.ObjectModel.HistoricalService.VerificationServices
{
	internal class HistoryGroupDataSourceInvalidReferenceTrouble : Trouble
	{
		private readonly HistoryGroupDataSource m_dataSource;
		private Ralvatix.ObjectModel.Binding.AttributeDescriptorLocator m_locator;

		public HistoryGroupDataSourceInvalidReferenceTrouble(HistoryGroupDataSource dataSource, Ralvatix.ObjectModel.Binding.AttributeDescriptorLocator locator, string details) :
			base(HST.Resources.Strings.TroubleHistoryGroupInvalidReference, HST.Resources.Strings.TroubleHistoryGroupInvalidReferenceDescription, details)
		{
			m_dataSource = dataSource;
			// The locator is kept so Fix can find the same entry by reference identity.
			m_locator = locator;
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
			// With no owner there is nothing left to repair, so the trouble counts as fixed.
			if (m_dataSource.Owner == null)
			{
				base.IsFixed = true;
				return;
			}
			object objectProvider = m_dataSource.Owner.GetService(typeof(IObjectProvider));
			ObjectTreeNode objectTreeNode = Locator.AdjustContext(typeof(ObjectTreeNode), objectProvider, false) as ObjectTreeNode;
			if (objectTreeNode == null)
			{
				base.IsFixed = true;
				return;
			}

			int i;
			// The search compares by reference, so an equal but distinct locator instance is not
			// found.
			for (i = 0; i < m_dataSource.HistoryGroup.Length; i++)
			{
				if (object.ReferenceEquals(m_dataSource.HistoryGroup[i].Locator, m_locator))
				{
					break;
				}
			}
			// The index equals the length only when no entry holds this locator, meaning the
			// reference is already gone.
			if (i == m_dataSource.HistoryGroup.Length)
			{
				base.IsFixed = true;
				return;
			}

			IServiceProvider service = objectProvider as IServiceProvider;
			if (service == null)
			{
				base.IsFixed = true;
				return;
			}
			OBM.HistoricalServiceInterfaces.IHistoricalManager historicalManager = (OBM.HistoricalServiceInterfaces.IHistoricalManager)service.GetService(typeof(OBM.HistoricalServiceInterfaces.IHistoricalManager));
			if (historicalManager == null)
			{
				base.IsFixed = true;
				return;
			}
		}
	}
}
