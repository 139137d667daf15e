/*
 * Checks that a tag attribute data source points at an existing tagged object, tag and attributes,
 * and adds a trouble to the group at the first level that fails. It gets the object provider from
 * the data source owner's services, finds the tagged object node through the base locator, then
 * the tag descriptor through the tag locator, then looks up each attribute name by index. Every
 * trouble has the category "DataSourceTrouble", a title and description built from resource
 * strings, and a details text with the display name and a saved hint path.
 */
using System;
using System.Text;
using Ralvatix.ObjectModel.DataSources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

using Strings = Ralvatix.ObjectModel.Resources.Strings;

namespace Ralvatix.ObjectModel.VerificationServices
{
    class TagAttributeDataSourceShouldBeValidRule : Rule
    {
        /// <summary>
        /// Reports a missing tagged object, then a missing tag, then each attribute name not found
        /// on the tag, as separate troubles.
        /// </summary>
        protected override void Check(Object target, TroubleGroup group)
        {
            // A null target also fails this cast, so it throws the same ArgumentException.
            var tagdds = target as TagAttributeDataSource;
            if (tagdds == null)
            {
                throw new ArgumentException(Strings.ArgumentMismatchExpectedType);
            }
            // Troubles refer to the owner's external services object and to the data source
            // itself.
            object owner = tagdds.Owner.ExternalServices;
            object objectProvider = tagdds.Owner.GetService(typeof(IObjectProvider));

            // Builds the display name, prefixed by the provider's full name when it has one.
            StringBuilder sb = new StringBuilder();
            // For example, a provider full name "Plant" and a data source name "Level" give
            // "Plant.Level"; a provider that is not INamed leaves just "Level".
            INamed named = objectProvider as INamed;
            if (named != null)
            {
                sb.Append (named.FullName);
                sb.Append(".");
            }
            sb.Append(tagdds.Name);
            // Finding the tagged object node first separates a missing object from a missing tag
            // on an existing object.
            ITaggedObjectTreeNode node = tagdds.TagLocator != null
                ? tagdds.TagLocator.BaseLocator.Find(objectProvider) as ITaggedObjectTreeNode
                : null;
            
            if (node == null)
            {
                // In this branch the hint path comes from the object locator, not the tag locator,
                // because the object itself was not found.
                String details = StringUtilities.Format(Strings.DataSourceTroubleDetails, sb.ToString(),
                    tagdds.TagLocator != null
                        ? tagdds.TagLocator.ObjectLocator.SavedHintPath
                        : Strings.DataSourceTroubleDetailsNullReference);

                // Without a TagLocator the title is formatted with a null tag descriptor name.
                group.Troubles.Add(Trouble.Factory.Create(
                                       "DataSourceTrouble",
                                       String.Format(Strings.TaggedObjectNotFound,
                                                     tagdds.TagLocator != null ? tagdds.TagLocator.TagDescriptorName : null),
                                       String.Format(Strings.TaggedObjectNotFoundDescription, tagdds.Name),
                                       details, owner, tagdds));
            }
            else
            {
                // The node is non-null only when TagLocator exists, so TagLocator is used here
                // without a check, and the null checks in this branch's details never pick the
                // fallback text.
                TagDescriptor tag = tagdds.TagLocator.Find(objectProvider) as TagDescriptor;
                if (tag == null)
                {
                    // Here the details use the tag locator's own hint path, so the message points
                    // at the missing tag.
                    String details = StringUtilities.Format(Strings.DataSourceTroubleDetails, sb.ToString(),
                        tagdds.TagLocator != null ? tagdds.TagLocator.SavedHintPath : Strings.DataSourceTroubleDetailsNullReference);

                    group.Troubles.Add(Trouble.Factory.Create(
                                           "DataSourceTrouble",
                                           String.Format(Strings.NotFoundTag,
                                                         tagdds.TagLocator.TagDescriptorName),
                                           String.Format(Strings.NotFoundTagDescription, tagdds.Name),
                                           details,
                                           owner,
                                           tagdds));
                }
                else
                {
                    // With no attribute names this loop adds nothing, and the data source passes
                    // the check.
                    foreach (String attrname in tagdds.AttributeNames)
                    {
                        int attrindex = tag.AttributeDescriptors.IndexByName(attrname);
                        // IndexByName gives a negative index for an unknown name; each such
                        // attribute adds its own trouble.
                        if (attrindex < 0)
                        {
                            // The attribute name is appended to the hint path, e.g. "Plant.Pump"
                            // and "Speed" give "Plant.Pump.Speed".
                            String details = StringUtilities.Format(Strings.DataSourceTroubleDetails, sb.ToString(),
                                tagdds.TagLocator != null ? tagdds.TagLocator.SavedHintPath + '.' + attrname : Strings.DataSourceTroubleDetailsNullReference);

                            group.Troubles.Add(Trouble.Factory.Create(
                                                   "DataSourceTrouble",
                                                   String.Format(Strings.NotFoundAttributeInTag, attrname),
                                                   String.Format(Strings.NotFoundAttributeInTagDescription, tagdds.Name),
                                                   details,
                                                   owner,
                                                   tagdds));
                        }
                    }
                }
            }
        }
    }
}
