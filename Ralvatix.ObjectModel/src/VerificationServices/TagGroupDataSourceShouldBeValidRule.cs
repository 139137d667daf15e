/*
 * Verification rule for tag-group data sources. Each locator in the group is resolved through the
 * owner's IObjectProvider, and a trouble is added for every locator that is null or finds nothing.
 * The details text names the data source, prefixed by the provider's full name when the provider
 * is INamed. It also shows the locator's saved hint path, or a null marker for a missing locator.
 */
using System.Text;
using Ralvatix.ObjectModel.DataSources;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;
using Strings = Ralvatix.ObjectModel.Resources.Strings;

namespace Ralvatix.ObjectModel.VerificationServices
{
    class TagGroupDataSourceShouldBeValidRule : Rule
    {
        #region Overrides of Rule

        /// <summary>
        /// правило проверки Источника данных DataSource с типом данны TagGroup
        /// </summary>
        protected override void Check(object target, TroubleGroup group)
        {
            #region Contracts
            Constraints.CheckNotNull(target, "target");
            Constraints.CheckNotNull(group, "group");            
            #endregion

            // The cast throws for any other target, so the rule applies only to TagGroupDataSource
            // objects.
            TagGroupDataSource data_ref = (TagGroupDataSource)target;
            
            foreach (ObjectModel.Binding.TagDescriptorLocator l in data_ref.TagGroup)
            {
                // The same provider both resolves the locator and supplies the name prefix.
                object objectProvider = data_ref.Owner.GetService(typeof(IObjectProvider));
                if (l == null || l.Find(objectProvider) == null)
                {
                    StringBuilder sb = new StringBuilder();
                    INamed named = objectProvider as INamed;
                    if (named != null)
                    {
                        sb.Append(named.FullName);
                        sb.Append(".");
                    }
                    sb.Append(data_ref.Name);

                    string details = StringUtilities.Format(Strings.TroubleTagGroupInvalidTagReferenceDetails, sb.ToString(),
                                                             l != null ? l.SavedHintPath : Strings.TroubleTagGroupInvalidTagReferenceNull );

                    // One trouble is added per bad locator, so two broken references produce two
                    // troubles.
                    group.Troubles.Add(new TagGroupDataSourceTagDescriptorLocatorTrouble(data_ref, l, details ));
                }
            }
        }
        #endregion
    }
}
