/*
 * Checks a SQL data group data source descriptor in two stages. First its locator is resolved
 * against the descriptor's owner to a tagged tree node holding a DataGroup; if any step fails, one
 * locator trouble is added and the check stops. Otherwise the group's DataTable is read, and any
 * exception becomes a SqlDataGroupTrouble owned by the data group, so its Fix can open that
 * group's editor.
 */
using System;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.SQLConnector.DataSources;
using Ralvatix.ObjectModel.SQLConnector.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.SQLConnector.VerificationService
{
    /// <summary>
    /// SqlDataGroupDataSourceDescriptorShouldBeValidRule class.
    /// Checks that DataGroup property is pointed to a tree node containing a DataGroup object
    /// and checks that a SQL query can be done for the data group.
    /// </summary>
    internal class SqlDataGroupDataSourceDescriptorShouldBeValidRule : Rule
    {
        // override Check method
        /// <exclude />
        protected override void Check(object target, TroubleGroup group)
        {
            // get troubles
            Constraints.CheckNotNull(target, "target");
            // Both arguments are checked before the cast below, so a null target fails here rather
            // than in the cast.
            Constraints.CheckNotNull(group, "group");

            // convert target to needed type
            SqlDataGroupDataSourceDescriptor dataSource = (SqlDataGroupDataSourceDescriptor)target;

            // Stays null unless the locator exists, resolves to a tagged node, and that node
            // stores a DataGroup.
            DataGroup dataGroup = null;

            // try get source container
            ObjectTreeNodeLocator dataGroupLocator = dataSource.DataGroupLocator;
            if (dataGroupLocator != null)
            {
                ITaggedObjectTreeNode dataGroupNode = dataGroupLocator.Find(dataSource.Owner) as ITaggedObjectTreeNode;
                if (dataGroupNode != null)
                {
                    dataGroup = dataGroupNode.StoredObject as DataGroup;
                }
            }

            // no container
            if (dataGroup == null)
            {
                group.Troubles.Add(new DataSourceDescriptorTrouble(Strings.Trouble_DataSourceDescriptorLocator,
                    Strings.Trouble_DataSourceDescriptorLocator_desc,
                    StringUtilities.Format(Strings.Trouble_DataSourceDescriptorLocator_details, dataSource.Name, (dataGroupLocator != null) ? dataGroupLocator.SavedHintPath : string.Empty),
                    dataSource.Owner as IProjectItemBoundObject));
                // Returning here means the query below only runs with a resolved group. It also
                // guarantees that dataGroupLocator is non-null past this point, which the details
                // text relies on.
                return;
            }

            // try make SQL query
            try
            {
                // Reading DataTable is what runs the query; the table is disposed at once because
                // only success or failure matters here.
                var table = dataGroup.DataTable;
                table.Dispose();
            }
            catch (Exception ex)
            {
                var named = dataSource.Owner as INamed;
                // With an INamed owner "Main" and a source "Orders", this yields "Main.Orders";
                // without an INamed owner it is just "Orders".
                var groupedName = named != null ? named.Name + "." + dataSource.Name : dataSource.Name;
                group.Troubles.Add(new SqlDataGroupTrouble(Strings.Trouble_SQLDataGroup,
                    Strings.Trouble_SQLDataGroup_desc,
                    StringUtilities.Format(Strings.Trouble_SQLDataGroup_details, groupedName,
                    dataGroupLocator.SavedHintPath,
                    ex.Message),
                    dataGroup));
            }
        }
    }
}
