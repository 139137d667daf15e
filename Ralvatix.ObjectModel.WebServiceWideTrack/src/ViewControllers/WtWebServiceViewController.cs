/*
 * Supplies the view controller prototype for WideTrack service descriptors. It sets the WideTrack
 * small icon and handles the update metadata verb by running the creation wizard on a fresh
 * descriptor that has the current service's name. The current service is replaced by id only if
 * the wizard is accepted and the owner is a web service manager. The replacement is a full clone
 * made for that owner.
 */
using System;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.InterfaceProvider;

using Ralvatix.ObjectModel.WebServiceBase;
using Ralvatix.ObjectModel.WebServiceBase.ViewControllers;
using Ralvatix.ObjectModel.WebServiceBase.Metadata;
using Ralvatix.ObjectModel.WebServiceBase.Wizards;
using Ralvatix.ObjectModel.WebServiceBase.Services;

using Ralvatix.ObjectModel.WebServiceWideTrack.Metadata;
using Ralvatix.ObjectModel.WebServiceWideTrack.Resources;


namespace Ralvatix.ObjectModel.WebServiceWideTrack.ViewControllers
{
    internal class WtWebServiceViewController : BaseServiceViewController
    {
        #region Initialization

        protected override void InitializePrototype()
        {
            DefaultSmallIconIndex = ViewController.RegisterSmallIcon( LR.GetIcon( "WebSvcWideTrackService.ico" ) );
            base.InitializePrototype();
        }
        #endregion

        #region Overridables

        protected override void DoUpdateMetadataVerb()
        {
            // A new descriptor is edited, not the existing service, so the existing service is
            // left untouched unless the wizard is accepted and ReplaceById runs.
            WtWebServiceMetadataProvider provider = new WtWebServiceMetadataProvider( new WtServiceDescriptor( new ModelItemOwnerStub( ModelItemOwner as INamelessModelItem ), Service.Name ) );

            Boolean accepted;
            using ( var controller = new WebServiceCreateWizardController( provider, false ) )
            {
                controller.UndoPolicy = UndoPolicy.Disabled;
                controller.UndoMessage = String.Empty;
                controller.TraceSource = WebServiceClientLog.Trace;
                accepted = controller.Edit( Shell.Instance.MainFrame );
            }

            // The logger is cleared on every outcome, before either early return.
            provider.Logger.Clear();
            if ( !accepted )
            {
                return;
            }

            if ( !(ModelItemOwner is IWebSvcManager) )
            {
                return;
            }

            // The clone is made for the real owner rather than for the stub owner the wizard
            // edited under. If ModelItemOwner is not an IModelItemOwner, the as-cast passes null.
            IWebSvcServiceDescriptor service = (IWebSvcServiceDescriptor) provider.CurrentWebService.FullClone( ModelItemOwner as IModelItemOwner );
            ReplaceById( Service.Id, (IWebSvcService) service );
        }

        #endregion

    }
}
