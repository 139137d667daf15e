/*
 * Creates new WideTrack web service descriptors from the host's wizard list. AddItem builds a
 * descriptor with the requested name under a stub owner that wraps the parent, and then runs the
 * shared creation wizard controller on it. It returns the provider's current descriptor if the
 * wizard is accepted and null if it is cancelled. The other members supply the icon, category,
 * description, help topic and a non-default flag. AssemblyInitializer registers one instance under
 * the name NewWebServiceWizard.
 */
using System;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Base;

using Ralvatix.ObjectModel.WebServiceBase.Factory;

using Ralvatix.ObjectModel.WebServiceBase.Wizards;
using Ralvatix.ObjectModel.WebServiceBase.Metadata;


using Ralvatix.ObjectModel.WebServiceWideTrack.Metadata;
using Ralvatix.ObjectModel.WebServiceWideTrack.Resources;

using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.InterfaceProvider;

using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Wizards
{
    class NewWtWebServiceWizard: NewWebServiceWizard
    {
        /// <summary>
        /// Returned unchanged by HelpTopic.
        /// </summary>
        private const string HelpTopicId = "WhatIsWideTrackWebService";

        internal NewWtWebServiceWizard() 
        {
            LoadIcon( LR.GetIcon( "WebSvcWideTrackService.ico" ) );
            MaxQuantity = 1;
        }

        public override String Category
        {
            get { return Strings.NewWideTrackWebServiceWizardCategory; }
        }

        public override String Description
        {
            get { return Strings.NewWideTrackWebServiceWizardDescription; }
        }

        public override Boolean IsDefault
        {
            get { return false;  }
        }


        public override String HelpTopic
        {
            get { return NewWtWebServiceWizard.HelpTopicId; }
        }

        public override Object AddItem( String name, Object parentObject, params Object[] optionalParams )
        {
            // A null parent throws here, before any descriptor or wizard exists. A parent that is
            // not an INamelessModelItem passes this check and reaches the stub as null.
            Constraints.CheckNotNull( parentObject,"parentObject" );

            WtServiceDescriptor service = new WtServiceDescriptor( new ModelItemOwnerStub( parentObject as INamelessModelItem ), name );

            WtWebServiceMetadataProvider provider = new WtWebServiceMetadataProvider( service);

            Boolean accepted;

            // Undo is disabled and nothing is inserted into the model here; the caller receives
            // the resulting object and decides what to do with it.
            using ( var controller = new WebServiceCreateWizardController( provider, false ) )
            {
                controller.UndoPolicy = UndoPolicy.Disabled;
                controller.UndoMessage = String.Empty;
                controller.TraceSource = WebServiceClientLog.Trace;
                accepted = controller.Edit(Shell.Instance.MainFrame);
            }
            provider.Logger.Clear();
            
            // Returns the provider's current descriptor, not the local service variable.
            return accepted? provider.CurrentWebService: null;
        }
    }
}
