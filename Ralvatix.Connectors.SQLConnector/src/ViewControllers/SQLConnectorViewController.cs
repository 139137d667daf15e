/*
 * Tree view controller for an SQLConnector node with two verbs. Add Data Group is enabled for a
 * writable node with a non-empty connection string, and Edit for a writable node whose connection
 * string is editable. Add Data Group creates a new DataGroup node, adds it under the connector
 * node and then opens the data group form. Edit has the connector's data provider edit the
 * connection string and writes the result back, logging any exception instead of propagating it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using Ralvatix.Connectors.SQLConnector.Design;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.Connectors.SQLConnector.ViewControllers
{
    internal class SQLConnectorViewController : TaggedObjectViewController
    {
        #region Constants

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Initialized in static constructor for fxCop")]
        public static readonly Guid AddDataGroupVerbId = new Guid("{3F7157AE-ED00-4DF0-A8DF-DD955A1BABBA}");

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Initialized in static constructor for fxCop")]
        public static readonly Guid EditVerbId = new Guid("{535AF68E-4188-4DE2-BCC9-36DCBA5F20E2}");

        /// <summary>
        /// Base name given to ArrayUtilities.CreateUniqueName when proposing a new group name.
        /// </summary>
        private static readonly string GroupNameTemplate = Resources.Strings.GroupNameTemplate;
        #endregion

        #region SmallIconIndex

        public override int SmallIconIndex
        {
            get
            {
                return DefaultSmallIconIndex;
            }
        }

        #endregion


        /// <summary>
        /// Icon index registered in InitializePrototype; it also becomes DefaultSmallIconIndex.
        /// </summary>
        private int m_connectorIconId;
        #region InitializePrototype

        protected override void InitializePrototype()
        {
            m_connectorIconId = ViewController.RegisterSmallIcon(Resources.LR.GetIcon("SQLConnector.ico"));
            DefaultSmallIconIndex = m_connectorIconId;
            // Add Data Group goes to the New commands with the table icon; Edit goes to the Tasks
            // commands without an icon.
            OriginalNewCommandVerbs.Add(new Verb(AddDataGroupVerbId, Resources.Strings.AddDataGroup,
                                                 Resources.Strings.AddDataGroupDescription,
                                                 Resources.LR.GetIcon("PrimitiveTable.ico")));
            OriginalTasksCommandVerbs.Add(new Verb(EditVerbId, Resources.Strings.Edit,
                                                   Resources.Strings.Edit_SQLConnector_desc, null));
        }
        #endregion

        #region SQLConnector

        public SQLConnector SQLConnector
        {
            get
            {
                // Throws if the model item is not a tagged node holding an SQLConnector.
                return (SQLConnector) ((ITaggedObjectTreeNode) ModelItem).StoredObject;
            }
        }
        #endregion

        #region Clone
        protected override object CloneImpl()
        {
            SQLConnectorViewController clone = (SQLConnectorViewController)base.CloneImpl();
            // Initialize only in the cloned instance (this) (not in the original one where DefaultVerb is called).
            if (clone.ModelItem != null)
            {
                clone.Initialize();
            }
            return clone;
        }
        #endregion

        #region IsVerbEnabled

        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            if (verb.Id == AddDataGroupVerbId)
            {
                // Adding needs a connection string: a null or empty one disables the verb even on
                // a writable node.
                return !IsModelItemReadOnly && !String.IsNullOrEmpty(SQLConnector.ConnectionString);
            }
            if (verb.Id == EditVerbId)
            {
                return !IsModelItemReadOnly && SQLConnector.IsConnectionStringEditable();
            }
            return base.IsVerbEnabledImpl(verb);
        }
        #endregion

        #region DoVerb

        protected override void DoVerbImpl(Guid verbId)
        {
            if (verbId == AddDataGroupVerbId)
            {
                DoAddDataGroupVerb();
                return;
            }
            if (verbId == EditVerbId)
            {
                DoEditVerb();
                return;
            }
            base.DoVerbImpl(verbId);
        }

        private void DoAddDataGroupVerb()
        {
            using (AddNewDataGroupFrom addNewDataGroupForm = new AddNewDataGroupFrom(SQLConnector))
            {
                // The proposed name is built from GroupNameTemplate and the connector node's
                // existing child nodes.
                addNewDataGroupForm.DataGroupName = ArrayUtilities.CreateUniqueName(ModelItemAsObjectTreeNode.Nodes, GroupNameTemplate);
                var dataGroupTreeNode = ((TaggedObjectTree)ModelItemAsObjectTreeNode.Tree).CreateNode(addNewDataGroupForm.DataGroupName, addNewDataGroupForm.DataGroup);
                // Add it into the tree
                ModelItemAsObjectTreeNode.Nodes.Add(dataGroupTreeNode);
				// The new node is already in the tree before the dialog is shown; a result other
				// than OK only calls CancelCurrentEdit on the form.
				if (addNewDataGroupForm.ShowDialog() != DialogResult.OK)
				{
					addNewDataGroupForm.CancelCurrentEdit();
				}
            }
        }

        private void DoEditVerb()
        {
            try
            {
                // The returned string replaces ConnectionString directly; if EditConnectionString
                // throws, the property keeps its previous value and the warning goes to the
                // connector trace.
                SQLConnector.ConnectionString = SQLConnector.DataProvider.EditConnectionString(
                    SQLConnector.ConnectionString);
            }
            catch (Exception ex)
            {
                Tools.Logging.Log.TraceWarning(SQLConnector.Trace, ex);
            }
        }
        #endregion
    }
}
