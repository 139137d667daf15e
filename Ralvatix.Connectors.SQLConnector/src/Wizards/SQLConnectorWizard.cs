/*
 * Creates SQLConnector objects as children of primary nodes in a tagged object tree. The
 * single-item Activate checks its arguments, then calls AddItem, and traces a LicenseException as
 * a warning instead of letting it escape. The template Activate hands the work to
 * TemplateSupportWizardHelper, which calls back GetOwnerItemsNames and AddItem for each item.
 * AddItem creates the connector, wraps it in a node built by the tree, and returns it.
 */
using System;

using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.DataSources;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools;
using Ralvatix.Connectors.SQLConnector.Resources;
using Ralvatix.Connectors.SQLConnector.DataAccess;

namespace Ralvatix.Connectors.SQLConnector.Wizards
{
	public class SQLConnectorWizard : NewTaggedObjectWizard
	{
		public SQLConnectorWizard()
		{
			LoadIcon(LR.GetIcon("SQLConnector.ico"));
			MaxQuantity = 100;
		}

		#region Overridings

		public override string Category
		{
			get
			{
				return Strings.SQLConnector_category;
			}
		}

		public override string Description
		{
			get
			{
				return Strings.SQLConnector_description;
			}
		}

		public override bool IsDefault
		{
			get
			{
				return false;
			}
		}

		public override bool IsValidParentAndChild(ObjectTreeNode futureParent)
		{
			// Any other node type, including null, gives false.
			return futureParent is TaggedObjectPrimaryTreeNode;
		}

		public override void Activate(string name, ObjectTreeNode parentNode)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name", Strings.ArgumentNull);
			}
			if (name.Length == 0)
			{
				throw new ArgumentEmptyException("name", Strings.NameEmpty);
			}
			if (parentNode == null)
			{
				throw new ArgumentNullException("parentNode", Strings.ArgumentNull);
			}

			try
			{
				AddItem(name, parentNode);
			}
			catch (LicenseException exception)
			{
				// The exception is swallowed here, so the caller sees no error.
				Log.TraceWarning(SQLConnector.Trace, exception);
			}
		}

		public override void Activate(string name, object parentObject, int quantity, Template template)
		{
			Constraints.CheckNotNullOrEmpty(name, "name");
			Constraints.CheckNotNull(parentObject, "parentObject");
			Constraints.CheckNotNull(template, "template");

			TemplateSupportWizardHelper templateHelper = new TemplateSupportWizardHelper();

			// A quantity of zero creates nothing.
			if (quantity != 0 && template != null)
			{
				string createMessage = Strings.CreatingSQLConnectors;
				string progressMessage = Strings.CreatingSQLConneсtor;
				string errorMessage = Strings.CreatingSQLConnectorsErrorBadTemplate;
				// A parent object that is not an ObjectTreeNode is ignored without error.
				if (parentObject is ObjectTreeNode)
				{
					// The three message strings are handed to the helper along with both
					// callbacks.
					templateHelper.CreateItems(new TemplateSupportWizardHelper.GetOwnerItemsNamesHandler(GetOwnerItemsNames),
						new TemplateSupportWizardHelper.AddItemHandler(AddItem), parentObject as ObjectTreeNode, quantity, template,
						createMessage, progressMessage, errorMessage);
				}
			}
		}

		/// <summary>
		/// Adds item to passed object tree node.
		/// </summary>
		public override object AddItem(String name, object parentObject, params object[] optionalParams)
		{
			ObjectTreeNode parentNode = parentObject as ObjectTreeNode;
			// A parent that is not a tree node yields null and no connector is created;
			// optionalParams is not used.
			if (parentNode != null)
			{
				SQLConnector connector = SQLConnector.Create();
				// The cast requires the node's tree to be a TaggedObjectTree and throws
				// InvalidCastException otherwise.
				parentNode.Nodes.Add(((TaggedObjectTree)parentNode.Tree).CreateNode(name, connector));
				return connector;
			}
			return null;
		}
		#endregion
	}
}
