/*
 * Gates the use of SQL connectors in the open project behind a license key. The base license value
 * is read as the yes string when it parses as the integer 1, and IsEnabled checks a fresh instance
 * for that string. The usage report and Check both walk the project items through CheckIfIsUsed,
 * which looks for an SQLConnector stored in a tagged node of a primary tree inside a normal item.
 * Check throws once such a connector is found while the license is off.
 */
using System;
using System.Globalization;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Synchronization;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.SQLConnector.Resources;

namespace Ralvatix.ObjectModel.SQLConnector.LicenseRestrictions
{
    class SQLConnectorsLicense : LicenseBase
    {
        public override string ComponentName
        {
            get { return Key; }
        }

        private const string Key = "SQLConnector.Enabled";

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
            get { return 1.ToString(CultureInfo.CurrentUICulture); }
        }

        public override string LicenseInformation
        {
            get
            {
                // Text such as "01" also parses to 1 and reads as yes; any other text, including a
                // non-number, is returned unchanged.
                string str = base.LicenseInformation;
                int res;
                if (int.TryParse(str, out res) && res == 1)
                    return Strings.YesSmall;
                return str;
            }
        }


        public static bool IsEnabled
        {
            get
            {
                // A new instance is built on each read, so nothing is cached between calls.
                if (string.Equals(Strings.YesSmall,new SQLConnectorsLicense().LicenseInformation))
                    return true;
                return false;
            }
        }

        public override string GetLicensedParamsInfo()
        {
            Project project = Project.Instance;
            // With no open project nothing can use a connector, so it is reported as not used.
            if (project == null)
                return Strings.NotUsed;
            foreach (IProjectItem item in project.ProjectItems)
            {
                bool used = CheckIfIsUsed(item);
                if (used) return Strings.Used;
            }
            return Strings.NotUsed;
        }

        protected override void Check()
        {
            // An enabled license skips the scan, and with no project there is nothing to check.
            if (IsEnabled)
                return;
            Project project = Project.Instance;
            if(project == null) return;
            project.ProjectItems.ForEach(delegate(IProjectItem projectItem)
                { 
                    bool used = CheckIfIsUsed(projectItem);
                    if (used)
                        throw new LicenseException(
                            string.Format(Strings.SQLConnectorNotLicensed));
                });
        }

        /// <summary>
        /// keyValue and count are ignored, so the message is the same for every failure.
        /// </summary>
        protected override string ConstructLicenseExceptionMessage(int keyValue, int count)
        {
            return Strings.LicenseDisabled;
        }

        private bool CheckIfIsUsed(IProjectItem projectItem)
        {
            // Only normal items are scanned, and the first matching node ends the search.
            if (projectItem.ProjectItemType == ProjectItemType.Normal)
                foreach (ObjectTree objectTree in projectItem.ListObjectTrees)
                    if (objectTree is TaggedObjectPrimaryTree)
                        foreach (ObjectTreeNode node in objectTree.NodeMap.Values)
                        {
                            if (node is ITaggedObjectTreeNode)
                            {
                                ITaggedObjectTreeNode taggedObject = (ITaggedObjectTreeNode)node;
                                if (taggedObject.StoredObject is SQLConnector)
                                    return (true);
                            }
                        }
            return false;
        }
    }
}
