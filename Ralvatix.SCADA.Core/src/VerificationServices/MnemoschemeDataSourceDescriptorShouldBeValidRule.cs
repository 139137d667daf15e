/*
 * Adds one trouble when a mnemoscheme data-source descriptor has no locator, or has one that finds
 * nothing when resolved from the descriptor's owner. The trouble is bound to the owner as an
 * IProjectItemBoundObject.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.SCADA.Core.VerificationServices
{
    internal class MnemoschemeDataSourceDescriptorShouldBeValidRule : Rule
    {
        protected override void Check(object target, TroubleGroup group)
        {
            Constraints.CheckNotNull(target, nameof(target));
            Constraints.CheckNotNull(group, nameof(group));

            // A hard cast: any other non-null target type throws InvalidCastException.
            var descriptor = (DataSources.MnemoschemeDataSource2Descriptor)target;
            var locator = descriptor.MnemoschemeLocator;
            // A missing locator and an unresolved one are reported the same way. In the missing
            // case the details use an empty hint path.
            if (locator == null || locator.Find(descriptor.Owner) == null)
            {
                group.Troubles.Add(new DataSourceDescriptorTrouble(
                    Resources.Strings.Trouble_DataSourceDescriptorLocator,
                    Resources.Strings.Trouble_DataSourceDescriptorLocator_desc,
                    Resources.Strings.Trouble_ArgumentReference_details.Format(
                        descriptor.Name,
                        (locator != null) ? locator.SavedHintPath : string.Empty),
                    descriptor.Owner as IProjectItemBoundObject));
            }
        }
    }
}
