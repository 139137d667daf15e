/*
 * Checks a history group data source descriptor: each history item's attribute locator is resolved
 * against the descriptor's owner, and every item that yields no object adds one
 * DataSourceDescriptorTrouble to the group.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.InterfaceProvider;

using OM = Ralvatix.ObjectModel;
using HST = Ralvatix.ObjectModel.HistoricalService;

namespace Ralvatix.ObjectModel.HistoricalService.VerificationServices
{
	internal class HistoryGroupDataSourceDescriptorShouldBeValidRule : Rule
	{
		protected override void Check(object target, TroubleGroup group)
		{
			Constraints.CheckNotNull(target, "target");
			Constraints.CheckNotNull(group, "group");

			// The direct cast throws for any other target type.
			HST::DataSources.HistoryGroupDataSource2Descriptor dataSource = (HST::DataSources.HistoryGroupDataSource2Descriptor)target;
			// Reports every history item whose locator is null or no longer finds an object
			// relative to the data source owner.
			foreach (HST::DataSources.HistoryItemSettings historyGroup in dataSource.HistoryGroup)
			{
				AttributeDescriptorLocator locator = historyGroup.Locator;
				object resultObj = locator?.Find(dataSource.Owner);
				if (resultObj == null)
				{
					// The details name the data source and the locator's saved hint path, which is
					// empty when the locator is null; the trouble is bound to the owner only if it
					// is an IProjectItemBoundObject, otherwise to null.
					group.Troubles.Add(new DataSourceDescriptorTrouble(
						Strings.Trouble_DataSourceDescriptorLocator,
						Strings.Trouble_DataSourceDescriptorLocator_desc,
						StringUtilities.Format(Strings.Trouble_DataSourceDescriptorLocator_details, dataSource.Name, locator != null ? locator.SavedHintPath : string.Empty),
						dataSource.Owner as IProjectItemBoundObject));
				}
			}
		}
	}
}
