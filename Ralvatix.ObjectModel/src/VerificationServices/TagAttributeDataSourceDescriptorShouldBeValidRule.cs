/*
 * Verification rule for tag-attribute data source descriptors. It adds a
 * DataSourceDescriptorTrouble, owned by the descriptor's owner, when the tag locator is missing or
 * finds nothing from that owner. Otherwise it adds one when no attribute names are selected.
 */
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.DataSources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.VerificationServices
{
	internal class TagAttributeDataSourceDescriptorShouldBeValidRule : Rule
	{
		#region Methods

        protected override void Check(object target, TroubleGroup group)
        {
            Constraints.CheckNotNull(target, "target");
            Constraints.CheckNotNull(group, "group");

			// This is a direct cast, so a target of another type throws instead of being skipped.
			var dataSource = (TagAttributeDataSource2Descriptor) target;

			TagDescriptorLocator locator = dataSource.TagLocator;
			if (locator == null || locator.Find(dataSource.Owner) == null)
			{
				group.Troubles.Add(
					new DataSourceDescriptorTrouble(
						Strings.Trouble_DataSourceDescriptorLocator,
						Strings.Trouble_DataSourceDescriptorLocator_desc,
						StringUtilities.Format(Strings.Trouble_ArgumentReference_details, dataSource.FullName, (locator != null) ? locator.SavedHintPath : string.Empty),
						dataSource.Owner as IProjectItemBoundObject));
				// The early return keeps an unresolved tag from also being reported for missing
				// attributes. The details show the locator's saved hint path, or an empty string
				// when there is no locator.
				return;
			}
			if (dataSource.AttributeNames.Length < 1)
			{
				group.Troubles.Add(
					new DataSourceDescriptorTrouble(
						string.Format(Strings.Trouble_TagAttrubuteDataSource_AttributesNotSelected, dataSource.FullName),
						Strings.Trouble_TagAttrubuteDataSource_AttributesNotSelected_desc,
						StringUtilities.Format(Strings.Trouble_TagAttrubuteDataSource_AttributesNotSelected_details, dataSource.FullName),
						dataSource.Owner as IProjectItemBoundObject));
			}
		}


		#endregion

	}


}
