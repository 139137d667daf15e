/*
 * Presents the connector's system tag descriptor in the tree: its name cannot be edited, the
 * delete verb is disabled, and it shows its own SystemTag icon, which InitializePrototype
 * registers after the base setup.
 */
using System;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.OPCDAConnector.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.OPCDAConnector.ViewControllers
{
	internal sealed class OPCDACSystemTagDescriptorViewController:
		Ralvatix.ObjectModel.ViewControllers.TagDescriptorViewController
	{

		public override bool IsNameEditable
		{
			get
			{
				return false;
			}
		}

		public override int SmallIconIndex
		{
			get
			{
				return this.DefaultSmallIconIndex;
			}
		}

		protected override bool IsVerbEnabledImpl(Ralvatix.Tools.Verb verb)
		{
			if(verb.Id == ViewController.DeleteVerbId)
			{
				return false;
			}
			return base.IsVerbEnabledImpl (verb);
		}

		protected override void InitializePrototype()
		{
			base.InitializePrototype ();

			DefaultSmallIconIndex = ViewController.RegisterSmallIcon(LR.GetIcon("SystemTag.ico"));
		}

		public override string Name
		{
			get
			{
				return base.TagDescriptor.Name;
			}
			// The setter never assigns a name: an unchanged value returns at once, and any value
			// other than System is passed to CheckNotIsReadOnly with true for Name.
			set
			{
				if(base.TagDescriptor.Name.Equals(value))
				{
					return;
				}
			
				if(value != "System")
				{
					Constraints.CheckNotIsReadOnly(true, "Name");
				}
			}
		}
	}
}
