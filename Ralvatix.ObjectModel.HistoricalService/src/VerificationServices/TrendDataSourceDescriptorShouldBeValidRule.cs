/*
 * Verification rule that checks whether a trend data source descriptor's tag locator still
 * resolves from its owner node. It tries the stored locator first, then its absolute form. When
 * only the absolute form resolves, it writes that form back to the descriptor, so a check can
 * change the descriptor as well as report on it.
 */
using System;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.DataSources;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.HistoricalService.VerificationServices
{
    internal class TrendDataSourceDescriptorShouldBeValidRule : Rule
    {
        protected override void Check(Object target, TroubleGroup group)
        {
            Constraints.CheckNotNull(target, "target");
            Constraints.CheckNotNull(group, "group");

            TrendDataSource2Descriptor desc = (TrendDataSource2Descriptor)target;
            TagDescriptorLocator tagLocator = desc.TagLocator;

            // A null locator goes straight to the trouble below, with an empty path.
            if (tagLocator != null)
            {
                // Resolution is always tried against the owner node, the same root for both
                // attempts.
                if (tagLocator.Find(desc.GetOnwnerNode()) != null)
                {
                    return;
                }

                // The converted locator replaces the local, so if this attempt also fails, the
                // trouble below shows the absolute form's hint path rather than the stored one.
                tagLocator = (TagDescriptorLocator)tagLocator.ConvertToAbsolute(desc.Owner);
                if (tagLocator.Find(desc.GetOnwnerNode()) != null)
                {
                    desc.TagLocator = tagLocator;
                    return;
                }
            }

            group.Troubles.Add(new DataSourceDescriptorTrouble(
                Strings.Trouble_DataSourceDescriptorLocator,
                Strings.Trouble_DataSourceDescriptorLocator_desc,
                StringUtilities.Format(
                    Strings.Trouble_DataSourceDescriptorLocator_details,
                    desc.Name,
                    tagLocator != null ? tagLocator.SavedHintPath : String.Empty),
                desc.Owner as IProjectItemBoundObject));
        }
    }
}
