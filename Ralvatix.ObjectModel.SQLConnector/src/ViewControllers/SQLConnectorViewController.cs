using System;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.SQLConnector.Design;
using Ralvatix.ObjectModel.SQLConnector.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ViewControllers;

namespace Ralvatix.ObjectModel.SQLConnector.ViewControllers
{
	/// <summary>
	/// SQLConnectorViewController class.
	/// </summary>
	internal class SQLConnectorViewController : TaggedObjectViewController
	{
		/// <summary>
		/// Represents the <b>AddDataGroup</b> command.
		/// </summary>
		public static readonly Guid AddDataGroupVerbId = new Guid("{3F7157AE-ED00-4DF0-A8DF-DD955A1BABBA}");

		/// <summary>
		/// Represents the <b>Edit</b> command.
		/// </summary>
		public static readonly Guid EditVerbId = new Guid("{535AF68E-4188-4DE2-BCC9-36DCBA5F20E2}");

		private int m_connectorIconId;

		/// <summary>
		/// Gets an index of the icon entry inside <see cref="ViewController.SmallIcons"/> or <b>-1</b> value if the icon is not defined.
		/// </summary>
		/// <value>
		/// Icon index.
		/// </value>
		/// <exclude />
		public override int SmallIconIndex
		{
			get { return DefaultSmallIconIndex; }
		}

		/// <summary>
		/// Implements <b>ViewController</b> initialization to a prototype behaviour.
		/// </summary>
		protected override void InitializePrototype()
		{
			// loading member icon
			m_connectorIconId = RegisterSmallIcon(new Icon(LR.GetIcon("SQLConnector.ico"), 16, 16));
			// The icon is scaled to 16 by 16 before registration so it fits the small icon list.
			DefaultSmallIconIndex = m_connectorIconId;

			// add new command
			OriginalNewCommandVerbs.Add(new Verb(AddDataGroupVerbId, Strings.AddDataGroup, Strings.AddDataGroupDescription, LR.GetIcon("PrimitiveTable.ico")));

			// add new command
			OriginalTasksCommandVerbs.Add(new Verb(EditVerbId, Strings.Edit, Strings.Edit_SQLConnector_desc, null));
		}

		/// <summary>
		/// Gets a active <see cref="SQLConnector"/> object.
		/// </summary>
		public SQLConnector SQLConnector
		{
			get { return (SQLConnector) ((ITaggedObjectTreeNode) ModelItem).StoredObject; }
		}

		#region NodeViewController Implementation

		/// <summary>
		/// Implements <see cref="ICloneable.Clone"/> method.
		/// </summary>
		/// <returns>Clone.</returns>
		protected override object CloneImpl()
		{
			// get new object instance
			SQLConnectorViewController newObject = (SQLConnectorViewController) base.CloneImpl();
			// create it in circumstances of new model
			if (newObject.ModelItem != null)
			{
				newObject.Initialize();
			}

			// return new object
			return newObject;
		}

		/// <summary>
		/// Gets a value indicating whether the command is enabled.
		/// </summary>
		/// <exclude />
		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			// add data group
			if (verb.Id == AddDataGroupVerbId)
			{
				// A data group needs a connection string to query against, so the command stays
				// disabled until one is set.
				return (!IsModelItemReadOnly && !string.IsNullOrEmpty(SQLConnector.ConnectionString));
			}
			if (verb.Id == EditVerbId)
			{
				// Editing is offered only when the connector reports its connection string as
				// editable.
				return (!IsModelItemReadOnly && SQLConnector.IsConnectionStringEditable());
			}
			return base.IsVerbEnabledImpl(verb);
		}

		/// <summary>
		/// Do some Commands.
		/// </summary>
		/// <exclude />
		protected override void DoVerbImpl(Guid verbId)
		{
			// add new data group
			if (verbId == AddDataGroupVerbId)
			{
				DoAddDataGroupVerb();
				return;
			}

			// edit SQLConnector
			if (verbId == EditVerbId)
			{
				DoEditVerb();
				return;
			}

			// default handling
			base.DoVerbImpl(verbId);
		}

		#endregion NodeViewController Implementation

		#region Private Members

		/// <summary>
		/// Base name passed to CreateUniqueName, which makes it unique among the connector's child
		/// nodes.
		/// </summary>
		private static readonly string GroupNameTemplate = Strings.GroupNameTemplate;

		private void DoAddDataGroupVerb()
		{
			// The node is added to the tree before the dialog opens; on cancel the form rolls back
			// its edit.
			using (AddNewDataGroupFrom dataGroupForm = new AddNewDataGroupFrom(SQLConnector))
			{
				// create unique name from GroupNameTemplate
				dataGroupForm.DataGroupName =
					ArrayUtilities.CreateUniqueName(ModelItemAsObjectTreeNode.Nodes, GroupNameTemplate);
				// create new tree node
				ObjectTreeNode dataGroupNode = ((TaggedObjectTree)ModelItemAsObjectTreeNode.Tree).CreateNode(dataGroupForm.DataGroupName,
					dataGroupForm.DataGroup);
				// add new tree node to hodler tree node
				ModelItemAsObjectTreeNode.Nodes.Add(dataGroupNode);

				// show form
				if (dataGroupForm.ShowDialog() != DialogResult.OK)
				{
					dataGroupForm.CancelCurrentEdit();
				}
			}
		}

		private void DoEditVerb()
		{
			try
			{
				// The provider's editor receives the current string and its result replaces it;
				// any failure keeps the old value and is only logged.
				SQLConnector.ConnectionString = SQLConnector.DataProvider.EditConnectionString(SQLConnector.ConnectionString);
			}
			catch (Exception ex)
			{
				Log.TraceWarning(SQLConnector.Trace, ex);
			}
		}

		#endregion
	}
}
