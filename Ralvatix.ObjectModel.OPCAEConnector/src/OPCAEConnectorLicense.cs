/*
 * Defines the license component for the OPC AE connector. It reports the component name,
 * description and a demo maximum of 1, and turns a base license value of 1 into a yes string.
 * IsEnabled compares against that string. GetLicensedParamsInfo and Check both scan the current
 * project's items with CheckIfIsUsed. That method looks for an OPCAEConnectorObject stored in a
 * tagged node of a primary tree, in normal items only. Check throws a LicenseException only when
 * the license is not enabled and a connector object is present.
 */
using System.Globalization;
using Ralvatix.ObjectModel.OPCAEConnector.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Security;

namespace Ralvatix.ObjectModel.OPCAEConnector
{
    internal class OPCAEConnectorLicense : LicenseBase
    {
        // Fields
        public static readonly string OPCAETagsSection = "OPCAEConnector.Enabled";
        /// <summary>
        /// The demo limit of one is exposed as culture-formatted text through MaximumInDemo.
        /// </summary>
        private const int m_allowedMaximumInDemo = 1;
        
        // Properties
        public override string ComponentName
        {
            get { return OPCAETagsSection; }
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
            get { return m_allowedMaximumInDemo.ToString(CultureInfo.CurrentUICulture); }
        }

        public override string LicenseInformation
        {
            get
            {
                string information = base.LicenseInformation;
                int value;
                // Example: a base value of "1" becomes Strings.YesSmall; "0" or any non-numeric
                // text is returned unchanged.
                if (int.TryParse(information, out value) && value == 1)
                {
                    return Strings.YesSmall;
                }
                return information;
            }
        }

        public static bool IsEnabled
        {
            // A new instance is built on each read, so the result follows the current base value.
            // It is true when the license information equals YesSmall, for example when the base
            // value parses to 1.
            get { return string.Equals(Strings.YesSmall, new OPCAEConnectorLicense().LicenseInformation); }
        }
        
        // Methods
        public override string GetLicensedParamsInfo()
        {
            Project project = Project.Instance;
            // With no open project the report is NotUsed; otherwise the loop stops at the first
            // item that uses the connector.
            if (project != null)
            {
                foreach (IProjectItem projectItem in project.ProjectItems)
                {
                    if (CheckIfIsUsed(projectItem))
                    {
                        return Strings.Used;
                    }
                }
            }
            return Strings.NotUsed;
        }

        protected override void Check()
        {
            // An enabled license skips the scan, and having no project passes as well.
            if (IsEnabled)
            {
                return;
            }
            Project project = Project.Instance;
            if (project == null)
            {
                return;
            }
            project.ProjectItems.ForEach(projectItem =>
            {
                if (CheckIfIsUsed(projectItem))
                {
                    // The exception ends the ForEach at the first item that contains a connector
                    // object.
                    throw new LicenseException(string.Format(Strings.OPCAEConnectorNotLicensed));
                }
            });
        }

        /// <summary>
        /// keyValue and count are ignored, so every exception built this way carries the same
        /// message.
        /// </summary>
        protected override string ConstructLicenseExceptionMessage(int keyValue, int count)
        {
            return Strings.LicenseDisabled;
        }

        private bool CheckIfIsUsed(IProjectItem projectItem)
        {
            // Items that are not Normal count as unused.
            if (projectItem.ProjectItemType == ProjectItemType.Normal)
            {
                foreach (ObjectTree tree in projectItem.ListObjectTrees)
                {
                    if (tree is TaggedObjectPrimaryTree)
                    {
                        foreach (object node in tree.NodeMap.Values)
                        {
                            // Each node-map value is cast to ObjectTreeNode, and nodes that do not
                            // implement ITaggedObjectTreeNode are skipped.
                            ITaggedObjectTreeNode taggedNode = (ObjectTreeNode)node as ITaggedObjectTreeNode;
                            if (taggedNode != null && ((ITreeNode)taggedNode).StoredObject is OPCAEConnectorObject)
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
