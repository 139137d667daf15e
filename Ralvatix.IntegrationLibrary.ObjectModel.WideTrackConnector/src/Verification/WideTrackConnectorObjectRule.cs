/*
 * Verification rule for a connector object whose only effect is to cast the target to
 * WideTrackConnectorObject and set its IsDirty flag; it adds nothing to the trouble group.
 */
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Resources;

using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;


namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Verification
{
	internal class WideTrackConnectorObjectRule : Rule
	{
		#region Protected Methods

		protected override void Check(object target, TroubleGroup group)
		{
			Constraints.CheckNotNull(target, "target");
			Constraints.CheckNotNull(group, "group");
			// A target of any other type throws InvalidCastException here.
			WideTrackConnectorObject connector = (WideTrackConnectorObject)target;
			connector.IsDirty = true;
			
		}

		#endregion
	}
}
