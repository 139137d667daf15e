/*
 * Concrete service wizard that builds a new service interactively. AddItem creates a
 * ServiceDescriptor owned through a stub wrapping the parent, wraps it in a metadata provider and
 * runs the creation wizard controller on the main frame. It returns the provider's current web
 * service, or null when the wizard is not completed. Activate adds that result to the owner's
 * services through a ServiceDescriptorCollection built for the owner. The batch Activate inherited
 * from NewWebBaseServiceWizard instead clones the result under generated names.
 */
using System.Collections.Generic;

using Ralvatix.ObjectModel.WebServiceBase.Metadata;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.Tools.Utilities;
using WebSvcStrings = Ralvatix.ObjectModel.WebServiceBase.Resources.Strings;
using WebServiceResources = Ralvatix.ObjectModel.WebServiceBase.Resources.LR;
using Ralvatix.Tools.Base;
using Ralvatix.InterfaceProvider;

namespace Ralvatix.ObjectModel.WebServiceBase.Wizards
{
    /// <summary>
    ///
    /// </summary>
    internal class NewWebServiceWizard : NewWebBaseServiceWizard
    {
        #region Constants

        private const string HelpTopicId = "CreateWebService";

        #endregion

        #region Constructor

        /// <summary>
        ///
        /// </summary>
        internal NewWebServiceWizard()
        {
            // Called after the base constructors, so this icon is the one loaded last.
            LoadIcon(WebServiceResources.GetIcon("WebSvcService.ico"));
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///
        /// </summary>
        public override string Category
        {
            get { return WebSvcStrings.NewWebServiceWizardCategory; }
        }


        /// <summary>
        ///
        /// </summary>
        public override string Description
        {
            get { return WebSvcStrings.NewWebServiceWizardDescription; }
        }


        /// <summary>
        ///
        /// </summary>
        public override bool IsDefault
        {
            // Overrides the base value of false, so this wizard is the default in the service
            // category.
            get { return true; }
        }

        /// <summary>
        /// Возвращает раздел documentation для данного мастера
        /// </summary>
        public override string HelpTopic
        {
            get { return HelpTopicId; }
        }

        #endregion

        #region NewWebItemWizard Members

        /// <summary>
        ///
        /// </summary>
        /// <param name="name"></param>
        /// <param name="parentObject"></param>
        /// <param name="optionalParams"></param>
        /// <returns></returns>
        public override object AddItem(string name, object parentObject, params object[] optionalParams)
        {
            Constraints.CheckNotNull(parentObject, nameof(parentObject));
            bool Result;
            //Создаем новый сервис
            var serviceDescriptor = new ServiceDescriptor(new ModelItemOwnerStub(parentObject as INamelessModelItem), name);
            var model = new WebServiceMetadataProvider(serviceDescriptor, new WebServiceImportOptions());

            using (var controller = new WebServiceCreateWizardController(model, false))
            {
                // Undo is disabled for this controller and its message is left empty.
                controller.UndoPolicy = Tools.UndoServices.UndoPolicy.Disabled;
                controller.UndoMessage = string.Empty;
                controller.TraceSource = WebServiceClientLog.Trace;
                // The outcome of Edit is stored before the using block disposes the controller,
                // because it is needed after the block ends.
                Result = controller.Edit(Shell.Instance.MainFrame);
            }

            // The provider's log is cleared whether or not the wizard was completed.
            model.Logger.Clear();

            if (!Result)
            {
                return null;
            }

            // The result is the provider's CurrentWebService; callers cast it to ServiceDescriptor
            // or IWebSvcService.
            return model.CurrentWebService;
        }

        #endregion

        #region abstract Members

        /// <summary>
        ///
        /// </summary>
        /// <param name="name"></param>
        /// <param name="owner"></param>
        public override void Activate(string name, IWebSvcManager owner)
        {
            Constraints.CheckNotNullOrEmpty(name, nameof(name));
            Constraints.CheckNotNull(owner, nameof(owner));


            var newService = AddItem(name, owner);

            if (newService == null)
            {
                return;
            }

            // The new service goes through a one-element ServiceDescriptorCollection created with
            // the owner as its model-item owner, and the collection's first element is what gets
            // added to owner.Services.
            var el = new List<IWebSvcService> { newService as IWebSvcService };
            var list = new ServiceDescriptorCollection(owner as IModelItemOwner, el);
            owner.Services.Add(list[0]);
        }

        #endregion
    }
}
