/*
 * Checks that a trend data source can be resolved to a recorded attribute: it resolves the tag
 * locator against the owner's IObjectProvider, looks the attribute up on the found tag descriptor,
 * then asks the history manager through TrendHelper whether that attribute is trending. Troubles
 * built by the factory carry a display name, a hint path, the owner's external services and the
 * item.
 */
using System.Text;

namespace Ralvatix.ObjectModel.HistoricalService.VerificationServices
{
	using Ralvatix.ObjectModel.HistoricalService.DataSources;
	using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
	using Ralvatix.ObjectModel.TagManaging;
	using Ralvatix.ObjectModel.Trees;
	using Ralvatix.Tools;
	using Ralvatix.Tools.Utilities;
	using Ralvatix.Tools.VerificationServices;
	
	class TrendDataSourceShouldBeValidRule : Rule
	{
		protected override void Check(object target, TroubleGroup group)
		{
			// Any target other than a TrendDataSource, including null, is rejected with
			// ArgumentException.
			TrendDataSource item = target as TrendDataSource;
			if (item == null)
				throw new System.ArgumentException(Resources.Strings.ArgumentMismatchExpectedType);

			// Fetched once up front and passed to every factory-created trouble.
			object services = item.Owner.ExternalServices;
			
			object provider = item.Owner.GetService(typeof(IObjectProvider));
			// Display name for the trouble details: with an INamed provider named Plant and an
			// item named Pen1 it is Plant.Pen1; otherwise it is just Pen1.
			StringBuilder sb = new StringBuilder();
			INamed namedProvider = provider as INamed;
			if (namedProvider != null) 
			{
				sb.Append(namedProvider.FullName);	
				sb.Append('.');
			}
			sb.Append(item.Name);
			
			// Checks proceed from coarse to fine: tagged object, tag, attribute, history service,
			// trending; the first failure adds one trouble and stops.
			ITaggedObjectTreeNode node = item.TagLocator != null ?
				item.TagLocator.BaseLocator.Find(provider) as ITaggedObjectTreeNode : null;
			// Null both when there is no tag locator and when the base locator finds nothing; the
			// hint path then comes from the object locator.
			if (node == null)
			{
				string details = StringUtilities.Format(
					Resources.Strings.DataSourceTroubleDetails,
					sb,
					item.TagLocator != null ? item.TagLocator.ObjectLocator.SavedHintPath : 
						Resources.Strings.DataSourceTroubleDetailsNullReference);
				group.Troubles.Add(
					Trouble.Factory.Create(
					"DataSourceTrouble",
					string.Format(ObjectModel.HistoricalService.Resources.Strings.TaggedObjectNotFound,
						item.TagLocator != null ? item.TagLocator.TagDescriptorName :
							Resources.Strings.DataSourceTroubleDetailsNullReference),
					string.Format(Resources.Strings.TaggedObjectNotFoundDescription, item.Name),
					details, services, item));
				return;
			}

			// TagLocator is non-null here, because a node was found through it above.
			TagDescriptor td = item.TagLocator.Find(provider) as TagDescriptor;
			if (td == null)
			{
				string details = StringUtilities.Format(
					Resources.Strings.DataSourceTroubleDetails,
					sb.ToString(),
					item.TagLocator != null ? item.TagLocator.SavedHintPath : 
						Resources.Strings.DataSourceTroubleDetailsNullReference);
				group.Troubles.Add(Trouble.Factory.Create("DataSourceTrouble",
					string.Format(ObjectModel.HistoricalService.Resources.Strings.NotFoundTag,
						item.TagLocator.TagDescriptorName),
					string.Format(Resources.Strings.NotFoundTagDescription, item.Name),
					details, services, item));
				return;
			}
			// The attribute is looked up by name on the resolved tag; a negative index means it
			// does not exist.
			if (td.AttributeDescriptors.IndexByName(item.Attribute) < 0)
			{
				// The hint path names the attribute too: a saved path Area.Tag and attribute Value
				// give Area.Tag.Value.
				string details = StringUtilities.Format(
					Resources.Strings.DataSourceTroubleDetails,
					sb.ToString(),
					item.TagLocator != null ? item.TagLocator.SavedHintPath + '.' + item.Attribute : 
						Resources.Strings.DataSourceTroubleDetailsNullReference);
				group.Troubles.Add(Trouble.Factory.Create(
					"DataSourceTrouble",
					string.Format(ObjectModel.HistoricalService.Resources.Strings.NotFoundAttributeInTag, item.Attribute),
					string.Format(Resources.Strings.NotFoundAttributeInTagDescription, item.Name),
					details, services, item));
				return;
			}

			// Without a history manager, whether the attribute is recorded cannot be checked, so a
			// generic trouble is reported instead.
			IHistoricalManager hmanager = (IHistoricalManager)item.Owner.GetService(typeof(IHistoricalManager));
			if (hmanager == null)
			{
				// Unlike the other troubles, this one is built directly and carries no services,
				// item or details.
				group.Troubles.Add(new Trouble(Resources.Strings.HistoryServiceNotFound, string.Empty));
				return;
			}

			// Flags attributes that exist but are not set up for history recording.
			if (!TrendHelper.CheckTrending(hmanager, td, td.AttributeDescriptors[item.Attribute]))
			{
				string details = StringUtilities.Format(
					Resources.Strings.DataSourceTroubleDetails,
					sb.ToString(),
					item.TagLocator != null ? item.TagLocator.SavedHintPath + '.' + item.Attribute : 
						Resources.Strings.DataSourceTroubleDetailsNullReference);
				group.Troubles.Add(Trouble.Factory.Create(
					"DataSourceTrouble",
					string.Format(ObjectModel.HistoricalService.Resources.Strings.SelectedAttributeNotTrending, item.Attribute),
					string.Format(Resources.Strings.AttributeNotTrendingDescription, item.Name),
					details, services, item));
			}
		}
	}
}
