using System;
using System.Resources;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.SQLConnector.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.SQLConnector.Wizards
{
    /// <summary>
	/// This class provides a <b>SQLConnector</b> object wizard.
	/// </summary>
	public class SQLConnectorWizard : NewTaggedObjectWizard
	{
        /// <summary>
        /// Returned by HelpTopic; the help system looks the topic up by this key.
        /// </summary>
        private readonly string m_helpTopic = "sqlconnector";

        /// <summary>
        /// Initializes a new instance of the <see cref="SQLConnectorWizard"/> class.
        /// </summary>
        public SQLConnectorWizard()
		{
            // load icon resource
            LoadIcon(LR.GetIcon("SQLConnector.ico"));

			// set quantity
			MaxQuantity = 100;
		}

		/// <summary>
		/// Gets a wizard category.
		/// </summary>
		/// <value />
		/// <exclude />
		public override string Category
		{
			get { return Strings.SQLConnector_category; }
		}

		/// <summary>
		/// Gets a brief description of what the wizard does.
		/// </summary>
        /// <value />
        public override string Description => Strings.SQLConnector_description;

        /// <summary>
        /// Gets a value indicating whether
        /// the wizard is default.
        /// </summary>
        /// <value />
        public override bool IsDefault => false;

        /// <summary>
        /// Gets a wizard help topic.
        /// </summary>
        /// <value />
        public override string HelpTopic
        {
            get { return m_helpTopic; }
        }

		/// <summary>
		/// Defines a sign that wizard can be run with specified object.
		/// </summary>
		/// <param name="futureParent">
		/// Object being founded of the item being probably created or having the target object in its context</param>
		/// <returns>True value if the wizard can create new item with the specified parent; otherwise False.</returns>
		public override bool IsValidParentAndChild(ObjectTreeNode futureParent)
		{
			return futureParent is TaggedObjectPrimaryTreeNode;
		}

		/// <summary>
		/// Add new item to project.
		/// </summary>
		/// <exception cref="T:System.ArgumentNullException">
		///		<i>name</i> or <i>parentNode</i> is null.
		/// </exception>
		/// <exception cref="T:Ralvatix.Tools.ArgumentEmptyException">
		///		<i>name</i> is empty.
		/// </exception>
		public override void Activate(string name, ObjectTreeNode parentNode)
		{
			// constraints
			if (name == null)
				throw new ArgumentNullException("name", Strings.ArgumentNull);
			// Empty names are rejected separately from null so the caller gets an
			// ArgumentEmptyException with its own message.
			if (name.Length == 0)
				throw new ArgumentEmptyException("name", Strings.NameEmpty);
			if (parentNode == null)
				throw new ArgumentNullException("parentNode", Strings.ArgumentNull);

			// A license limit during creation is logged as a warning instead of surfacing, so the
			// wizard finishes without adding a connector.
			try
			{
				AddItem(name, parentNode);
			}
			catch (LicenseException ex)
			{
				Log.TraceWarning(SQLConnector.Trace, ex);
			}
		}

		/// <summary>
		/// Activate wizard for specified template object.
		/// </summary>
		/// <param name="name">Name of frame.</param>
		/// <param name="parentObject">Parent node in project tree to add new node.</param>
		/// <param name="quantity">Quantity of items to create.</param>
		/// <param name="template">Template for names of objects being created.</param>
		/// <exception cref="ArgumentNullException">
		///		Argument <i>name</i>, <i>parentObject</i> or <i>template</i> is null.
		/// </exception>
		/// <exception cref="ArgumentEmptyException">Argument <i>name</i> is empty.</exception>
		public override void Activate(string name, object parentObject, int quantity, Template template)
		{
			// check arguments
			Constraints.CheckNotNullOrEmpty(name, "name");
			// Null template throws here, so the later template != null test is always true.
			Constraints.CheckNotNull(parentObject, "parentObject");
			Constraints.CheckNotNull(template, "template");

			// create helper
			TemplateSupportWizardHelper templateSupportHelper = new TemplateSupportWizardHelper();
			// create items
			if (quantity != 0 && template != null)
			{
				// localized strings
				string mainTransactionName = Strings.CreatingSQLConnectors;
				// Sub-transaction name is used per created item inside the main creation
				// transaction.
				string subTransactionName = Strings.CreatingSQLConneсtor;
				string errorCaption = Strings.CreatingSQLConnectorsErrorBadTemplate;
				// check cast to needed type
				ObjectTreeNode objectTreeNode = parentObject as ObjectTreeNode;
				// A non-node parent silently creates nothing; no exception is raised.
				if (objectTreeNode != null)
				{
					// The helper calls AddItem once per name generated from the template, up to
					// quantity items; a quantity of 0 creates none.
					templateSupportHelper.CreateItems(GetOwnerItemsNames, AddItem, objectTreeNode, quantity, template, mainTransactionName, subTransactionName, errorCaption);
				}
			}
		}

		/// <summary>
		/// Add new item to project.
		/// </summary>
		/// <returns>The created object or null if the parent is not a tree node.</returns>
		public override object AddItem(string name, object parentObject, params object[] optionalParams)
		{
			// check cast to needed type
			ObjectTreeNode objectNodeParent = parentObject as ObjectTreeNode;
			// Returns null rather than throwing for a non-node parent, which the template helper
			// relies on via the same AddItem delegate.
			if (objectNodeParent != null)
			{
				// create new meta object
				SQLConnector sqlConnector = SQLConnector.Create();
				// create new node in the tree
				ObjectTreeNode node = ((TaggedObjectTree)objectNodeParent.Tree).CreateNode(name, sqlConnector);
				// add new tree node to hodler tree node
				objectNodeParent.Nodes.Add(node);
				// return new data object
				return sqlConnector;
			}
			// unknown parent
			return null;
		}
    }
}
