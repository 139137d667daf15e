/*
 * Drives the tree node of a DA system tag descriptor: it gives the node its own icon, refuses
 * deletion and limits renaming. A rename to the current name returns at once. Any value other than
 * "System" is passed to Constraints.CheckNotIsReadOnly with the read-only flag set to true.
 */
using System;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.ViewControllers
{
	internal sealed class WebServiceWideTrackDASystemTagDescriptorViewController : TagDescriptorViewController
	{
		#region Overrides of TagDescriptorViewController members

		protected override void InitializePrototype()
		{
			base.InitializePrototype();

			DefaultSmallIconIndex = RegisterSmallIcon( LR.GetIcon( @"SystemTag.ico" ) );
		}

		public override int SmallIconIndex
		{
			get
			{
				return DefaultSmallIconIndex;
			}
		}

		public override String Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				if( TagDescriptor.Name.Equals(value) )
					return;

				if(value != @"System")
					Constraints.CheckNotIsReadOnly(true, "Name");
			}
		}

		protected override bool IsVerbEnabledImpl( Verb verb )
		{
			// The delete verb is always disabled, so the system tag cannot be removed from the
			// tree.
			if( verb.Id == DeleteVerbId )
				return false;

			return base.IsVerbEnabledImpl( verb );
		}

		#endregion
	}
}
