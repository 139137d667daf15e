using Ralvatix.Clients.OPCHDAClient;
using Ralvatix.ObjectModel.OPCHDAConnector.TagManaging;
using Ralvatix.ObjectModel.OPCHDAConnector.ViewControllers;
using Ralvatix.ObjectModel.OPCHDAConnector.Wizards;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.FindServices;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.OPCHDAConnector
{
	/// <summary>
	/// Entry point the host finds through the Initializer attribute; it registers the OPC HDA
	/// connector's licence, wizard, view controllers and loaders, and the answer to the reservation
	/// partner whether its OPC HDA server is up.
	/// </summary>
	[Initializer]
	public class AssemblyInitializer : IInitializable
	{
		public void Initialize()
		{
			OPCHDAClientLog.EnsureCreated();

			LicenseManager.RegisterLicense(new OPCHDAConnectorLicense());
			TagsSourceRegistrator.RegisterSource(typeof(OPCHDAConnectorObject), new OPCHDAConnectorLicense());

			WizardBase.Register("NewTaggedObjectWizard", new NewOPCHDAConnectorWizard());

			ViewController.RegisterPrototype(typeof(OPCHDAConnectorObject), new OPCHDAConnectorViewController());
			ViewController.RegisterPrototype(typeof(OPCHDASystemTagDescriptor), new OPCHDACSystemTagDescriptorViewController());
			ViewController.RegisterPrototype(typeof(OPCHDATagDescriptor), new OPCHDATagDescriptorViewController());

			ObjectFactory.Register(typeof(OPCHDAConnectorObject), OPCHDAConnectorObject.Load);
			ObjectFactory.Register(typeof(OPCHDATagDescriptor), OPCHDATagDescriptor.Load);
			ObjectFactory.Register(typeof(OPCHDASystemTagDescriptor), OPCHDASystemTagDescriptor.Load);

			FindObjectRegistrator.RegisterType(typeof(OPCHDAConnectorObject), FindTypeGroup.Objects);

			HistoricalServicesRegistrator.Register(typeof(ReservationManaging.IHistoryOwnerHelper), new OPCHDAHistoryOwnerHelper());
		}
	}
}
