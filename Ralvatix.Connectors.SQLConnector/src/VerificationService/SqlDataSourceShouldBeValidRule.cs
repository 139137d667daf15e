/*
 * Reports a "DataSourceTrouble" when an SqlDataSource cannot be resolved to a DataGroup. The
 * source's tree-node locator is searched with the owner's object provider. A missing node, or a
 * node storing something other than a DataGroup, adds one trouble to the group. The details
 * combine the source's qualified name with the locator's saved hint path, or with a fixed message
 * when there is no locator.
 */
using System.Text;

using Ralvatix.Connectors.SQLConnector.DataSources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.Utilities.Localization;

namespace Ralvatix.Connectors.SQLConnector.VerificationService
{
	[LS(LocalizeRef.Allowed)]
	internal class SqlDataSourceShouldBeValidRule : Rule
    {
		protected override void Check(object target, TroubleGroup group)
        {
			Constraints.CheckNotNull(target,"target");
			Constraints.CheckNotNull(group,"group");

		    // Any other target type makes this cast throw.
		    SqlDataSource component = (SqlDataSource) target;
			object applicationModel = component.Owner.ExternalServices;
            object provider = component.Owner.GetService(typeof(IObjectProvider));
            StringBuilder buf = new StringBuilder();
			INamed fullName = provider as INamed;
			if(fullName != null)
			{
				// For example, provider full name "Project.Connector" and source "Orders" give
				// "Project.Connector.Orders"; without an INamed provider only "Orders" remains.
				buf.Append(fullName.FullName);
				buf.Append(".");
			}
			buf.Append(component.Name);

		    ITreeNode ownerNode = component.TreeNodeLocator != null ? component.TreeNodeLocator.Find(provider) as ITreeNode : null;
            if (ownerNode == null || !(ownerNode.StoredObject is DataGroup)) // Data group was not found from the specified path
			{
				string hintPath;
				if(component.TreeNodeLocator != null)
				{
					hintPath = component.TreeNodeLocator.BaseLocator.SavedHintPath;
				}
				else
				{
					hintPath = Resources.Strings.DataSourceTroubleDetailsNullReference;
				}
				string details = StringUtilities.Format(Resources.Strings.DataSourceTroubleDetails, buf.ToString(), hintPath);
                group.Troubles.Add(Trouble.Factory.Create("DataSourceTrouble", 
					Resources.Strings.NotFounDataGroup,
					string.Format(Resources.Strings.NotFounDataGroupDescription, component.Name),
					details,
					applicationModel,
					component));
			} 
		}
	}
}
