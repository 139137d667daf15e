/*
 * Checks that every tag locator in a TagGroupDataSource2Descriptor's tag group resolves against
 * the descriptor's owner. Each locator that is null or finds nothing adds its own
 * DataSourceDescriptorTrouble, so three broken entries give three troubles.
 */
using Ralvatix.ObjectModel.DataSources;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.VerificationServices
{
	internal class TagGroupDataSourceDescriptorShouldBeValidRule :
		Rule
	{
		#region Overrides of Rule

		/// <summary>
		/// Method checks script module
		/// </summary>
		/// <param name="target">
		/// Object to check.
		/// </param>
		/// <param name="group">
		/// The group.
		/// </param>
		protected override void Check(object target, TroubleGroup group)
		{
			Constraints.CheckNotNull(target, "target");
			Constraints.CheckNotNull(group, "group");
			// A target of any other type throws InvalidCastException here.
			var tgdsd =
				(TagGroupDataSource2Descriptor)target;
			foreach (Binding.TagDescriptorLocator tdl in tgdsd.TagGroup)
			{
				if (tdl == null || tdl.Find(tgdsd.Owner) == null)
				{
					// The details hold the descriptor name and the locator's saved hint path,
					// which is an empty string for a null locator. The owner is passed through an
					// "as" cast, so it becomes null when the owner is not an
					// IProjectItemBoundObject.
					group.Troubles.Add(
						new DataSourceDescriptorTrouble(
							Strings.Trouble_DataSourceDescriptorLocator,
							Strings.Trouble_DataSourceDescriptorLocator_desc,
							StringUtilities.Format(
							Strings.Trouble_ArgumentReference_details, 
							tgdsd.Name,
							tdl != null ? tdl.SavedHintPath : string.Empty),
							tgdsd.Owner as ProjectManaging.IProjectItemBoundObject)
						);
				}
			}
		}

		#endregion
	}
}
