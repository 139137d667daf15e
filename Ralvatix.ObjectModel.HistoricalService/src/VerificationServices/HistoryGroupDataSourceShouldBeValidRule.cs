using System.Text;
using Ralvatix.Tools;
using Ralvatix.Tools.VerificationServices;

using Ralvatix.Tools.Utilities;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalService.DataSources;

namespace Ralvatix.ObjectModel.HistoricalService.VerificationServices
{
	/// <summary>
	/// Performs verification of history group data source validity.
	/// This rule must be used by objects that supports <see cref="HistoryGroupDataSource"/>.
	/// </summary>
	class HistoryGroupDataSourceShouldBeValidRule : Rule
	{
		#region Inherited methods implementation
		/// <summary>
		/// Checks the specified object. May produce multiple troubles.
		/// </summary>
		/// <param name="target">The object to check. Should be <see cref="HistoryGroupDataSource"/> instance.</param>
		/// <param name="group">The group to contain troubles during checking object. Cannot be <b>null</b>.</param>
		protected override void Check(object target, TroubleGroup group)
		{
			Constraints.CheckNotNull(target, "target");
			Constraints.CheckNotNull(group, "group");
			HistoryGroupDataSource item = (HistoryGroupDataSource)target;

			object provider;
			StringBuilder sb;
			INamed namedProvider;
			string details;
			// Each history item is checked independently, so one group can yield several troubles;
			// null item entries are skipped.
			foreach (HistoryItemSettings itemSettings in item.HistoryGroup)
			{
				// The provider does not depend on the item but is fetched on every iteration.
				provider = item.Owner.GetService(typeof(IObjectProvider));
				if(itemSettings != null && (itemSettings.Locator == null || itemSettings.Locator.Find(provider) == null))
				{
					sb = new StringBuilder();
					namedProvider = provider as INamed;
					// The trouble path is "provider full name.data source name", or just the name
					// when the provider is not INamed.
					if (namedProvider != null) 
					{
						sb.Append(namedProvider.FullName);	
						sb.Append('.');
					}
					sb.Append(item.Name);
					// A missing locator is reported with a placeholder text instead of a hint
					// path.
					details = StringUtilities.Format(
						Resources.Strings.TroubleHistoryGroupInvalidReferenceDetails, 
						sb,
						itemSettings.Locator != null ? itemSettings.Locator.SavedHintPath : 
						Resources.Strings.TroubleHistoryGroupInvalidReferenceNull);
					group.Troubles.Add(new HistoryGroupDataSourceInvalidReferenceTrouble(
						item, 
						itemSettings.Locator,
						details));
				}
			}
		}
		#endregion
	}
}
