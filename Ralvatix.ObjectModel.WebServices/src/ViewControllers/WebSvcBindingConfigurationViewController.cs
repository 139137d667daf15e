/*
 * View controller for a common binding of a web service manager. It disables copy to buffer and
 * allows delete only for a writable item whose owning manager is in design mode. Deleting removes
 * the binding from the manager's common bindings.
 */
using System;
using Ralvatix.ObjectModel.WebServiceBase.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.WebServices.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces;

namespace Ralvatix.ObjectModel.WebServices.ViewControllers
{
	internal class WebSvcBindingConfigurationViewController : BaseBindingViewController
	{
		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			if (verb == null)
			{
				throw new ArgumentNullException("verb", Strings.ArgumentNull);
			}

			if (verb.Id == ViewController.CopyToBufferVerbId)
			{
				return false;
			}
			else if (verb.Id == ViewController.DeleteVerbId)
			{
				// The direct cast requires ModelItemOwner to be a WebSvcManager; any other owner
				// throws InvalidCastException here.
				return (!IsModelItemReadOnly && ((WebSvcManager)ModelItemOwner).IsDesignMode);
			}

			return base.IsVerbEnabledImpl (verb);
		}

		protected override void InitializePrototype()
		{
			base.DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon("WebSvcBinding.ico"));

			base.InitializePrototype();
		}

		protected override void DoDeleteVerb()
		{
			IWebSvcManager manager = ModelItemOwner as IWebSvcManager;
			// An owner that is not an IWebSvcManager turns the delete into a no-op.
			if (manager == null)
			{
				return;
			}
			manager.CommonBindings.Remove(Binding);
		}
	}
}
