/*
 * Gates the exporter feature under a license. GetLicensedParamsInfo and Check both use
 * CheckIfIsUsed to scan the open project for exporter objects. IsEnabled reads LicenseInformation,
 * which turns a base value of 1 into the localized "yes" string. Check throws a LicenseException
 * when an exporter is in use and that "yes" string is absent.
 */
using System;
using System.Globalization;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.HistoricalService.Export;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.HistoricalService
{
    class ExporterTagsLicense : LicenseBase
    {
        /// <summary>
        /// The same key is returned as ComponentName.
        /// </summary>
        private const string Key = "Exporter.Enabled";

        public override string ComponentName
        {
            get
            {
                return Key;
            }
        }
        public override string Description
        {
            get
            {
                return Resources.Strings.LicenseDescription;
            }
        }
        public override bool IsPublic
        {
            get
            {
                return true;
            }
        }
        public override string MaximumInDemo
        {
            get
            {

                // Demo mode allows one, formatted with the current UI culture.
                return (1).ToString(CultureInfo.CurrentUICulture);
            }
        }
        public override string LicenseInformation
        {
            get
            {
                // For example, a base value of "1" becomes the yes string, while "0" or any text
                // that is not a number is returned unchanged.
                var res = base.LicenseInformation;
                int val;
                if (int.TryParse(res, out val) && val == 1)
                {
                    return Resources.Strings.YesSmall;
                }
                return res;
            }
        }

        public static bool IsEnabled
        {
            get
            {
                // A new instance is built on every call, so the result follows the current base
                // license information. It is true only when LicenseInformation equals the yes
                // string exactly.
                var license = new ExporterTagsLicense();
                if (string.Equals(Resources.Strings.YesSmall, license.LicenseInformation))
                {
                    return true;
                }
                return false;
            }
        }
        public override string GetLicensedParamsInfo()
        {
            // With no open project, NotUsed is reported.
            var project = ProjectManaging.Project.Instance;
            if (project != null)
            {
                foreach (IProjectItem projectItem in project.ProjectItems)
                {
                    if (CheckIfIsUsed(projectItem))
                    {
                        return Resources.Strings.Used;
                    }
                }
            }
            return Resources.Strings.NotUsed;
        }
        protected override void Check()
        {
            // When licensed, the project is not scanned.
            if (IsEnabled)
            {
                return;
            }
            var project = ProjectManaging.Project.Instance;
            if (project == null)
            {
                return;
            }
            // The first project item that uses an exporter throws, and the items after it are not
            // checked.
            project.ProjectItems.ForEach(
                delegate(IProjectItem projectItem)
                {
                    if (CheckIfIsUsed(projectItem))
                    {
                        throw new LicenseException(string.Format(Resources.Strings.ExporterNotLicensed));
                    }
                });
            
        }

        /// <summary>
        /// keyValue and count are ignored, so the message is always the same.
        /// </summary>
        protected override string ConstructLicenseExceptionMessage(int keyValue, int count)
        {
            return  Resources.Strings.LicenseDisabled;
        }

        /// <summary>
        /// Only Normal items and TaggedObjectPrimaryTree trees are searched. The result is true at
        /// the first tagged node whose stored object is an ExporterBase.
        /// </summary>
        private  bool CheckIfIsUsed(IProjectItem projectItem)
        {
            if (projectItem.ProjectItemType == ProjectItemType.Normal)
            {
                foreach (var objTree in projectItem.ListObjectTrees)
                {
                    if (objTree is TaggedObjectPrimaryTree)
                    {
                        foreach (var node in objTree.NodeMap.Values)
                        {
                            var taggedObjTreeNode = node as ITaggedObjectTreeNode;
                            if (taggedObjTreeNode != null && taggedObjTreeNode.StoredObject is ExporterBase)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
