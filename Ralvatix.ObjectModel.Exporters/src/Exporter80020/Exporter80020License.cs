/*
 * Decides whether the 80020 exporter component is licensed, and rejects a project that uses it
 * without a license. LicenseInformation reads the registration value for the component, or the
 * demo maximum of one in a trial. It yields the "yes" string only when that value parses as
 * exactly 1, and IsEnabled compares against that string. Check and GetLicensedParamsInfo both scan
 * the current project's items through CheckIfIsUsed, which looks for a stored exporter object in a
 * primary tagged tree.
 */
using System;
using System.Linq;
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Security;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.Exporters.Exporter80020
{
    internal sealed class Exporter80020License : LicenseBase
    {
        #region Private data
        private const string Key = "Exporter80020.Enabled";
        #endregion
        #region Overriden properties
        public override string ComponentName
        {
            get { return Key; }
        }
        public override string Description
        {
            get { return Strings.LicenseDescription; }
        }
        public override bool IsPublic
        {
            get { return true; }
        }
        public override string MaximumInDemo
        {
            get
            {
                // LicenseInformation reads this value back with int.TryParse, so a trial resolves
                // to 1 and counts as licensed.
                return 1.ToString(System.Globalization.CultureInfo.CurrentUICulture);
            }
        }
        public override string LicenseInformation
        {
            get
            {
                string key = MaximumInDemo;
                if (!ApplicationHost.Instance.RegistrationInformation.IsTrial)
                    key = ApplicationHost.Instance.RegistrationInformation.Value(ComponentName);

                // A registration with no value for this component counts as unlicensed.
                if (string.IsNullOrEmpty(key))
                    return Strings.NotUsed;

                int num;
                // Only exactly 1 enables the component: a value of "0" or "2", or non-numeric
                // text, yields NotUsed.
                if (int.TryParse(key, out num) && num == 1)
                    return Strings.YesSmall;
                return Strings.NotUsed;
            }
        }

        public override string GetLicensedParamsInfo()
        {
            var project = Project.Instance;
            if (project == null)
                return Strings.NotUsed;

            foreach (IProjectItem item in project.ProjectItems)
            {
                if (CheckIfIsUsed(item))
                    return Strings.Used;
            }

            return Strings.NotUsed;
        }
        protected override void Check()
        {
            // A licensed installation skips the project scan entirely.
            if (IsEnabled == true)
                return;

            var project = Project.Instance;
            if (project == null)
                return;

            // The first item found using the exporter throws, which also ends the walk over the
            // remaining items.
            project.ProjectItems.ForEach(item =>
            {
                if (CheckIfIsUsed(item))
                    throw new LicenseException(Strings.Exporter80020_NotLicensed);
            });
        }
        protected override string ConstructLicenseExceptionMessage(int keyValue, int count)
        {
            // keyValue and count are ignored, so the message is always the same fixed text.
            return Strings.Exporter_NotLicensed;
        }
        #endregion
        #region Public properties
        public static bool IsEnabled
        {
            get
            {
                // Builds a fresh instance on each call, so the registration is read again every
                // time.
                bool result = string.Equals(Strings.YesSmall, new Exporter80020License().LicenseInformation);
                return result;
            }
        }
        #endregion

        #region Private methods
        private static bool CheckIfIsUsed(IProjectItem projectItem)
        {
            // Only normal (object) items are searched, and only their primary tagged trees, for a node
            // storing an export object.
            if (projectItem.ProjectItemType == ProjectItemType.Normal)
            {
                // Any stops at the first matching node of the first matching tree.
                return projectItem.ListObjectTrees
                            .OfType<TaggedObjectPrimaryTree>()
                            .Any(tree => tree.NodeMap.Values
                                            .OfType<ITaggedObjectTreeNode>()
                                            .Any(node => node.StoredObject is Exporter80020Object));
            }
            return false;
        }
        #endregion
    }
}
