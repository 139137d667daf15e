/*
 * Controls the node of the connector's system tag: its name is not editable, the delete verb is
 * disabled and it registers its own icon on top of the base prototype. The Name setter never
 * assigns; it returns on an unchanged value and otherwise hands any name other than "System" to
 * the read-only check with true.
 */
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Resources;

using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.ViewControllers;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;


namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.ViewControllers
{
	internal class WideTrackSystemTagDescriptorViewController : TagDescriptorViewController
	{
		#region Public Properties

		public override string Name
		{
			get
			{
				return TagDescriptor.Name;
			}
			set
			{
				if(TagDescriptor.Name.Equals(value))
					return;
				if(value!="System")
					Constraints.CheckNotIsReadOnly(true,"Name");
			}
		}
		
		public override bool IsNameEditable
		{
			get
			{
				return false;
			}
		}

		public override int SmallIconIndex { get { return DefaultSmallIconIndex; } }

		#endregion

		#region Protected Methods

		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			if(verb.Id==DeleteVerbId)
				return false;
			return base.IsVerbEnabledImpl(verb);
		}

		protected override void InitializePrototype()
		{
			base.InitializePrototype();

			DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon("SystemTag.ico"));
		}

		#endregion
	}
}
