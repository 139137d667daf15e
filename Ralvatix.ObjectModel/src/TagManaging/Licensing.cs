/*
 * Enforces a licensed limit on the number of tags held by registered tag sources, and supplies a
 * modal property editor for choosing a tag descriptor type. TagsSourcesLicense counts tags by
 * summing each registered source's own count, then checks a requested addition against the trial
 * maximum or the registration value for the component. ClientTagsSourcesLicense compares against a
 * registration value read once in its constructor. TagDescriptorTypeLocatorEditor shows a
 * selection dialog, writes a new absolute locator into every writable TagDescriptor owner whose
 * locator changes, and asks a history service to update that tag's pens.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;
using System.Linq;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.TagManaging
{
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using Ralvatix.ObjectModel.Binding;

    public class TagsSourcesLicense: LicenseBase
    {
        /// <summary>
        /// Trial cap, exposed as a string through MaximumInDemo and parsed back to an integer in
        /// Check.
        /// </summary>
        private const int AllowedMaximumInDemo = 10000;
        #region Constants

        public const string TagsSection = "Tags.Count";

        #endregion

        #region Properties

        public override string ComponentName => TagsSection;

        public override string Description => Strings.TagsLicenseDescription;

        public override bool IsPublic => true;

        public override string MaximumInDemo => AllowedMaximumInDemo.ToString(CultureInfo.CurrentUICulture);

        #endregion

        #region Public members

        /// <summary>
        /// Reads the current registered tag source types on every call and sums their tag counts,
        /// so the result reflects sources present at call time.
        /// </summary>
        protected override int Count()
        {
            var tagSourceTypes = TagsSourceRegistrator.GetTypesList();

            return GetTagsCount(tagSourceTypes);
        }

        public override string GetLicensedParamsInfo()
        {
            var tagsCount = Count();
            return tagsCount.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// CheckEnabled runs first so an override can reject the call before any counting;
        /// checkedCount is the number of tags about to be added.
        /// </summary>
        public override void Check(int checkedCount)
        {
            CheckEnabled();

            var tagsCount = Count();
            // TagsSourcesLicense does not implement ITagSourceLicense itself, so only a derived
            // type that does takes this branch; all others defer to the base check.
            if (this is ITagSourceLicense) //if additional tag provider module is licensed
            {
                var tagsSource = this as ITagSourceLicense;
                if (ApplicationHost.Instance.RegistrationInformation.IsTrial)
                {
                    int demoCount;
                    // If parsing fails, demoCount stays 0 and any positive total throws.
                    int.TryParse(MaximumInDemo, out demoCount);
                    // Example: 9995 existing tags plus 10 requested gives 10005, which exceeds
                    // 10000 and throws.
                    if (tagsCount + checkedCount > demoCount)
                    {
                        throw new Ralvatix.Tools.Security.LicenseException(ConstructLicenseExceptionMessage(demoCount, tagsCount + checkedCount));
                    }
                }
                else
                {
                    // Convert.ToInt32 yields 0 for a null string and throws FormatException for
                    // non-numeric text.
                    var tagsCountValue = Convert.ToInt32(ApplicationHost.Instance.RegistrationInformation.Value(ComponentName));
                    // ComponentName may be overridden, so this module's own entry only gates the
                    // check, while the limit itself comes from the shared Tags.Count entry.
                    if (tagsCountValue > 0 && tagsSource.IsAdditionalModule)
                    {
                        //get current value in registration info
                        var currentTagsCountValue = Convert.ToInt32(ApplicationHost.Instance.RegistrationInformation.Value(TagsSection));
                        if (tagsCount + checkedCount > currentTagsCountValue)
                            throw new Ralvatix.Tools.Security.LicenseException(StringUtilities.Format(Strings.MaximumAllowedFeatures,
                                                                              Strings.TagsLicenseDescription,
                                                                              currentTagsCountValue, tagsCount + checkedCount));
                    }
                    else if (tagsCountValue == 0 && tagsSource.IsAdditionalModule)
                    {
                        // A zero entry means the module is not licensed, which is an error only if
                        // the module already owns tags. Negative entries and non-additional
                        // modules pass with no check.
                        var moduleTagsCount = tagsSource.GetOwnTagsCount();
                        if (moduleTagsCount>0)
                            throw new Ralvatix.Tools.Security.LicenseException(StringUtilities.Format(Strings.ComnponentIsNotAllowedFeatures, ComponentName));
                    }
                }
            }
            else
            {
                base.Check(checkedCount);
            }
        }

        #endregion 

        #region Non-public members
        /// <summary>
        /// Returns 0 for a null or empty collection. Each entry is charged to the first entry whose
        /// key is the same type or a base type of it, so a derived type listed after its base is
        /// counted through the base's license.
        /// </summary>
        private static int GetTagsCount(ICollection<KeyValuePair<Type, ITagSourceLicense>> tagSourceTypes)
        { 
            var tagsCount = 0;
            if (tagSourceTypes != null && tagSourceTypes.Count > 0)
            {
                foreach (var datatype in tagSourceTypes)
                {
                    var curType = datatype.Key;
                    var tagsSourceLicense = tagSourceTypes.FirstOrDefault(item => item.Key.IsAssignableFrom(curType)).Value;
                    tagsCount += tagsSourceLicense.GetOwnTagsCount();
                }
            }
            return tagsCount;
        }

        /// <summary>
        /// Empty hook; overrides may throw to block the check.
        /// </summary>
        protected virtual void CheckEnabled()
        {
        }


        #endregion  
    }
    
    public class ClientTagsSourcesLicense : TagsSourcesLicense
    {
        /// <summary>
        /// Parsed once from the registration information passed to the constructor; stays 0 if the
        /// entry is missing or not a number.
        /// </summary>
        private readonly int m_Value;
        public ClientTagsSourcesLicense(RegistrationInformation reginfo)
        {
            Constraints.CheckNotNull(reginfo, "reginfo");//do not proccess null argument

            var strValue = reginfo.Value(ComponentName);
            int.TryParse(strValue, out m_Value);
        }
        /// <summary>
        /// Unlike the base check, the cached value is the limit, and the current maximum only
        /// decides whether counting is needed at all.
        /// </summary>
        public override void Check(int checkedCount)
        {
            var casheLicenseCount = m_Value;
            int maximumCount;
            if (ApplicationHost.Instance.RegistrationInformation.IsTrial)
            {
                // On parse failure maximumCount is 0, so any non-negative cached plus checked
                // count returns early.
                int.TryParse(MaximumInDemo, out maximumCount);
            }
            else
            {
                int.TryParse(ApplicationHost.Instance.RegistrationInformation.Value(ComponentName), out maximumCount);
            }

            // if cashed license count + checkes count >= allowed license count
            // we don't need to increase license load 
            if (casheLicenseCount + checkedCount >= maximumCount)
            {
                return;
            }

            // Example: cached 500, maximum 1000, checked 10. Since 510 is below 1000, tags are
            // counted; 480 existing gives 490, which is allowed, while 495 gives 505 and throws.
            var totalCount = checkedCount + Count();
            if (totalCount <= casheLicenseCount)
            {
                return;
            }

            throw new Ralvatix.Tools.Security.LicenseException(ConstructLicenseExceptionMessage(casheLicenseCount, totalCount));
        }
    }
    public class TagDescriptorTypeLocatorEditor : LocatorEditor
    {
        #region Implementation of UITypeEditor

        /// <summary>
        /// Always returns the incoming value unchanged; the edit happens as a side effect on the
        /// owning TagDescriptor objects.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            //Get TagsGroups owner objects. If owners collection is empty return unchanged value.
            var propertyOwners = TypeDescriptorContextHelpers.GetPropertyOwners(context);
            if (propertyOwners == null)
            {
                return value;
            }

            //Check whether at least one tags group is not read-only. If all tags groups are read-only 
            //return unchanged value.
            var isNotReadOnlyExists = (from _editedItem in propertyOwners
                                       select _editedItem as TagDescriptor into tag
                                       where tag != null
                                       select tag).Any(tag => !tag.IsReadOnly);
            if (!isNotReadOnlyExists)
            {
                return value;
            }

            // Open the form for selecting tags group 
            using (var form = new PeekProjectElementForm())
            {
                // No multiselect 
                form.IsMultySelect = false;

                form.Text = Strings.SelectTagDescriptorType;
                form.CurrentPeekStyle = PeekStyle.PeekFromLibrary;
                // Restricts the dialog to TagDescriptorType nodes, which the cast below relies on.
                form.SetTypesToSelect(new [] { typeof(TagDescriptorType) });

                if (form.ShowDialog() == DialogResult.OK)
                {
                    // The cast throws if the selection is not a TagDescriptorTypeTreeNode.
                    var typeNode = (TagDescriptorTypeTreeNode)form.SelectedItem;
                    //Set the selected locator in all owners (if they are tags groups and have not read-only state)
                    foreach (var propertyOwner in propertyOwners)
                    {
                        var tag = propertyOwner as TagDescriptor;
                        if (tag != null && !tag.IsReadOnly)
                        {
                            // A separate locator is built for each tag from the same selected
                            // node.
                            var newLocator = ObjectTreeNodeLocator.Create(typeNode, null, PathType.Absolute);
                            var oldLocator = tag.TagDescriptorTypeLocator;
                            tag.TagDescriptorTypeLocator = newLocator;
                            // When the assignment leaves a tag's locator equal to its old value,
                            // that tag is skipped and the remaining owners are still processed.
                            if (tag.TagDescriptorTypeLocator.Equals(oldLocator))
                            {
                                continue;
                            }

                            // The service is looked up again for each changed tag.
                            var historyService = HistoricalServicesRegistrator.GetHistoricalServiceHelper(typeof(ITagDescriptorTypeLocatorChange)) as ITagDescriptorTypeLocatorChange;
                            // Without the history service, pens are not updated; the remaining
                            // owners are still processed.
                            if (historyService != null)
                            {
                                historyService.UpdatePens(tag);
                            }
                        }
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Gets the editor style used by the EditValue method.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <returns>
        /// A UITypeEditorEditStyle that indicates the style of editor used by EditValue.
        /// </returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
        #endregion
    }
}
