using System;
using System.Windows.Forms;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCClient.Design;
using Ralvatix.Clients.OPCHDAClient;
using Ralvatix.Clients.OPCHDAClient.Design;
using Ralvatix.ObjectModel.OPCHDAConnector.Resources;
using Ralvatix.ObjectModel.OPCHDAConnector.ViewControllers;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.OPCHDAConnector.Wizards
{
    /// <summary>
    /// Helps you to create a new object of the <see cref = "OPCHDAConnectorObject" /> type.
    /// </summary>
    internal sealed class NewOPCHDAConnectorWizard : NewTaggedObjectWizard
    {
        #region Private fields

        //HELP INIT
        private readonly string m_helpTopic = "opchda_main";

        #endregion

        #region Properties

        /// <summary>
        /// Gets the category name of the wizard.
        /// </summary>
        /// <value>The category to which this wizard will be added.</value>
        public override string Category
        {
            // Returned from the localized resources, so the category follows the UI culture.
            get { return Strings.NewOPCHDAConnectorWizardCategory; }
        }

        /// <summary>
        /// Gets the text description of the wizard.
        /// </summary>
        /// <value>The description to be shown on the wizard item's ToolTip.</value>
        public override string Description
        {
            get { return Strings.NewOPCHDAConnectorWizardDescription; }
        }

        /// <summary>
        /// Gets a value indicating whether this is the default wizard of a category.
        /// </summary>
        /// <value>
        /// true if it is the default wizard of a category; otherwise, false.
        /// </value>
        public override bool IsDefault
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the topic to display in the helper.
        /// </summary>
        /// <value>
        /// The topic to display in the helper.
        /// </value>
        public override string HelpTopic
        {
            get { return m_helpTopic; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref = "NewOPCHDAConnectorWizard" /> class.
        /// </summary>
        public NewOPCHDAConnectorWizard()
        {
            LoadIcon(LR.GetIcon(@"OPCHDAConnector.ico"));
            // Caps how many connectors one multi-create activation may produce.
            MaxQuantity = 100;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Determines whether the specified node can be parent to the object created by the wizard.
        /// </summary>
        /// <param name = "futureParent">The future parent.</param>
        /// <returns>True if the specified node is valid; otherwise, false.</returns>
        public override bool IsValidParentAndChild(ObjectTreeNode futureParent)
        {
            return ObjectModelConsistency.Check(futureParent, typeof(OPCHDAConnectorObject));
        }

        /// <summary>
        /// Activates the wizard.
        /// </summary>
        /// <param name = "name">The name to give to the new object.</param>
        /// <param name = "parentNode">The node that will contain the newly created object.</param>
        /// <remarks>Call this method from a user interface element in the Configuration Environment, such as a command menu item. </remarks>
        public override void Activate(string name, ObjectTreeNode parentNode)
        {
            // Only servers registered under the historian server category are offered for
            // selection.
            using (var dialog = new SelectOPCServerDialog(new[] { OPCHDAServer.CATID_OPCHDAServer10 }))
            {
                // Runs when the user asks for server status in the selection dialog; it shows
                // nothing when connection info cannot be resolved.
                dialog.OPCServerStatusDialogAction = () =>
                {
                    OPCServerInfo oPCServerInfo;

                    if (dialog.GetConnectionInfo(out oPCServerInfo))
                    {
                        using (var endp =
                            new GetOPCHDAServerStatusDialog(oPCServerInfo, dialog.ComputerName))
                        {
                            endp.ShowDialog();
                        }
                    }
                };
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // The five trailing values must keep this order and these types, because
                    // AddItem casts them by position; the final true opens the tag editor after
                    // creation.
                    AddItem(name, parentNode,
                        dialog.ServerInfo.Id,
                        dialog.ServerInfo.ProgramId,
                        dialog.ServerInfo.Name,
                        dialog.ComputerName,
                        true);
                }
            }
        }

        /// <summary>
        /// Activates the wizard for multiple objects.
        /// </summary>
        /// <param name="name">The name to give to the new object.</param>
        /// <param name="parentObject">The parent object.</param>
        /// <param name="quantity">The quantity.</param>
        /// <param name="template">The template.</param>
        public override void Activate(string name, object parentObject, int quantity, Template template)
        {
            Constraints.CheckNotNullOrEmpty(name, @"name");
            Constraints.CheckNotNull(parentObject, @"parentObject");
            Constraints.CheckNotNull(template, @"template");

            var wizardHelper = new TemplateSupportWizardHelper();

            // A quantity of zero creates nothing and shows no dialog; template was already checked
            // for null above, so that half of the test always holds here.
            if (quantity != 0 && template != null)
            {
                using (var dialog = new SelectOPCServerDialog(new[] { OPCHDAServer.CATID_OPCHDAServer10 }))
                {
                    dialog.OPCServerStatusDialogAction = () =>
                    {
                        OPCServerInfo oPCServerInfo;

                        if (dialog.GetConnectionInfo(out oPCServerInfo))
                        {
                            using (var endp =
                                new GetOPCHDAServerStatusDialog(oPCServerInfo, dialog.ComputerName))
                            {
                                endp.ShowDialog();
                            }
                        }
                    };
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        var message = Strings.CreatingOPCHDAConnetors;
                        var messageOne = Strings.CreatingOPCHDAConnetor;
                        var text = Strings.CreatingOPCHDAConnectorsErrorBadTemplate;

                        // Only a tree node parent can receive the connectors; any other parent
                        // object makes the wizard quietly create nothing.
                        var node = parentObject as ObjectTreeNode;
                        if (node != null)
                        {
                            // The final false keeps the tag editor closed, so creating many
                            // connectors does not open one editor per connector.
                            wizardHelper.CreateItems(GetOwnerItemsNames, AddItem, node, quantity, template, message, messageOne,
                                text, dialog.ServerInfo.Id,
                                dialog.ServerInfo.ProgramId,
                                dialog.ServerInfo.Name,
                                dialog.ComputerName,
                                false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a new instance of the specified type of object.
        /// </summary>
        /// <param name = "name">The instance name.</param>
        /// <param name = "parentObject">The parent object.</param>
        /// <param name="optionalParams">The server id, the server program id, the server name, the computer name and whether to open the tag editor.</param>
        /// <returns>The added model item.</returns>
        /// <remarks>
        /// 	<para>Called by both the <see cref = "IObjectWizard.Activate(System.String)" /> method and the
        /// 		<see
        /// 			cref = "IObjectWizard.Activate(System.String, System.Int32, Ralvatix.Tools.NameTemplates.Template)" />
        /// 		methods.</para>
        /// </remarks>
        public override object AddItem(string name, object parentObject, params object[] optionalParams)
        {
            Constraints.CheckNotNull(parentObject, @"parentObject");

            var parentNode = parentObject as ObjectTreeNode;
            if (parentNode != null)
            {
                // Any other parameter count is ignored silently; the casts below throw if a value
                // has the wrong type.
                if (optionalParams != null && optionalParams.Length == 5)
                {
                    var serverId = (Guid)optionalParams[0];
                    var serverProgId = (string)optionalParams[1];
                    var serverName = (string)optionalParams[2];
                    var computer = (string)optionalParams[3];

                    var openEditWindow = (bool)optionalParams[4];

                    var connector = OPCHDAConnectorObject.Create(serverId, serverProgId, serverName, computer);

                    // The cast assumes the parent belongs to a tagged object tree and throws
                    // otherwise.
                    var taggedObjectTree = (TaggedObjectTree)parentNode.Tree;
                    parentNode.Nodes.Add(taggedObjectTree.CreateNode(name, connector));

                    if (openEditWindow)
                    {
                        OPCHDAConnectorViewController.EditTagsVerb(connector);
                    }
                }
            }

            // Always null, even on success; callers cannot use the return value to find the new
            // node.
            return null;
        }
        #endregion
    }
}
