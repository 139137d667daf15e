using Ralvatix.ObjectModel.WebServiceBase.Metadata;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServiceBase.ViewControllers;
using Ralvatix.ObjectModel.WebServiceBase.Wizards;
using Ralvatix.ObjectModel.WebServices.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.WebServices.VerificationServices;
#if DEBUG
using System.Diagnostics;
#endif

namespace Ralvatix.ObjectModel.WebServices.ViewControllers
{
    internal class WebSvcServiceViewController : BaseServiceViewController
    {
        protected override void InitializePrototype()
        {
            base.DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon("WebSvcService.ico"));

            base.InitializePrototype();
        }

        protected override void DoUpdateMetadataVerb()
        {
			WebServiceMetadataProvider wmp = new WebServiceMetadataProvider(
                new ServiceDescriptor(new ModelItemOwnerStub(ModelItemOwner as INamelessModelItem), Service.Name),
                new WebServiceImportOptions());

			bool result;
            using (WebServiceCreateWizardController controller = new WebServiceCreateWizardController(wmp, false))
            {
				controller.UndoPolicy = Ralvatix.Tools.UndoServices.UndoPolicy.Disabled;
				controller.UndoMessage = string.Empty;
				controller.TraceSource = WebServiceClientLog.Trace;
                result = controller.Edit(Shell.Instance.MainFrame);
            }

			wmp.Logger.Clear();

            if (!result)
            {
                return;
            }

            if (!(this.ModelItemOwner is IWebSvcManager))
            {
                return;
            }

            IWebSvcService service = wmp.CurrentWebService.FullClone(this.ModelItemOwner as IModelItemOwner);
            ReplaceById(Service.Id, service);
        }
    }
}
