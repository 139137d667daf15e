/*
 * Wizard that adds web service connector nodes to the object tree. Both Activate overloads show a
 * dialog with a WebServiceConnectionControl for choosing a service and an endpoint, and create
 * nothing when the dialog is not confirmed with OK. The single-item overload calls AddItem
 * directly; the template overload hands AddItem to TemplateSupportWizardHelper to create quantity
 * items. In both cases the chosen service and endpoint reach AddItem as optional parameters in
 * that order.
 */
using System;
using System.Windows.Forms;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.WebServiceConnector.Design;
using Ralvatix.ObjectModel.WebServiceConnector.Exceptions;
using Ralvatix.ObjectModel.WebServiceConnector.Resources;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceConnector.Wizards
{
	internal sealed class NewWebServiceConnectorWizard : NewTaggedObjectWizard
	{
		/// <summary>
		/// Раздел справки для мастера добавления коннекторов веб-сервисов.
		/// </summary>
		private const string HELP_TOPIC = "web_service_connector_main";

		public NewWebServiceConnectorWizard()
		{
			LoadIcon(LR.GetIcon("WebSvcConnector.ico"));
		}

		public override string Category
		{
			get
			{
				return Strings.NewWebServiceConnectorWizardCategory;
			}
		}

		public override string Description
		{
			get
			{
				return Strings.NewWebServiceConnectorWizardDescription;
			}
		}

		public override bool IsDefault
		{
			get
			{
				// This wizard is not the default one.
				return false;
			}
		}

		/// <summary>
		/// Получает идентификатор раздела справки системы, в котором содержится описание
		/// к данному компоненту.
		/// </summary>
		public override string HelpTopic
		{
			get
			{
				return HELP_TOPIC;
			}
		}

		public override bool IsValidParentAndChild(ObjectTreeNode futureParent)
		{
			// Accepts a parent only where the model's consistency rules allow a
			// WebServiceConnectorObject child.
			return ObjectModelConsistency.Check(futureParent, typeof(WebServiceConnectorObject));
		}

		public override void Activate(string name, ObjectTreeNode parentNode)
		{
			Constraints.ParameterNotNullOrEmpty(name, "name");
			Constraints.ParameterNotNull(parentNode, "parentNode");

			// The manager may be null here and is given to the control unchanged, whereas the
			// template overload throws in that case.
			IWebSvcManager webSvcManager = parentNode.GetService(typeof(IWebSvcManager)) as IWebSvcManager;

			// The dialog opens read-only when the parent node is read-only.
			using (PropertySheetSimpleDialog form = new PropertySheetSimpleDialog(parentNode.IsReadOnly)) {
				WebServiceConnectionControl wsConnectionControl = new WebServiceConnectionControl {
					WebSvcManager = webSvcManager
				};

				form.ShowIcon = false;
				form.Text = Strings.WebServiceSelection;

				form.SetControl(wsConnectionControl);

				if (form.ShowDialog() != DialogResult.OK)
					return;

				AddItem(name, parentNode, wsConnectionControl.SelectedWebService, wsConnectionControl.SelectedEndPoint);
			}
		}

		public override void Activate(string name, object parentObject, int quantity, Template template)
		{
			Constraints.ParameterNotNullOrEmpty(name, "name");
			Constraints.ParameterNotNull(parentObject, "parentObject");
			Constraints.ParameterNotNull(template, "template");

			// A quantity of zero returns before any dialog is shown.
			if (quantity == 0 || template == null)
				return;

			// The parent must implement IServiceProvider and supply an IWebSvcManager; otherwise
			// WebServiceException is thrown.
			IWebSvcManager webSvcManager = ((parentObject as IServiceProvider) == null) ? null : 
				(parentObject as IServiceProvider).GetService(typeof(IWebSvcManager)) as IWebSvcManager;

			if (webSvcManager == null)
				throw new WebServiceException(Strings.WebServiceManagerNotFound);

			// The parent counts as read-only only when it implements IReadOnlyState and reports
			// IsReadOnly.
			bool parentIsReadOnly = (parentObject as IReadOnlyState) != null && (parentObject as IReadOnlyState).IsReadOnly;

			using (PropertySheetSimpleDialog form = new PropertySheetSimpleDialog(parentIsReadOnly)) {
				WebServiceConnectionControl wsConnectionControl = new WebServiceConnectionControl {
					WebSvcManager = webSvcManager
				};

				form.ShowIcon = false;
				form.Text = Strings.WebServiceSelection;

				form.SetControl(wsConnectionControl);

				if (form.ShowDialog() != DialogResult.OK)
					return;

				TemplateSupportWizardHelper helper = new TemplateSupportWizardHelper();

				// The last two arguments become AddItem's optionalParams, so the service must stay
				// before the endpoint.
				helper.CreateItems(new TemplateSupportWizardHelper.GetOwnerItemsNamesHandler(GetOwnerItemsNames), new TemplateSupportWizardHelper.AddItemHandler(AddItem),
					parentObject, quantity, template,
					Strings.CreatingWebServiceConnetors, Strings.CreatingWebServiceConnetor, Strings.CreatingWebServiceConnectorsErrorBadTemplate,
					wsConnectionControl.SelectedWebService, wsConnectionControl.SelectedEndPoint);
			}
		}

		/// <summary>
		/// optionalParams[0] must be the service and [1] the endpoint; fewer than two elements
		/// throws IndexOutOfRangeException. Returns null without creating anything when the parent
		/// is not an ObjectTreeNode or either parameter has the wrong type.
		/// </summary>
		public override object AddItem(string name, object parentObject, params object[] optionalParams)
		{
			Constraints.ParameterNotNullOrEmpty(name, "name");
			Constraints.ParameterNotNull(parentObject, "parentObject");

			ObjectTreeNode parentNode = parentObject as ObjectTreeNode;
			IWebSvcService webService = optionalParams[0] as IWebSvcService;
			IWebSvcEndpoint endPoint = optionalParams[1] as IWebSvcEndpoint;

			if (parentNode == null || webService == null || endPoint == null)
				return null;

			WebServiceConnectorObject obj = WebServiceConnectorObject.Create();
			obj.WebServiceId = webService.Id;
			obj.EndPointId = endPoint.Id;
			// The contract id comes from the chosen endpoint, not from the service.
			obj.ContractId = endPoint.Contract.Id;

			// The node is created by the parent's tree, which must be a TaggedObjectTree, then
			// appended to the parent's children.
			ObjectTreeNode node = ((TaggedObjectTree)parentNode.Tree).CreateNode(name, obj);
			parentNode.Nodes.Add(node);
			return node;
		}
	}
}
