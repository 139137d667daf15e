using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.SQLConnector.DataSources;
using Ralvatix.ObjectModel.SQLConnector.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.SQLConnector.VerificationService
{
    /// <summary>
	/// SqlConnectorDataSourceDescriptorShouldBeValidRule class.
	/// Checks that Connector property is pointed to a tree node containing a SQLConnector object.
	/// </summary>
	internal class SqlConnectorDataSourceDescriptorShouldBeValidRule : Rule
	{
		// override Check method
		/// <exclude />
		protected override void Check(object target, TroubleGroup group)
		{
			// get troubles
			Constraints.CheckNotNull(target, "target");
			// target must be a SqlConnectorDataSourceDescriptor; another type fails the cast
			// below.
			Constraints.CheckNotNull(group, "group");

			// convert target to needed type
			SqlConnectorDataSourceDescriptor dataSource = (SqlConnectorDataSourceDescriptor)target;

			// chech source
			ObjectTreeNodeLocator connectorLocator = dataSource.ConnectorLocator;
			// A trouble is raised both when no locator is set and when it no longer resolves from
			// the owner; the details then show an empty hint path for the missing locator.
			if ((connectorLocator == null) || (connectorLocator.Find(dataSource.Owner) == null))
			{
				group.Troubles.Add(new DataSourceDescriptorTrouble(Strings.Trouble_DataSourceDescriptorLocator,
					Strings.Trouble_DataSourceDescriptorLocator_desc,
					StringUtilities.Format(Strings.Trouble_DataSourceDescriptorLocator_details, dataSource.Name, (connectorLocator != null) ? connectorLocator.SavedHintPath : string.Empty),
					dataSource.Owner as IProjectItemBoundObject));
			}
		}
    }
}
