/*
 * Tree controller for an OPC DA tag descriptor that differs from its base only in the OPCTag icon,
 * which InitializePrototype registers after the base setup and SmallIconIndex returns.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.OPCDAConnector.Resources;

namespace Ralvatix.ObjectModel.OPCDAConnector.ViewControllers
{
	internal sealed class OPCDATagDescriptorViewController:
		Ralvatix.ObjectModel.ViewControllers.TagDescriptorViewController
	{
		#region Overrides

		public override int SmallIconIndex
		{
			get
			{
				return this.DefaultSmallIconIndex;
			}
		}

		protected override void InitializePrototype()
		{
			base.InitializePrototype ();

			DefaultSmallIconIndex = ViewController.RegisterSmallIcon(LR.GetIcon("OPCTag.ico"));
		}
		#endregion
	}
}
