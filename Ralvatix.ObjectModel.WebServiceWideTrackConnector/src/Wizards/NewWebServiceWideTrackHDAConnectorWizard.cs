using System;
using System.Windows.Forms;

using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.NameTemplates;

using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Design;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Exceptions;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.Wizards
{
	#region NewWebServiceWideTrackHDAConnectorWizard class

	/// <summary>
	/// Wizard class. This class creates a new <see cref="WebServiceWideTrackHDAConnectorObject"/>.
	/// </summary>
	internal sealed class NewWebServiceWideTrackHDAConnectorWizard : NewTaggedObjectWizard
	{
		#region Constants

		/// <summary>
		/// Help topic.
		/// </summary>
		private const string HELP_TOPIC = "web_service_widetrack_hdaconnector_main";

		#endregion


		#region Construction and finalization

		/// <summary>
		/// Initializes a new instance of the <see cref="NewWebServiceWideTrackHDAConnectorWizard"/> class.
		/// </summary>
		public NewWebServiceWideTrackHDAConnectorWizard()
		{
			LoadIcon(LR.GetIcon("WideTrackHDAConnector.ico"));
		}

		#endregion



		#region Public properties

		/// <summary>
		/// <b>[To be inherited]</b> Wizard category.
		/// </summary>
		/// <seealso cref="IWizard.Category"/>
		public override string Category
		{
			get
			{
				return Strings.NewWebServiceWideTrackHDAConnectorWizardCategory;
			}
		}

		/// <summary>
		/// <b>[To be inherited]</b> Wizard description.
		/// </summary>
		/// <seealso cref="IWizard.Description"/>
		public override string Description
		{
			get
			{
				return Strings.NewWebServiceWideTrackHDAConnectorWizardDescription;
			}
		}

		/// <summary>
		/// <b>[To be inherited]</b> Flag specifying whether this wizard is used by default
		///	or not.
		/// </summary>
		/// <remarks>
		/// An implemented wizard used for providing the default functionality is identified using
		/// this flag. Only one wizard is the application instance can have it set.
		/// </remarks>
		/// <seealso cref="IWizard.IsDefault"/>
		public override bool IsDefault
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// See <see cref="IWizard.HelpTopic"/>.
		/// </summary>
		public override string HelpTopic
		{
			get
			{
				return HELP_TOPIC;
			}
		}

		#endregion



		#region Virtual methods implementation

		/// <summary>
		/// <b>[Override]</b>
		/// </summary>
		/// <seealso cref="NewTaggedObjectWizard.IsValidParentAndChild"/>
		public override bool IsValidParentAndChild(ObjectTreeNode futureParent)
		{
			return ObjectModelConsistency.Check(futureParent, typeof(WebServiceWideTrackHDAConnectorObject));
		}



		/// <summary>
		/// <b>[Override]</b> See details in base method description.
		/// </summary>
		/// <param name="name">See <see cref="IWizard.Activate(string, ObjectTreeNode)"/>.</param>
		/// <param name="parentNode">See <see cref="IWizard.Activate(string, ObjectTreeNode)"/>.</param>
		/// <seealso cref="IWizard.Activate(string, ObjectTreeNode)"/>
		public override void Activate(string name, ObjectTreeNode parentNode)
		{
			Constraints.ParameterNotNullOrEmpty(name, "name");
			Constraints.ParameterNotNull(parentNode, "parentNode");
			
			// The parent node is cast to ProjectItemBoundObject without a check, so this overload
			// only works for parents of that type; a different node type throws
			// InvalidCastException here.
			IWebSvcManager webSvcManager = (IWebSvcManager)((ProjectItemBoundObject)parentNode).GetService(typeof(IWebSvcManager));

			// The dialog takes the parent's read-only state, so a read-only project opens the
			// selection sheet without allowing edits.
			using (PropertySheetSimpleDialog dlg = new PropertySheetSimpleDialog(((ProjectItemBoundObject)parentNode).IsReadOnly))
			{
				WebServiceWideTrackHDAConnectionControl panel = new WebServiceWideTrackHDAConnectionControl();

				panel.WebSvcManager = webSvcManager;

				panel.HelpTopicID = "CreateWebServiceWideTrackHDAConnector";

				dlg.ShowIcon = false;
				dlg.Text = Strings.WebServiceSelection;

				dlg.SetControl(panel);

				// Only OK creates an item; Cancel or closing the dialog leaves the tree unchanged.
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					// The three selections go in this order as optionalParams, and AddItem reads
					// them by position 0, 1 and 2, so the order must match.
					this.AddItem(name, parentNode, panel.SelectedWebService, panel.SelectedMetadataEndPoint, panel.SelectedWorkerEndPoint);
				}
			}
		}

		#endregion



		#region Template supporting

		/// <summary>
		/// <b>[Override]</b>
		/// </summary>
		/// <param name="name">See <see cref="NewTaggedObjectWizard.Activate(string, object, int, Template)"/>.</param>
		/// <param name="parentObject">See <see cref="NewTaggedObjectWizard.Activate(string, object, int, Template)"/>.</param>
		/// <param name="quantity">See <see cref="NewTaggedObjectWizard.Activate(string, object, int, Template)"/>.</param>
		/// <param name="template">See <see cref="NewTaggedObjectWizard.Activate(string, object, int, Template)"/>.</param>
		/// <seealso cref="NewTaggedObjectWizard.Activate(string, object, int, Template)"/>
		public override void Activate(string name, object parentObject, int quantity, Template template)
		{
			Constraints.ParameterNotNullOrEmpty(name, "name");
			Constraints.ParameterNotNull(parentObject, "parentObject");

			Constraints.ParameterNotNull(template, "template");

			// A quantity of zero returns before any dialog opens, so nothing is shown and nothing
			// is created.
			if (quantity == 0)
			{
				return;
			}

			// Unlike the single-item overload, this one tests the parent with "as" and throws a
			// WebServiceWideTrackException when no web service manager can be found.
			IServiceProvider provider = parentObject as IServiceProvider;

			IWebSvcManager webSvcManager	= provider == null ? null : (IWebSvcManager)provider.GetService(typeof(IWebSvcManager));

			if (webSvcManager == null)
			{
				throw new WebServiceWideTrackException(Strings.WebServiceManagerNotFound);
			}

			// A parent that does not implement IReadOnlyState is treated as writable.
			IReadOnlyState readonlyState = parentObject as IReadOnlyState;

			using (PropertySheetSimpleDialog dlg = new PropertySheetSimpleDialog(readonlyState != null && readonlyState.IsReadOnly))
			{
				WebServiceWideTrackHDAConnectionControl panel = new WebServiceWideTrackHDAConnectionControl();

				panel.WebSvcManager = webSvcManager;

				panel.HelpTopicID = "CreateWebServiceWideTrackHDAConnector";

				dlg.ShowIcon = false;
				dlg.Text = Strings.WebServiceSelection;

				dlg.SetControl(panel);

				if (dlg.ShowDialog() == DialogResult.OK)
				{
					TemplateSupportWizardHelper helper = new TemplateSupportWizardHelper();

					// The helper names each item from the template and calls AddItem once per
					// item, passing the same service and endpoints every time, so all created
					// connectors share one selection.
					helper.CreateItems(		new TemplateSupportWizardHelper.GetOwnerItemsNamesHandler(
											this.GetOwnerItemsNames),
											new TemplateSupportWizardHelper.AddItemHandler(this.AddItem),
											parentObject,
											quantity,
											template,
											Strings.CreatingWebServiceWideTrackHDAConnectors,
											Strings.CreatingWebServiceWideTrackHDAConnector,
											Strings.CreatingWebServiceWideTrackConnectorsErrorBadTemplate,
											panel.SelectedWebService,
											panel.SelectedMetadataEndPoint,
											panel.SelectedWorkerEndPoint);
				}
			}
		}

		#endregion



		#region Derived methods implementation

		/// <summary>
		/// <b>[Override]</b> See details in base method description.
		/// </summary>
		/// <param name="name">See <see cref="NewTaggedObjectWizard.AddItem(string, object, object[])"/>.</param>
		/// <param name="parentObject">See <see cref="NewTaggedObjectWizard.AddItem(string, object, object[])"/>.</param>
		/// <param name="optionalParams">See <see cref="NewTaggedObjectWizard.AddItem(string, object, object[])"/>.</param>
		/// <seealso cref="NewTaggedObjectWizard.AddItem(string, object, object[])"/>
		public override object AddItem(string name, object parentObject, params object[] optionalParams)
		{
			Constraints.ParameterNotNullOrEmpty(name, "name");
			Constraints.ParameterNotNull(parentObject, "parentObject");

			// The parent must be an ObjectTreeNode; any other non-null object throws
			// InvalidCastException before the null checks below.
			ObjectTreeNode owner = (ObjectTreeNode)parentObject;
			
			// optionalParams must hold at least three entries, in the order service, metadata
			// endpoint, worker endpoint; fewer throws IndexOutOfRangeException.
			IWebSvcService service				= (IWebSvcService)optionalParams[0];
			IWebSvcEndpoint metadataEndpoint	= (IWebSvcEndpoint)optionalParams[1];
			IWebSvcEndpoint workerEndpoint		= (IWebSvcEndpoint)optionalParams[2];

			// A missing selection returns null and adds nothing, without raising an error.
			if ((owner == null) || (service == null) || (metadataEndpoint == null) || (workerEndpoint == null))
			{
				return null;
			}

			WebServiceWideTrackHDAConnectorObject item = WebServiceWideTrackHDAConnectorObject.Create();

			item.WebServiceId			= service.Id;
			item.MetadataEndPointId		= metadataEndpoint.Id;
			// Each endpoint must have a non-null Contract, because both contract ids are read from
			// it.
			item.MetadataContractId		= metadataEndpoint.Contract.Id;
			item.HistoricalEndPointId	= workerEndpoint.Id;
			item.HistoricalContractId	= workerEndpoint.Contract.Id;
			
			// The owner's tree must be a TaggedObjectTree for this cast to succeed.
			ObjectTreeNode itemNode = (ObjectTreeNode)((TaggedObjectTree)owner.Tree).CreateNode(name, item);

			// The node is added to the tree only after all ids are set.
			owner.Nodes.Add(itemNode);

			return itemNode;
		}

		#endregion
	}
	#endregion
}
