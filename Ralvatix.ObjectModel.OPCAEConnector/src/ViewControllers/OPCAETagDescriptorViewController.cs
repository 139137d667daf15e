/*
 * View controller for OPC AE tag descriptors; it only gives them their own small icon, registered
 * at prototype setup.
 */
using Ralvatix.ObjectModel.OPCAEConnector.Resources;

namespace Ralvatix.ObjectModel.OPCAEConnector.ViewControllers
{
	internal sealed class OPCAETagDescriptorViewController : Ralvatix.ObjectModel.ViewControllers.TagDescriptorViewController
	{
		public override int SmallIconIndex => base.DefaultSmallIconIndex;

		protected override void InitializePrototype()
		{
			base.InitializePrototype();
			base.DefaultSmallIconIndex = Ralvatix.Tools.ViewControllers.ViewController.RegisterSmallIcon(LR.GetIcon("OPCTag.ico"));
		}
	}
}
