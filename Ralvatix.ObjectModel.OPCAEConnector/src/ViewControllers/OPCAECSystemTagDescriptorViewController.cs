/*
 * View controller for the System tag descriptor: its name cannot be edited, the delete verb is
 * disabled and it gets its own small icon.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.OPCAEConnector.ViewControllers
{
	internal sealed class OPCAECSystemTagDescriptorViewController : Ralvatix.ObjectModel.ViewControllers.TagDescriptorViewController
	{
		public override bool IsNameEditable => false;

		public override int SmallIconIndex => base.DefaultSmallIconIndex;

		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			if (verb.Id == Ralvatix.Tools.ViewControllers.ViewController.DeleteVerbId)
			{
				return false;
			}
			return base.IsVerbEnabledImpl(verb);
		}

		protected override void InitializePrototype()
		{
			base.InitializePrototype();
			base.DefaultSmallIconIndex = Ralvatix.Tools.ViewControllers.ViewController.RegisterSmallIcon(Ralvatix.ObjectModel.OPCAEConnector.Resources.LR.GetIcon("SystemTag.ico"));
		}

		public override string Name
		{
			get
			{
				return base.TagDescriptor.Name;
			}
			set
			{
				if (base.TagDescriptor.Name.Equals(value))
				{
					return;
				}
				// Assigning the current name or "System" does nothing; any other value goes to the
				// read-only check. The setter never stores a name.
				if (value != "System")
				{
					Constraints.CheckNotIsReadOnly(true, "Name");
				}
			}
		}
	}
}
